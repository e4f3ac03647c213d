/*
 * Adds WriteTo.IikoSink() to Serilog configuration, so EntryPoint can route log events into the
 * host log.
 */
using Plugin.LogEventSinks;
using Resto.Front.Api;
using Serilog;
using Serilog.Configuration;
using Serilog.Events;
using System;

namespace Plugin.Extensions
{
    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration loggerConfiguration, IFormatProvider formatProvider = null)
        {
            // Verbose sets no extra floor for this sink, so it receives whatever the logger itself
            // lets through.
            return loggerConfiguration.Sink(new IikoSink(formatProvider), LogEventLevel.Verbose);
        }
    }
}
