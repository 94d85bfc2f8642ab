/*
 * Checks the single-bottle Replace screen. The screen is fed the damaged bottle OLD and then a new
 * one, and btnRePack swaps the new bottle into case 890101000006. CaseDetails reads that case as
 * raw text straight from the service URL with WebClient. A bottle of another brand, or a handheld
 * location other than distillery or depot, leaves OLD in the case.
 */
using System.Net;
using System.Windows.Forms;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class ReplaceTests : JobTest
    {
        private const string OLD = "10100000006000001";

        /// <summary>Opens Replace as MainEx does for H166 and scans the damaged and the new bottle.</summary>
        private static Replace ScanBottles(string newBottle)
        {
            Replace screen = Ui.Show(() =>
            {
                SharedResourcePool.Instance.ResetContextID();
                return new Replace();
            });
            // Both barcodes go in one feed, old first and separated by a newline, and the screen
            // shows the second one in txtReplaceBarCode once both are taken.
            Symbol.DeviceInput.Feed(OLD + "\n" + newBottle);
            Assert.True(Ui.WaitFor(() => Ui.Field<Label>(screen, "txtReplaceBarCode").Text == newBottle));
            return screen;
        }

        private static string CaseDetails()
        {
            // The response is only searched for bottle numbers, so the tests need no parsing.
            return new WebClient().DownloadString(SharedResourcePool.Instance.URI_SERVICES + "GetCaseDetails?casebarcode=890101000006");
        }

        [Fact]
        public void TheNewBottleTakesTheDamagedOnesPlaceInTheCase()
        {
            Replace screen = ScanBottles("10199999999000001");
            Assert.True(Ui.Run(() => Ui.Find(screen, "btnRePack").Visible));
            Ui.Click(screen, "btnRePack");

            Assert.True(screen.IsDisposed);
            string details = CaseDetails();
            Assert.Contains("10199999999000001", details);
            Assert.DoesNotContain(OLD, details);
        }

        [Fact]
        public void ARefusedOrUnsentReplaceShowsWhyAndLeavesTheCaseAlone()
        {
            // The back-end refuses a bottle of another brand: its message is shown.
            Replace screen = ScanBottles("10399999999000003");
            Ui.Post(screen, "btnRePack");
            Assert.Equal("Bottle 10399999999000003 is SV180; " + OLD + " is RR750.", Ui.CloseMessageBox());
            // After the refusal message the screen closes itself.
            Assert.True(Ui.WaitFor(() => screen.IsDisposed));

            // Away from a distillery or depot nothing is sent.
            SharedResourcePool.Instance.HHoperatingLoc = "vend";
            Ui.Post(ScanBottles("10199999999000001"), "btnRePack");
            // The retry message is all the user sees, and CaseDetails below confirms that neither
            // attempt removed OLD.
            Assert.Equal("Please try again.", Ui.CloseMessageBox());

            Assert.Contains(OLD, CaseDetails());
        }
    }
}
