using System.Collections.Generic;
using System.Windows.Forms;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class VerificationTests : JobTest
    {
        [Fact]
        public void AScannedCaseFillsTheBarcodeBoxAndShowsItsTrackRows()
        {
            Verification verification = Ui.Show(() => new Verification());
            Symbol.DeviceInput.Feed("890101000006");

            Assert.True(Ui.WaitFor(() => Ui.Field<TextBox>(verification, "txtBarCode").Text == "890101000006"));
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.mTrackList.Exists(t => t.Location == "STATUS" && t.Operaton == "IN STOCK")));
        }
    }
}
