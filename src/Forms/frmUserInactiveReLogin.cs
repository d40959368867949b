using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;


namespace GALNOTIA.Forms
{
    public partial class frmUserInactiveReLogin : Nevron.UI.WinForm.Controls.NForm
    {
        frmMain _main;
        /// <summary>
        /// idleTimeAtLock is the idle reading taken when the lock was raised; each timer tick measures
        /// against it.
        /// </summary>
        public frmUserInactiveReLogin(frmMain main, uint idleTimeAtLock)
        {
            this._idleTimeAtLock = idleTimeAtLock;
            this._main = main;
            InitializeComponent();

            this.Text = Global.AppName + " Locked";

            if (new System.IO.FileInfo(Global.IconPath).Exists)
            {
                this.Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            }

            this.KeyPreview = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UserInactiveReLogin_KeyDown);
            this.PiLockedTimer.Tick += new System.EventHandler(this.PiLockedTimer_Tick);
        }

        private static frmUserInactiveReLogin _instance;


        private bool _continueExitButton = false;
        private uint _idleTimeAtLock;

        private void ReloginContinueBTN_Click(object sender, EventArgs e)
        {
            string relogin_pass = this.ReloginAccountPwdTXB.Text.Trim();
            string loginPassword = _main.Password;

            if (!string.IsNullOrEmpty(relogin_pass) && !string.IsNullOrEmpty(loginPassword))
            {
                // The password is trimmed before comparing, and an empty entry or an empty stored
                // password never counts as a try.
                if (loginPassword.Equals(relogin_pass))
                {
                    validationLBL.ForeColor = Color.Green;
                    validationLBL.Text = "Re-login successful";
                    _main.Count = 0;
                    // Set only for this Close, so FormClosing lets the form close; a wrong entry
                    // leaves the guard armed.
                    this._continueExitButton = true;
                    this.Close();
                }
                else if (_main.Count < 2)
                {
                    validationLBL.ForeColor = Color.Red;
                    validationLBL.Text = "Invalid password";
                    ReloginAccountPwdTXB.SelectAll();
                    ReloginAccountPwdTXB.Focus();
                    // _main.Count holds the wrong tries. At 0 or 1 it is raised here; the third
                    // wrong entry, with Count at 2, takes the restart branch.
                    _main.Count = _main.Count + 1;
                }
                else
                {
                    _main.Status = null;
                    MessageBox.Show("3 times incorrect password,Please re-login to continue", Global.AppName);
                    _main.Status = "Logged-Out";
                    // Starts a fresh copy of the executable, then ends this process.
                    System.Diagnostics.Process.Start(Application.ExecutablePath);
                    Environment.Exit(0);
                    this.Close();
                }
            }
            else
            {
                validationLBL.ForeColor = Color.Red;
                validationLBL.Text = "Please provide password";
            }
        }

        private void UserInactiveReLogin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.ReloginContinueBTN.PerformClick();
                // Stops Enter from reaching the focused text box after it has fired Continue.
                e.SuppressKeyPress = true;
            }
        }

        private void frmMainExitPIBTN_Click(object sender, EventArgs e)
        {
            this._continueExitButton = true;
            _main.Status = null;
            _main.Status = "Exit";
            // The form is only hidden, not closed, so FormClosed does not re-enable or show the
            // main window here.
            this.Hide();
        }

        [DllImport("user32", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr NativeGetSystemMenu(IntPtr hWnd, bool bRevert);
        [DllImport("user32", EntryPoint = "EnableMenuItem")]
        private static extern bool NativeEnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        /// <summary>
        /// The window's system menu, or IntPtr.Zero where the system has no such menu (the program
        /// runs on another system); there the form's hidden close box (CloseButton = false) is all.
        /// </summary>
        private static IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert)
        {
            try
            {
                return NativeGetSystemMenu(hWnd, bRevert);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return IntPtr.Zero;
            }
        }

        private static bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable)
        {
            if (hMenu == IntPtr.Zero) return false;
            return NativeEnableMenuItem(hMenu, uIDEnableItem, uEnable);
        }
        const int MF_BYCOMMAND = 0;
        const int MF_DISABLED = 0x02;
        const int SC_CLOSE = 0xF060;

        private void frmUserInactiveReLogin_Resize(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                // Minimising the lock also hides the main window, so nothing behind the lock stays
                // reachable.
                _main.WindowState = this.WindowState;
                _main.Hide();
            }
            else
            {
                this.WindowState = FormWindowState.Normal;
                // Restoring the window disables the system-menu Close item again, as Load does.
                EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_DISABLED);
            }
        }

        private void frmUserInactiveReLogin_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The main window may already be disposed, for example after the idle logout below
            // closed it.
            if (!_main.IsDisposed)
            {
                _main.Enabled = true;
                _main.Show();
                _main.reLogin = null;
                _main.WindowState = Properties.Settings.Default.WindowState;
            }
        }
        private void frmUserInactiveReLogin_Load(object sender, EventArgs e)
        {
            EnableMenuItem(GetSystemMenu(this.Handle, false), SC_CLOSE, MF_DISABLED);

            PiLockedTimer.Start();
        }
        private void PiLockedTimer_Tick(object sender, EventArgs e)
        {
            // 7200000 ms is 2 hours of further idle time measured against the snapshot taken at
            // lock time. Any input makes the idle time smaller than the snapshot, so the difference
            // turns negative and does not log out.
            if (Convert.ToInt32(_main.GetIdleTime()) - Convert.ToInt32(_idleTimeAtLock) >= 7200000)
            {
                PiLockedTimer.Stop();
                _main.sessionInvalidFlag = true;
                MessageBox.Show(Global.AppName + " logged out. Please re-login.", Global.AppName);
                _main.Close();
                this._continueExitButton = true;
                this.Close();
            }
        }
        private void frmUserInactiveReLogin_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close not started by a button or the idle logout is cancelled. The flag is
            // cleared so the next close attempt is checked again.
            if (!this._continueExitButton)
            {
                e.Cancel = true;
            }
            this._continueExitButton = false;
        }
    }
}
