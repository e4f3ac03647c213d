using System;
using System.Collections.Generic;

namespace TestPlugin
{
    public static class Plugin
    {
        /// <summary>
        /// Starts the module. It has nothing of the terminal to subscribe to, so it pushes nothing
        /// onto the subscriptions that EntryPoint releases.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string version)
        {
            PluginContext.Log.Information("Plugin started, version {Version:l}.", version);
        }

        public static void Stop()
        {
            PluginContext.Log.Information("Plugin module stopped.");
        }
    }
}
