using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GALNOTIA.Tests
{
    /// <summary>
    /// The program, started once for all tests as Program.Main starts it (login DEMO01 at the
    /// broker stand-in, frmMain with its first market watch), on its own UI thread. Tests act on
    /// the UI thread through Ui() and wait for the program with WaitFor().
    /// </summary>
    internal static class TestApp
    {
        private static frmMain _main;
        private static readonly object Sync = new object();

        public static frmMain Main
        {
            get
            {
                lock (Sync)
                {
                    if (_main == null)
                        Start();
                    return _main;
                }
            }
        }

        private static void Start()
        {
            ShipFiles();
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                var login = JObject.Parse(Ray.RayApi.Instance(Global.data_server, Global.feed_server).LoginAsync("DEMO01", "demo").Result);
                Assert.Equal("success", (string)login["status"]);
                UserProfile.LoginId = "DEMO01";
                frmMain.ClientID = "DEMO01";
                frmMain.ClientPassword = "demo";
                var main = new frmMain { Password = "demo" };
                frmMain.GInstance = main;
                _main = main;
                main.Shown += (s, e) => ready.Set();
                Application.Run(main);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(ready.Wait(TimeSpan.FromSeconds(60)), "the main window did not open");
            Assert.True(WaitFor(() => _main.Enabled, 120), "the start-up did not finish");
        }

        /// <summary>
        /// The program reads its shipped files (Res\, mcxLots.txt) under Application.StartupPath;
        /// where the test host runs from another folder than the build output, they are put there.
        /// </summary>
        private static void ShipFiles()
        {
            var shipped = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            var used = Application.StartupPath.TrimEnd('/', '\\');
            if (Path.GetFullPath(shipped) == Path.GetFullPath(used))
                return;
            var files = Directory.GetFiles(Path.Combine(shipped, "Res"), "*", SearchOption.AllDirectories).Concat(new[] { Path.Combine(shipped, "mcxLots.txt") });
            foreach (var file in files)
            {
                var target = used + file.Substring(shipped.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        /// <summary>Runs the action on the program's UI thread and returns its result.</summary>
        public static T Ui<T>(Func<T> action)
        {
            var main = Main;
            return (T)main.Invoke(action);
        }

        public static void Ui(Action action)
        {
            Ui(() => { action(); return 0; });
        }

        /// <summary>Waits until the condition, checked on the UI thread, holds.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < until)
            {
                if ((bool)_main.Invoke(condition))
                    return true;
                Thread.Sleep(200);
            }
            return false;
        }
    }
}
