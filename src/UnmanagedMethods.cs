/*
 * Each public method first tries the user32 or winmm function and, when that cannot run, does the
 * nearest thing through Windows Forms or SoundPlayer. Native chooses the path and tells the caller
 * whether the value its lambda wrote is the real result. The shared _native flag starts true only
 * on Windows NT platforms and is cleared the first time a library or entry point fails to load;
 * after that every method goes straight to its fallback, which can act only on this process's own
 * controls.
 */
using System;
using System.IO;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GALNOTIA
{
    /// <summary>
    /// The Windows calls the program makes for its windows and sounds. Where the system library is
    /// not there (the program runs on another system), the same work is done through Windows Forms
    /// and the sound player.
    /// </summary>
    internal static class UnmanagedMethods
    {
        /// <summary>How PlaySound takes its sound argument and plays it.</summary>
        [Flags]
        public enum SoundFlags
        {
            /// <summary>
            /// These are the PlaySound flag values; SYNC is zero and cannot be tested with a mask,
            /// so the fallback only looks for the ASYNC bit and ignores all the others.
            /// </summary>
            SYNC = 0x0000,
            ASYNC = 0x0001,
            NODEFAULT = 0x0002,
            MEMORY = 0x0004,
            LOOP = 0x0008,
            NOSTOP = 0x0010,
            NOWAIT = 0x00002000,
            ALIAS = 0x00010000,
            ALIAS_ID = 0x00110000,
            FILENAME = 0x00020000,
            RESOURCE = 0x00040004
        }

        [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
        private static extern bool NativeIsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool NativeShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        private static extern bool NativeIsIconic(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr NativeSendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool NativeSetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Laid out in the same field order as the native MSG structure so PeekMessage can write
        /// into it; its contents are never read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public int pt_x;
            public int pt_y;
        }

        [DllImport("user32.dll", EntryPoint = "PeekMessage", CharSet = CharSet.Auto)]
        private static extern bool NativePeekMessage([In, Out] ref MSG msg, HandleRef hwnd, int msgMin, int msgMax, int remove);

        [DllImport("winmm.dll", EntryPoint = "PlaySound", CharSet = CharSet.Auto)]
        private static extern bool NativePlaySound(string pszSound, int hmod, int fdwSound);

        private const int SwShow = 5;
        private const int WmSysCommand = 0x0112;
        private const int ScRestore = 0xF120;
        private const int ScMinimize = 0xF020;
        private const int ScMaximize = 0xF030;

        private static bool _native = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Returns true only when the call ran; exceptions other than a missing library or entry
        /// point pass to the caller. A single load failure turns off native calls for every method,
        /// so a missing winmm.dll also sends window calls to their fallbacks.
        /// </summary>
        private static bool Native(Action call)
        {
            if (!_native) return false;
            try
            {
                call();
                return true;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                _native = false;
                return false;
            }
        }

        /// <summary>The form that holds a window handle (the window itself or its top-level form).</summary>
        private static Form FormOf(IntPtr hWnd)
        {
            var control = Control.FromHandle(hWnd);
            // Control.FromHandle returns null for a handle that no control of this process owns,
            // and then the fallbacks report false or do nothing.
            return control == null ? null : control as Form ?? control.FindForm();
        }

        public static bool IsWindowVisible(IntPtr hWnd)
        {
            var result = false;
            if (Native(() => result = NativeIsWindowVisible(hWnd))) return result;
            var control = Control.FromHandle(hWnd);
            return control != null && control.Visible;
        }

        public static bool ShowWindow(IntPtr hWnd, int nCmdShow)
        {
            var result = false;
            if (Native(() => result = NativeShowWindow(hWnd, nCmdShow))) return result;
            var control = Control.FromHandle(hWnd);
            if (control == null) return false;
            // Returns the visibility before the call, as ShowWindow does: nCmdShow 0 hides, 1 or 5
            // shows, and any other value, such as 3, changes nothing but still reports the old
            // state.
            var wasVisible = control.Visible;
            if (nCmdShow == 0) control.Hide();
            else if (nCmdShow == SwShow || nCmdShow == 1) control.Show();
            return wasVisible;
        }

        public static bool IsIconic(IntPtr hWnd)
        {
            var result = false;
            if (Native(() => result = NativeIsIconic(hWnd))) return result;
            var form = FormOf(hWnd);
            return form != null && form.WindowState == FormWindowState.Minimized;
        }

        public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam)
        {
            var result = IntPtr.Zero;
            if (Native(() => result = NativeSendMessage(hWnd, msg, wParam, lParam))) return result;
            var form = FormOf(hWnd);
            // Only WM_SYSCOMMAND with restore, minimize or maximize is carried out; every other
            // message is dropped and zero returned.
            if (form == null || msg != WmSysCommand) return IntPtr.Zero;
            if (wParam == ScRestore) form.WindowState = FormWindowState.Normal;
            else if (wParam == ScMinimize) form.WindowState = FormWindowState.Minimized;
            else if (wParam == ScMaximize) form.WindowState = FormWindowState.Maximized;
            return IntPtr.Zero;
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            var result = false;
            if (Native(() => result = NativeSetForegroundWindow(hWnd))) return result;
            var form = FormOf(hWnd);
            if (form == null) return false;
            form.Activate();
            return true;
        }

        /// <summary>
        /// Removes every message in the range queued for the control (PM_REMOVE). Where there is no
        /// Windows message queue, nothing of this kind is queued, so there is nothing to remove.
        /// </summary>
        public static void RemovePendingMessages(Control control, int msgMin, int msgMax)
        {
            // Reading Handle on a disposed control would throw or recreate it.
            if (control.IsDisposed) return;
            var msg = new MSG();
            // Handle is read before Native is tried, so on a system without the native call, a
            // control whose handle was not yet made gets one here.
            var window = new HandleRef(control, control.Handle);
            // Flag 1 removes each message as it is found; the loop ends when PeekMessage finds
            // none left in the range.
            Native(() => { while (NativePeekMessage(ref msg, window, msgMin, msgMax, 1)) ; });
        }

        /// <summary>Plays a sound file (SoundFlags.FILENAME), waiting for it unless ASYNC is given.</summary>
        public static bool PlaySound(string pszSound, int hmod, int fdwSound)
        {
            var result = false;
            if (Native(() => result = NativePlaySound(pszSound, hmod, fdwSound))) return result;
            if (string.IsNullOrEmpty(pszSound)) return false;
            var path = pszSound;
            // A Windows-style relative path such as sounds\alert.wav becomes sounds/alert.wav
            // where the separator is a slash.
            if (!File.Exists(path)) path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path)) return false;
            try
            {
                var player = new SoundPlayer(path);
                // An asynchronous player is left undisposed because it is still playing when the
                // method returns; the synchronous one is disposed once PlaySync finishes.
                if ((fdwSound & (int)SoundFlags.ASYNC) != 0)
                {
                    player.Play();
                    return true;
                }
                using (player) player.PlaySync();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
