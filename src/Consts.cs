/*
 * Holds the constants EntryPoint reads: the license module id for the plugin attribute, the HTTP
 * and Sentry logging endpoints, and the project and release values attached to log events.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/0";
        public const string ElkUrl = "https://logs.example";
        public const string ReleaseVersion = "0.1.70.10";
        public const string ReleaseType = "official";
        public const string ProjectName = "%plugin_project_name%";
        public const string SourceName = "plugin";
        
        public const string PluginName = "TestPlugin";
    }
}
