using Xunit;

namespace GALNOTIA.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensTheMainWindowWithTheDefaultMarketWatch()
        {
            var main = TestApp.Main;
            Assert.True(TestApp.Ui(() => main.m_DocMan.GetDocumentByText("Default MW") != null && main.m_MenuBar.Enabled));
            Assert.Same(main, frmMain.GInstance);
        }
    }
}
