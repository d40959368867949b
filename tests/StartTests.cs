/*
 * Checks that the running app's main window is up with the default market watch open and its menu
 * enabled, is the registered main instance, and shows the profile's exchanges in the watch and in
 * the title.
 */
using System.Linq;
using GALNOTIA.DataFeed;
using Xunit;

namespace GALNOTIA.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensTheMainWindowWithTheProfilesExchangesInTheDefaultMarketWatch()
        {
            var main = TestApp.Main;
            Assert.True(TestApp.Ui(() => main.m_DocMan.GetDocumentByText("Default MW") != null && main.m_MenuBar.Enabled));
            Assert.Same(main, frmMain.GInstance);
            var exchanges = TestApp.Ui(() => main._ddfUserMktWtchDictionary["Default"].cboExng.Items.Cast<string>().ToList());
            // The exchanges are compared in order, so the watch's combo must list these five in
            // exactly this sequence, and the profile's own list must match it the same way.
            Assert.Equal(new[] { "NSE", "BSE", "NFO", "MCX", "CDS" }, exchanges);
            Assert.Equal(exchanges, UserProfile.Exchanges);
            // The clock timer writes the login, the exchanges and the time into the title.
            Assert.True(TestApp.WaitFor(() => main.Text.Contains("DEMO01") && main.Text.Contains("NSE BSE NFO MCX CDS : ")));
        }
    }
}
