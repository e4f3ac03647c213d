// Stand-in for the POS terminal's plugin API (Resto.Front.Api), which is not to be had here:
// only the members this plugin calls. The terminal's licence check is not rebuilt.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public static class PluginContext
    {
        /// <summary>
        /// The terminal log; a test may put its own in its place.
        /// </summary>
        public static ILog Log { get; set; } = new ConsoleLog();
    }

    /// <summary>
    /// Writes each message with its level to standard output.
    /// </summary>
    sealed class ConsoleLog : ILog
    {
        public void Info(string message) => Console.WriteLine("INFO  " + message);
        public void Warn(string message) => Console.WriteLine("WARN  " + message);
        public void Error(string message) => Console.WriteLine("ERROR " + message);
        public void Error(string message, Exception exception) => Error(message + Environment.NewLine + exception);
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// Only carries the module id; nothing here checks a licence for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}
