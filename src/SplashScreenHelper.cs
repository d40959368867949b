using System.Windows.Forms;

namespace GALNOTIA
{
    /// <summary>
    /// Holds the splash window shown while the program loads its profile and contracts.
    /// </summary>
    public static class SplashScreenHelper
    {
        /// <summary>The splash window while it is up, or null.</summary>
        public static Form Splash;

        /// <summary>
        /// Closes the splash window, if one is up, once the main window may be used.
        /// </summary>
        public static void Hide()
        {
            Form splash = Splash;
            Splash = null;
            if (splash == null || splash.IsDisposed)
                return;
            if (splash.InvokeRequired)
                splash.BeginInvoke(new MethodInvoker(splash.Close));
            else
                splash.Close();
        }
    }
}
