// Stand-in for Awesome.Iiko.ViewSession, which serves the plug-in's views in the host's UI; neither
// is here, so there is nothing to start or end.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
