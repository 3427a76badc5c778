/*
 * Checks that constructing EntryPoint against a host context writes its start lines to the host
 * log and to Sentry, that a failed start is logged as an error, that disposing it logs the stop,
 * and that IikoSink maps Serilog levels onto host log calls. xUnit builds a new instance for each
 * test, so the constructor swaps in a fresh RecordingLog through the static PluginContext.Log
 * before any plug-in code runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin;
using Plugin.Extensions;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One class, so that no two tests share the static Serilog logger, Sentry SDK or PluginContext
    /// at once.
    /// </summary>
    public sealed class EntryPointTests
    {
        private readonly RecordingLog _log = new RecordingLog();
        private readonly Terminal _terminal = new Terminal { Id = Guid.NewGuid(), Name = "Till 1" };

        public EntryPointTests()
        {
            PluginContext.Log = _log;
        }

        [Fact]
        public void StartLogsToBothSinksAndStopEndsTheLog()
        {
            PluginContext.Operations = new HostOperations
            {
                Terminal = _terminal,
                Restaurant = new Restaurant { Name = "Main hall", DepartmentCode = "D-01" }
            };
            var plugin = new EntryPoint();
            var started = $"Integration \"{Consts.ProjectName}\" \"{Consts.ReleaseVersion}\" (\"{Consts.ReleaseType}\") started for \"Main hall\"";
            var startProject = $"Start project:\"{Consts.ProjectName}\", version:\"{Consts.ReleaseVersion}\", env:\"{Consts.ReleaseType}\"";
            // Exactly two host lines are expected, Info then Warn, and string values appear quoted
            // because Serilog renders string properties in quotes.
            Assert.Equal(new[] { ("Info", started, (Exception)null), ("Warn", startProject, null) }, _log.Lines);

            var events = new List<SentryEvent>();
            // The processor is added after startup, so the start lines can reach Sentry only as
            // breadcrumbs, never as recorded events.
            SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(sentryEvent =>
            {
                events.Add(sentryEvent);
                return sentryEvent;
            }));
            Log.Information("Before");
            Log.Warning("Warned");
            // Only the warning becomes an event, so Information falls below the event level yet
            // still counts as a breadcrumb, as "Before" shows below.
            var warned = Assert.Single(events);
            Assert.Equal("Warned", warned.Message.Message);
            Assert.Equal(Consts.ReleaseVersion, warned.Release);
            Assert.Equal(Consts.ReleaseType, warned.Environment);
            // "Warned" is absent because SentrySink captures the event before adding that
            // message's breadcrumb.
            Assert.Equal(new[] { started, startProject, "Before" }, warned.Breadcrumbs.Select(crumb => crumb.Message));
            var tags = new Dictionary<string, string>
            {
                ["ProjectName"] = Consts.ProjectName,
                ["SourceName"] = Consts.SourceName,
                ["ReleaseVersion"] = Consts.ReleaseVersion,
                ["ReleaseType"] = Consts.ReleaseType,
                ["TerminalId"] = _terminal.Id.ToString(),
                ["TerminalName"] = "Till 1",
                ["RestaurantName"] = "Main hall",
                ["DepartmentCode"] = "D-01"
            };
            Assert.All(tags, tag => Assert.Equal(tag.Value, warned.Tags[tag.Key]));

            plugin.Dispose();
            Assert.Equal(("Info", "Plugin stopped.", (Exception)null), _log.Lines.Last());
        }

        [Fact]
        public void FailedStartIsLoggedAndStopStillEndsTheLog()
        {
            // With no Restaurant set, GetHostRestaurant returns null and Plugin.Run fails on
            // reading its Name, so the start fails.
            PluginContext.Operations = new HostOperations { Terminal = _terminal };
            var plugin = new EntryPoint();
            var failure = Assert.Single(_log.Lines);
            Assert.Equal("Error", failure.Level);
            Assert.NotNull(failure.Exception);

            // The stop line must be written even after a failed start.
            plugin.Dispose();
            Assert.Equal(("Info", "Plugin stopped.", (Exception)null), _log.Lines.Last());
        }

        [Fact]
        public void IikoSinkMapsLevelsToTheHostLog()
        {
            var exception = new InvalidOperationException();
            // Disposing the logger before asserting ensures every event has reached the sink.
            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(exception, "with exception");
                logger.Error("without exception");
                logger.Information("information");
                logger.Debug("debug");
                logger.Fatal("fatal");
            }

            // Debug and Fatal are both expected as Warn, and an error without an exception goes to
            // the one-argument overload.
            Assert.Equal(new (string, string, Exception)[]
            {
                ("Error", "with exception", exception),
                ("ErrorWithoutException", "without exception", null),
                ("Info", "information", null),
                ("Warn", "debug", null),
                ("Warn", "fatal", null)
            }, _log.Lines);
        }

        private sealed class RecordingLog : ILog
        {
            public readonly List<(string Level, string Message, Exception Exception)> Lines =
                new List<(string Level, string Message, Exception Exception)>();

            public void Info(string message) => Lines.Add(("Info", message, null));

            public void Warn(string message) => Lines.Add(("Warn", message, null));

            /// <summary>
            /// A separate label lets the tests tell the two Error overloads apart.
            /// </summary>
            public void Error(string message) => Lines.Add(("ErrorWithoutException", message, null));

            public void Error(string message, Exception exception) => Lines.Add(("Error", message, exception));
        }
    }
}
