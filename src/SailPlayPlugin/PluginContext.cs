using Resto.Front.Api;

namespace SailPlayPlugin
{
    /// <summary>
    /// The host's services as the integration uses them.
    /// </summary>
    public static class PluginContext
    {
        public static IOperationService Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
