// Stand-in for the point-of-sale front host, which can't be had here. It does the host's part and
// no more: sets the PluginContext, creates the plug-in from its assembly, waits for a line on
// standard input, then disposes the plug-in as the host does at shutdown.
// Usage: Stubs.exe <plug-in dll> <terminal name> [<restaurant name> <department code>]
using System;
using System.Linq;
using System.Reflection;

namespace Resto.Front.Api
{
    public static class Host
    {
        public static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new HostOperations
            {
                Terminal = new Terminal { Id = Guid.NewGuid(), Name = args[1] },
                // No restaurant given: a host with no restaurant set up answers null.
                Restaurant = args.Length > 2
                    ? new Restaurant { Name = args[2], DepartmentCode = args.ElementAtOrDefault(3) }
                    : null
            };
            var pluginType = Assembly.LoadFrom(args[0]).GetExportedTypes()
                .Single(type => typeof(IFrontPlugin).IsAssignableFrom(type));
            using ((IFrontPlugin)Activator.CreateInstance(pluginType))
            {
                Console.ReadLine();
            }
        }
    }

    public sealed class HostOperations : IOperationService
    {
        public Terminal Terminal { get; set; }
        public Restaurant Restaurant { get; set; }

        public Terminal GetHostTerminal()
        {
            return Terminal;
        }

        public Restaurant GetHostRestaurant()
        {
            return Restaurant;
        }
    }

    internal sealed class ConsoleLog : ILog
    {
        public void Info(string message)
        {
            Console.WriteLine("INFO " + message);
        }

        public void Warn(string message)
        {
            Console.WriteLine("WARN " + message);
        }

        public void Error(string message)
        {
            Console.WriteLine("ERROR " + message);
        }

        public void Error(string message, Exception exception)
        {
            Console.WriteLine("ERROR " + message + " " + exception.GetType() + ": " + exception.Message);
        }
    }
}
