/*
 * Walks the Receive flow from picking ASN1001 on SelectReceiveASN to scanning cases. It then
 * either completes the ASN or cancels without saving, and a separate test receives a whole ASN by
 * scanning its number on the list. Status turns ShowComplete on before reloading mRecieveTPList
 * through Receiving.GetAsnList, so a received ASN is still listed and Find can reach it. The
 * status strings are compared exactly as the back end returns them.
 */
using AT.SAL;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class ReceiveTests : JobTest
    {
        private static Receive OpenReceive(string asn)
        {
            TransportScreens.Pick(Ui.Show(() => new SelectReceiveASN()), asn);
            // Receive opens only after the pick is handled, so the test polls for it before
            // fetching it.
            Assert.True(Ui.WaitFor(() => Ui.OpenForm<Receive>() != null));
            return Ui.OpenForm<Receive>();
        }

        private static string Status(string asn)
        {
            SharedResourcePool.Instance.ShowComplete = true;
            // GetAsnList refills mRecieveTPList, which Find then searches for the ASN.
            return Ui.Run(() => { new Receiving().GetAsnList(); return SharedResourcePool.Instance.mRecieveTPList.Find(t => t.ID == asn).Status; });
        }

        [Fact]
        public void PickingASN1001ScanningACaseAndCompletingReceivesIt()
        {
            Receive receive = OpenReceive("ASN1001");
            Symbol.DeviceInput.Feed("890101000004");
            Assert.True(Ui.WaitFor(() => TransportScreens.SQty(receive, "RR750") == "1"));
            Symbol.DeviceInput.Feed("890101000004");
            // A second scan of the same case is refused and leaves the count at 1.
            Assert.Equal("Item already scanned!\n\nPlease scan diffrent item.", Ui.CloseMessageBox());

            Ui.Post(receive, "btnSubmit");
            // Completing short of the expected quantity asks for confirmation, and Yes is the
            // answer that completes.
            Assert.Equal("Quantity mismatch! (3)\n\nAre you sure you want to complete..", Ui.CloseMessageBox("Yes"));
            Assert.True(Ui.WaitFor(() => Ui.OpenForm<SelectReceiveASN>() != null));
            Assert.Equal("16", Status("ASN1001"));
        }

        [Fact]
        public void AWrongBarcodeShowsTheServersError()
        {
            OpenReceive("ASN1001");
            Symbol.DeviceInput.Feed("890999999999");
            Assert.Equal("Case barcode 890999999999 not found.", Ui.CloseMessageBox());
            // An unknown barcode adds nothing to intSQty.
            Assert.Equal(0, SharedResourcePool.Instance.intSQty);
        }

        [Fact]
        public void CancellingWithoutSavingDropsTheScans()
        {
            Receive receive = OpenReceive("ASN1001");
            Symbol.DeviceInput.Feed("890101000004");
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.intSQty == 1));
            Ui.Post(receive, "btnBack");
            // No discards the scan, so the ASN's status is then read back to show nothing was
            // received.
            Assert.Equal("Do you want to save the operation ?", Ui.CloseMessageBox("No"));
            Assert.True(Ui.WaitFor(() => Ui.OpenForm<SelectReceiveASN>() != null));
            Assert.Equal("12", Status("ASN1001"));
        }

        [Fact]
        public void ScanningAnASNOnTheListReceivesItWhole()
        {
            Ui.Show(() => new SelectReceiveASN());
            Symbol.DeviceInput.Feed("ASN1002");
            // Scanning an ASN's number on the list screen offers to receive the whole order
            // without scanning its cases.
            Assert.Equal("You have scanned an ASN.\n\nDo you want to receive the order ?", Ui.CloseMessageBox("Yes"));
            Assert.Equal("You have successfully received the order.", Ui.CloseMessageBox());
            Assert.Equal("16", Status("ASN1002"));
        }

        [Fact]
        public void TheASNListShowsReceivedASNsOnlyWithShowComplete()
        {
            Ui.Run(() => new Receiving().GetAsnList());
            // Without ShowComplete only ASN1001 and ASN1002 are listed, in that order, and ASN1003
            // appears, marked Completed, only once ShowComplete is set.
            Assert.Equal(new[] { "ASN1001", "ASN1002" }, SharedResourcePool.Instance.mRecieveTPList.ConvertAll(t => t.ID));

            SharedResourcePool.Instance.ShowComplete = true;
            Ui.Run(() => new Receiving().GetAsnList());
            Assert.True(SharedResourcePool.Instance.mRecieveTPList.Find(t => t.ID == "ASN1003").Completed);
        }
    }
}
