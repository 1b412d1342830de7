// Stand-in for the PlayStation Mobile host, Sce.PlayStation.Core.Environment. There is no PSM system here: the
// desktop window stands for the device, and its closing stands for the system asking the application to quit.
namespace Sce.PlayStation.Core.Environment
{
    public static class SystemEvents
    {
        static bool started;

        /// <summary>
        /// Handles the system's events. The application calls it before each Run; a call after Run has
        /// returned means the window was closed, so the process ends as the PSM host would end it.
        /// </summary>
        public static void CheckEvents()
        {
            if (started)
            {
                System.Environment.Exit(0);
            }
            started = true;
        }
    }
}
