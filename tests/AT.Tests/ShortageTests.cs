/*
 * Drives the Sortage screen end to end: ScanCase opens it on the shared UI thread, feeds the case
 * barcode (optionally after another scan) through Symbol.DeviceInput, and waits until btnSubmit
 * appears. Each test then feeds more scans, watches the handler's list size through Left, submits,
 * and checks the back end's case details fetched over HTTP.
 */
using System.Net;
using System.Windows.Forms;
using AT.SAL;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class ShortageTests : JobTest
    {
        private const string CASE = "890101000006";

        /// <summary>Opens Shortage as MainEx does for H165 and scans the case, after the scan given, if any.</summary>
        private Sortage ScanCase(string before = null)
        {
            Sortage screen = Ui.Show(() =>
            {
                // Both are set inside the UI-thread callback, before new Sortage() runs, so the
                // screen is built with them in place.
                SharedResourcePool.Instance.strOperationID = "H165";
                SharedResourcePool.Instance.ResetContextID();
                return new Sortage();
            });
            if (before != null)
                Symbol.DeviceInput.Feed(before);
            Symbol.DeviceInput.Feed(CASE);
            // A visible btnSubmit is the sign the case scan was handled; WaitFor gives up after 15
            // s and the assert fails.
            Assert.True(Ui.WaitFor(() => Ui.Field<Button>(screen, "btnSubmit").Visible));
            return screen;
        }

        private static int Left(Sortage screen)
        {
            // Read through reflection; callers use it inside WaitFor or Run, so it runs on the UI
            // thread.
            return Ui.Field<SortageHandler>(screen, "objSortageHandle").mShortageSHlist.Count;
        }

        private string CaseDetails()
        {
            // The case barcode is appended to the query as is, and the tests only look for
            // substrings in the returned body.
            return new WebClient().DownloadString(SharedResourcePool.Instance.URI_SERVICES + "GetCaseDetails?casebarcode=" + CASE);
        }

        [Fact]
        public void TheBottlesNotScannedAsPresentAreReportedShortAndLeaveTheCase()
        {
            Sortage screen = ScanCase();
            // "Scan item not part of shortage": the bottles still there are scanned, the one left is short.
            Symbol.DeviceInput.Feed("10100000006000001\n10100000006000002\n10100000006000003\n10100000006000004\n10100000006000005");
            Assert.True(Ui.WaitFor(() => Left(screen) == 1));
            Ui.Click(screen, "btnSubmit");

            // Click already failed the test if a message box appeared, so a disposed screen means
            // submit closed it normally.
            Assert.True(screen.IsDisposed);
            string details = CaseDetails();
            Assert.DoesNotContain("10100000006000006", details);
            Assert.Contains("10100000006000005", details);
        }

        [Fact]
        public void AnUnknownTransitPermitIsRefusedWithTheBackEndsMessageAndTheCaseKeepsItsBottles()
        {
            Sortage screen = ScanCase();
            Symbol.DeviceInput.Feed("TP9999");
            Assert.True(Ui.WaitFor(() => Left(screen) == 7));
            // Post, not Click, because this handler shows a message box that Click would treat as
            // a failure.
            Ui.Post(screen, "btnSubmit");

            Assert.Equal("ASN ASNTP9999 not found.", Ui.CloseMessageBox());
            Assert.Contains("10100000006000006", CaseDetails());
        }

        [Fact]
        public void APermitScannedBeforeTheCaseIsShownInvalidInsideThePanelAndIsNotSentWithTheReport()
        {
            Sortage screen = ScanCase("TP9999");
            Panel panel = Ui.Field<Panel>(screen, "panelSortage");
            Label message = Ui.Field<Label>(screen, "lblErrorMsg");
            // Text and bounds are read in one call on the UI thread, so both describe the same
            // moment.
            Assert.True(Ui.Run(() => message.Text == "Invalid Item Scanned !" && panel.ClientRectangle.Contains(message.Bounds)));

            // No bottle scanned as present: all six are reported short, with no transit document.
            Ui.Click(screen, "btnSubmit");
            Assert.DoesNotContain("10100000006000001", CaseDetails());
        }
    }
}
