using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Newtonsoft.Json.Linq;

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
            var login = JObject.Parse(Ray.RayApi.Instance(Global.data_server, Global.feed_server).LoginAsync(args[0], args[1]).Result);
            if ((string)login["status"] != "success")
            {
                MessageBox.Show((string)login["message"], Global.AppName);
                return;
            }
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
