using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
            // Mono's file dialogs open in the folder they last showed, else the desktop, and open no typed path while that folder is missing.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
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
        /// The program reads its shipped files (Res\, mcxLots.txt) under Application.StartupPath, and
        /// the broker stand-in its Ray\Data under the domain's base folder; where the test host runs
        /// from another folder than the build output, they are put there.
        /// </summary>
        private static void ShipFiles()
        {
            var shipped = Path.GetDirectoryName(typeof(TestApp).Assembly.Location).TrimEnd('/', '\\');
            var used = Application.StartupPath.TrimEnd('/', '\\');
            if (Path.GetFullPath(shipped) == Path.GetFullPath(used))
                return;
            var files = new[] { "Res", "Ray" }.SelectMany(folder => Directory.GetFiles(Path.Combine(shipped, folder), "*", SearchOption.AllDirectories)).Concat(new[] { Path.Combine(shipped, "mcxLots.txt") });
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

        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>The program's first market watch, "Default MW".</summary>
        public static DDFDataManager MW
        {
            get { return Main._ddfUserMktWtchDictionary["Default"]; }
        }

        /// <summary>The value of a field of the target; a Type as target gives a static field of that type.</summary>
        public static object Field(object target, string name)
        {
            return (target as Type ?? target.GetType()).GetField(name, Any).GetValue(target is Type ? null : target);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)Field(target, name);
        }

        public static void SetField(object target, string name, object value)
        {
            (target as Type ?? target.GetType()).GetField(name, Any).SetValue(target is Type ? null : target, value);
        }

        /// <summary>Calls the target's method of that name taking that many arguments.</summary>
        public static object Call(object target, string name, params object[] args)
        {
            var method = target.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>Runs a button, menu or command handler of the target.</summary>
        public static void Click(object target, string handler)
        {
            Call(target, handler, target, null);
        }

        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>
        /// Runs the action; message boxes it shows are closed and their texts returned, other modal
        /// windows go to handle (or are closed), and tick runs meanwhile.
        /// </summary>
        public static List<string> Dialogs(Action action, Action<Form> handle = null, Action tick = null)
        {
            return Dialogs(action, null, handle, tick);
        }

        /// <summary>As Dialogs, answering each message box with the button of that text.</summary>
        public static List<string> Dialogs(Action action, string answer, Action<Form> handle = null, Action tick = null)
        {
            var texts = new List<string>();
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Visible || !form.Modal || !seen.Add(form)) continue;
                    if (form.GetType().Name.Contains("MessageBox"))
                    {
                        texts.Add((string)Field(form, "msgbox_text"));
                        var button = All(form).OfType<Button>().FirstOrDefault(b => answer != null && b.Text.Replace("&", "") == answer);
                        if (button != null) button.PerformClick();
                        else form.Close();
                    }
                    else if (handle != null) handle(form);
                    else form.Close();
                }
                if (tick != null) tick();
            };
            timer.Start();
            using (timer) action();
            return texts;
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
