/*
 * Compile-time constants: the license module id read by the entry-point attribute, the Sentry and
 * log targets, and the project and release values stamped on log events.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/1";
        public const string ElkUrl = "https://logs.example";
        public const string ReleaseVersion = "10.6.5";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "SailPlayPlugin";
    }
}
