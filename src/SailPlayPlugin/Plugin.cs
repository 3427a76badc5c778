using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlayPlugin
{
    /// <summary>
    /// Starts and stops the integration.
    /// </summary>
    public static class Plugin
    {
        /// <summary>
        /// Host subscriptions, where the integration makes any, are pushed into subscriptions so the
        /// entry point releases them at shutdown.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType,
            string releaseVersion)
        {
            Log.Information("Integration {ProjectName} {ReleaseVersion} ({ReleaseType}) started for {RestaurantName}",
                projectName, releaseVersion, releaseType, PluginContext.Operations.GetHostRestaurant().Name);
        }

        public static void Stop()
        {
            Log.Information("Integration stopped");
        }
    }
}
