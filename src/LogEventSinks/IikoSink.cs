/*
 * A Serilog sink that renders each event to text and forwards it to
 * Resto.Front.Api.PluginContext.Log, mapping Serilog levels onto the host's Error, Info and Warn
 * methods.
 */
using System;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        /// <summary>
        /// This may be null, which is the extension method's default, and it is passed to
        /// RenderMessage.
        /// </summary>
        private readonly IFormatProvider _formatProvider;
        
        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        public void Emit(LogEvent logEvent)
        {
            // Only the rendered template text is forwarded, so enriched properties such as
            // ReleaseVersion appear only if the template names them.
            var message = logEvent.RenderMessage(_formatProvider);

            // Error and Fatal carry the exception; Debug, Verbose and Warning all go to Warn.
            if (logEvent.Level >= LogEventLevel.Error)
            {
                // The host's Error overload with an exception is used only when the event carries
                // one.
                if (logEvent.Exception != null)
                    Resto.Front.Api.PluginContext.Log.Error(message, logEvent.Exception);
                else
                    Resto.Front.Api.PluginContext.Log.Error(message);
            }
            else if(logEvent.Level == LogEventLevel.Information)
                Resto.Front.Api.PluginContext.Log.Info(message);
            else
                Resto.Front.Api.PluginContext.Log.Warn(message);
        }
    }
}
