using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GALNOTIA.DataFeed;

[assembly: InternalsVisibleTo("GALNOTIA.Tests")]

namespace GALNOTIA
{
    internal static class Program
    {
        /// <summary>
        /// Starts the terminal: GALNOTIA.exe &lt;login id&gt; &lt;password&gt;.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                MessageBox.Show("Usage: GALNOTIA.exe <login id> <password>", Global.AppName);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The broker session is opened with the login; a login the broker refuses is reported
            // by the first market watch's profile request.
            Ray.RayApi.Instance(Global.data_server, Global.feed_server).LoginAsync(args[0], args[1]).Wait();
            UserProfile.LoginId = args[0];
            frmMain.ClientID = args[0];
            frmMain.ClientPassword = args[1];
            var main = new frmMain();
            main.Password = args[1];
            frmMain.GInstance = main;
            Application.Run(main);
        }
    }
}
