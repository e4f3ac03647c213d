/*
 * Starts and stops the plugin inside the Resto.Front.Api host. The constructor configures Serilog,
 * initializes TestPlugin.PluginContext, and then calls TestPlugin.Plugin.Run with a shared stack
 * that collects disposable subscriptions. Dispose calls Plugin.Stop, disposes the stacked
 * subscriptions last-in first-out, and then flushes Serilog. Exceptions from startup, from Stop
 * and from each subscription's Dispose are written to the host's own log instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using Serilog;
using TestPlugin;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Точка входа плагина
        /// </summary>
        public EntryPoint()
        {
            // The stack is created before the try block, so Dispose can still drain it even when
            // startup throws partway.
            subscriptions = new Stack<IDisposable>();
            try
            {
                // The logger and context must be ready before Run, because Run may log or use the
                // context immediately.
                InitializeComponents();
                TestPlugin.Plugin.Run(subscriptions,Consts.ReleaseVersion);
            }
            catch (Exception e)
            {
                // This uses the host log rather than Serilog, since the failure may have happened
                // before Serilog was configured.
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Инициализация компонента плагина
        /// </summary>
        void InitializeComponents()
        {
            InitializeLogger();
            TestPlugin.PluginContext.Initialize();
        }

        /// <summary>
        /// Инициализация логгера
        /// </summary>
        static void InitializeLogger()
        {
            // Each event goes to the HTTP endpoint, to Sentry and to the host log through
            // IikoSink, and carries the four enriched properties.
            Serilog.Log.Logger = new Serilog.LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Http(requestUri: Consts.ElkUrl, queueLimitBytes: null, textFormatter: null)
                .WriteTo.Sentry(o =>
                {
                    o.Dsn = Consts.SentryDsn;
                    o.SendDefaultPii = true;
                    o.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    o.Environment = Consts.ReleaseType;
                    o.Release = Consts.ReleaseVersion;
                    o.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Warning;
                    // Events below Warning are neither sent to Sentry nor kept as breadcrumbs.
                    o.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    o.DefaultTags.Add("ProjectName", Consts.ProjectName);
                    o.DefaultTags.Add("SourceName", Consts.SourceName);
                    o.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                    o.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }


        /// <summary>
        /// Высвобождение используемых ресурсов плагином
        /// </summary>
        public void Dispose()
        {
            try
            {
                TestPlugin.Plugin.Stop();
            }
            catch (Exception e)
            {
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }

            // Each subscription is disposed on its own, so one that throws is logged and the rest
            // are still disposed.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop()
                        .Dispose();
                }
                catch (Exception e)
                {
                    Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
                }
            }

            // Flushing comes last, so messages logged during Stop and disposal can still be
            // delivered.
            Serilog.Log.CloseAndFlush();
            Resto.Front.Api.PluginContext.Log.Info("Plugin stopped.");
        }

        readonly Stack<IDisposable> subscriptions;
    }
}
