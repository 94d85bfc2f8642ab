/*
 * Checks the Verification screen: a scanned barcode must show in txtBarCode and add matching rows
 * to the shared mTrackList, and the track button must reuse the single existing grid.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class VerificationTests : JobTest
    {
        [Theory]
        [InlineData("890101000006", "STATUS", "IN STOCK")]
        [InlineData("NW8001", "PERMITID", "NW8001")]
        public void AScannedBarcodeFillsTheBarcodeBoxAndShowsItsTrackRows(string barcode, string key, string value)
        {
            Verification verification = Ui.Show(() => new Verification());
            Symbol.DeviceInput.Feed(barcode);

            Assert.True(Ui.WaitFor(() => Ui.Field<TextBox>(verification, "txtBarCode").Text == barcode));
            // Each InlineData row gives the Location and Operaton values one track row must carry
            // for that barcode.
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.mTrackList.Exists(t => t.Location == key && t.Operaton == value)));
        }

        [Fact]
        public void TrackShowsTheRowsAgainInTheSameGrid()
        {
            Verification verification = Ui.Show(() => new Verification());
            Symbol.DeviceInput.Feed("890101000006");
            Assert.True(Ui.WaitFor(() => Ui.Field<Button>(verification, "btnTrack").Visible));
            // The row count is taken before the click, so the grid after Track must show the same
            // number of rows.
            int rows = Ui.Run(() => SharedResourcePool.Instance.mTrackList.Count);

            Ui.Click(verification, "btnTrack");

            // Only direct child controls are counted, so a second DataGrid added to the form fails
            // here.
            Assert.Equal(1, Ui.Run(() => verification.Controls.OfType<DataGrid>().Count()));
            DataGrid grid = Ui.Field<DataGrid>(verification, "mainGrid");
            Assert.Equal(1, Ui.Run(() => grid.TableStyles.Count));
            Assert.Equal(rows, Ui.Run(() => ((DataTable)grid.DataSource).Rows.Count));
        }
    }
}
