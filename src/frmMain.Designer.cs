using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using GALNOTIA.User_Controls;
using System.Linq;

namespace GALNOTIA
{
    public partial class frmMain : Nevron.UI.WinForm.Controls.NForm
    {
        private void mnuAlertManager_Click(object sender, CommandEventArgs e)
        {
            mnuAlertManager.Enabled = false;
            ctlAlertManager = ctlAlertManager.GetInstance(this, m_ctlData);
            ctlAlertManager.Dock = DockStyle.Fill;
            bool documentFound = false;
            NUIDocument document = null;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Alert Manager"))
                {
                    document = doc;
                    documentFound = true;
                    break;
                }
                if (documentFound)
                {
                    m_DocMan.ActiveDocument = document;
                    mnuAlertManager.Enabled = true;
                    return;
                }
                NUIDocument AlertManager = new NUIDocument("Alert Manager", -1, ctlAlertManager);
                m_DockManager.DocumentManager.AddDocument(AlertManager);
            mnuAlertManager.Enabled = true;
        }
        private void nStatusBar1_DoubleClick(object sender, EventArgs e)
        {
        }

        

        public void DisplayExcelTrading()
        {
            if (!MasterExcelLoaded)
            {
                DirectoryInfo di = new DirectoryInfo(Application.StartupPath + @"\ExcelTrading");
                    var FileData = di.GetFiles("*.xls*");
                    foreach (FileInfo fi in FileData)
                    {
                   
                            NCommand mnuData = new NCommand();
                            mnuData.Properties.Text = fi.Name;
                            mnuData.Click += new CommandEventHandler(mnu_Click);
                            mnuExcelTrading.Commands.Add(mnuData);
                           
                    }
                MasterExcelLoaded = true;
            }
        }

        private void mnu_Click(object sender, CommandEventArgs e)
        {
            string dataFile;
            DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\ExcelTrading");
            dataFile = di + @"\" + sender.ToString();
            FileInfo fiDelete = new FileInfo(dataFile);
            if(fiDelete.Exists)
            {
                if (Convert.ToInt16(this.m_ctlData.excelVersion()) == 0)
                {
                    MessageBox.Show("Excel application not found,please install Excel and try again!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    System.Diagnostics.Process.Start(dataFile);
                }
            }
        }
        #region Release Resources
        protected override void Dispose(bool disposing)
        {
            if (this.exityesOrNo == true && components != null)
            {
                components.Dispose();
                base.Dispose(exityesOrNo);
            }


        }
        #endregion


    }
}
