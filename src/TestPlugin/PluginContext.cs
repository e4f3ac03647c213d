using Plugin;
using Serilog;

namespace TestPlugin
{
    public static class PluginContext
    {
        /// <summary>
        /// The module's logger; its events carry the plugin's name.
        /// </summary>
        public static ILogger Log { get; private set; }

        /// <summary>
        /// Runs after the plugin's logger is configured and before the module starts.
        /// </summary>
        public static void Initialize()
        {
            Log = Serilog.Log.ForContext("PluginName", Consts.PluginName);
        }
    }
}
