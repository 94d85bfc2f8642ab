/*
 * Tests the Ship flow for transport permits: picking TP2001 from SelectShipTP and scanning its
 * cases and bottles. It covers completing, saving or dropping a part-done load, and the TP list
 * with and without ShowComplete. TransportScreens does what a user does on these screens. Pick
 * finds the row whose first column equals the id and calls the grid's private mouse-down handler
 * at that cell by reflection. SQty reads the scanned_qty shown for a brand. Status sets
 * ShowComplete before reloading, so a completed TP is still in mShipTPList.
 */
using System.Collections;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using AT.SAL;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class ShipTests : JobTest
    {
        private static Ship OpenShip(string tp, SelectShipTP select = null)
        {
            // An already open Select screen can be passed in, because after leaving Ship the test
            // returns to the one on show.
            TransportScreens.Pick(select ?? Ui.Show(() => new SelectShipTP()), tp);
            Assert.True(Ui.WaitFor(() => Ui.OpenForm<Ship>() != null));
            return Ui.OpenForm<Ship>();
        }

        private static string Status(string tp)
        {
            SharedResourcePool.Instance.ShowComplete = true;
            return Ui.Run(() => { new Shipping().GetTPList(); return SharedResourcePool.Instance.mShipTPList.Find(t => t.ID == tp).Status; });
        }

        [Fact]
        public void PickingTP2001AndScanningAllItsGoodsCompletesTheLoading()
        {
            Ship ship = OpenShip("TP2001");
            Symbol.DeviceInput.Feed("890101000006");
            // A case from another permit is refused with the server's message, and a code like
            // 12345 is refused as invalid.
            Assert.Equal("Case 890101000006 is not part of TP2001.", Ui.CloseMessageBox());
            Symbol.DeviceInput.Feed("12345");
            Assert.Equal("Please scan valid barcode", Ui.CloseMessageBox());

            Symbol.DeviceInput.Feed("890101000001");
            Assert.True(Ui.WaitFor(() => TransportScreens.SQty(ship, "RR750") == "1"));
            Symbol.DeviceInput.Feed("890101000001");
            Assert.Equal("Item already scanned!\n\nPlease scan diffrent item.", Ui.CloseMessageBox());
            Ui.Post(ship, "btnSubmit");
            // With one of five items scanned, completing is refused until the full quantity is in.
            Assert.Equal("Quantity mismatch!\n\nPlease scan the expected quantity.", Ui.CloseMessageBox());

            // The rest go in one newline-separated feed, and intSQty reaching 5 shows all were
            // taken, two of them SV180 bottles.
            Symbol.DeviceInput.Feed("890101000002\n890102000001\n10399999999000001\n10399999999000002");
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.intSQty == 5));
            Assert.Equal("2", Ui.Run(() => TransportScreens.SQty(ship, "SV180")));
            Ui.Post(ship, "btnSubmit");

            Assert.True(Ui.WaitFor(() => Ui.OpenForm<SelectShipTP>() != null));
            Assert.Equal("14", Status("TP2001"));
        }

        [Fact]
        public void CompleteSendsTheLoadingDataAndARefusedCompletionIsShown()
        {
            Ship ship = OpenShip("TP2001");
            Symbol.DeviceInput.Feed("890101000001\n890101000002\n890102000001\n10399999999000001\n10399999999000002");
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.intSQty == 5));
            // Completing TP2001 directly through Shipping first makes the screen's own completion
            // a second one, which is refused.
            Assert.True(Ui.Run(() => new Shipping().Complete(new Hashtable { { "tpid", "TP2001" }, { "casecount", 5 } })));

            Ui.Post(ship, "btnSubmit");
            Assert.Equal("Current transaction faied.", Ui.CloseMessageBox());
        }

        [Fact]
        public void PagingThroughALongTPListKeepsOnePairOfPageButtons()
        {
            SelectShipTP select = Ui.Show(() => new SelectShipTP());
            Ui.Run(() =>
            {
                // Starts on page 0 with three pages' worth of permits, then calls the private
                // UpdateData by reflection to draw the grid and the page buttons.
                SharedResourcePool.Instance.mPageIndex = 0;
                for (int i = 0; i < 3 * SharedResourcePool.Instance.mPageSize; i++)
                    SharedResourcePool.Instance.mShipTPList.Add(new SharedResourcePool.TransportPermit { ID = "TP9" + i });
                select.GetType().GetMethod("UpdateData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(select, null);
            });
            Ui.Click(select, "btnNextNav");
            Ui.Click(select, "btnBackNav");
            // Next and then Back must rebuild the page buttons without adding a second set, so
            // exactly one control named btnNextNav remains.
            Assert.Equal(1, Ui.Run(() => select.Controls.Cast<Control>().Count(c => c.Name == "btnNextNav")));
        }

        [Fact]
        public void LeavingTheShipScreenSavesOrDropsTheScansAsAnswered()
        {
            Ship ship = OpenShip("TP2001");
            Symbol.DeviceInput.Feed("890101000001");
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.intSQty == 1));
            Ui.Post(ship, "btnBack");
            // Yes keeps the partial scan, and the TP is then listed as Pending.
            Assert.Equal("Do you want to save the current operation ?", Ui.CloseMessageBox("Yes"));
            Assert.True(Ui.WaitFor(() => Ui.OpenForm<SelectShipTP>() != null));
            Assert.True(Ui.Run(() => SharedResourcePool.Instance.mShipTPList.Find(t => t.ID == "TP2001").Pending));

            ship = OpenShip("TP2001", Ui.OpenForm<SelectShipTP>());
            // Reopening the permit shows the saved scan.
            Assert.Equal("1", Ui.Run(() => TransportScreens.SQty(ship, "RR750")));
            Ui.Post(ship, "btnBack");
            // No drops the saved scans, and Status then reads the permit's status from a freshly
            // loaded list.
            Ui.CloseMessageBox("No");
            Assert.True(Ui.WaitFor(() => Ui.OpenForm<SelectShipTP>() != null));
            Assert.Equal("12", Status("TP2001"));
        }

        [Fact]
        public void TheTPListShowsCompletedTPsOnlyWithShowComplete()
        {
            Ui.Run(() => new Shipping().GetTPList());
            // Without ShowComplete TP2001 and TP2002 are listed, with TP2002 marked Pending, and
            // TP2003 appears, marked Completed, only with ShowComplete.
            Assert.Equal(new[] { "TP2001", "TP2002" }, SharedResourcePool.Instance.mShipTPList.ConvertAll(t => t.ID));
            Assert.True(SharedResourcePool.Instance.mShipTPList[1].Pending);

            SharedResourcePool.Instance.ShowComplete = true;
            Ui.Run(() => new Shipping().GetTPList());
            Assert.True(SharedResourcePool.Instance.mShipTPList.Find(t => t.ID == "TP2003").Completed);
        }
    }

    /// <summary>What a user does on the Select and scanning screens of Ship and Receive.</summary>
    internal static class TransportScreens
    {
        /// <summary>Taps the row of id on a Select screen's grid.</summary>
        public static void Pick(Form select, string id)
        {
            Ui.Run(() =>
            {
                DataGrid grid = Ui.Field<DataGrid>(select, "mainGrid");
                DataTable table = Ui.Field<DataTable>(select, "objDataTable");
                int row = 0;
                while (table.Rows[row][0].ToString() != id) row++;
                Rectangle cell = grid.GetCellBounds(row, 0);
                // The handler is private, so it is found by reflection and given a left click 2
                // pixels inside the cell's top-left corner, as a tap there would give.
                select.GetType().GetMethod("mainGrid_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(select, new object[] { grid, new MouseEventArgs(MouseButtons.Left, 1, cell.X + 2, cell.Y + 2, 0) });
            });
        }

        /// <summary>The SQty the scanning screen shows for the brand (call on the UI thread).</summary>
        public static string SQty(Form screen, string brand)
        {
            foreach (DataRow row in Ui.Field<DataTable>(screen, "objDataTable").Rows)
            {
                if (row["item_code"].ToString() == brand)
                    return row["scanned_qty"].ToString();
            }
            // Returns null when no row has that item_code.
            return null;
        }
    }
}
