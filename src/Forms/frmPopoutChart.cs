using Nevron.UI.WinForm.Controls;

namespace GALNOTIA
{
    /// <summary>
    /// A window of its own for a chart taken out of the main window. The market watch keeps the
    /// one it popped out (DDFDataManager.PopoutForm, with PoppedOut set).
    /// </summary>
    public class frmPopoutChart : NForm
    {
        public frmPopoutChart()
        {
            Text = Global.AppName;
            ShowInTaskbar = true;
        }
    }
}
