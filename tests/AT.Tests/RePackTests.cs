/*
 * Exercises the Re-Pack screen on one damaged case. Replacing its damaged bottles with two bottles
 * of the right brand brings the case's damage count to "0". A wrong-brand bottle is refused, a
 * single scan is too short to repack, and the count stays "2". OpenWithDamagedCase zeroes the
 * expected and scanned counters and the context ID before the form is built. Scanning the case
 * then sets intEQty, and FeedBottle waits for intSQty to rise by one for each accepted bottle.
 */
using System.Data;
using AT.SAL;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class RePackTests : JobTest
    {
        private const string DamagedCase = "890103000004";

        /// <summary>Opens Re-Pack as MainEx does for H164 and scans the damaged case.</summary>
        private static RePack OpenWithDamagedCase()
        {
            RePack repack = Ui.Show(() =>
            {
                SharedResourcePool.Instance.intEQty = 0;
                SharedResourcePool.Instance.intSQty = 0;
                SharedResourcePool.Instance.ResetContextID();
                return new RePack();
            });
            Symbol.DeviceInput.Feed(DamagedCase);
            // intEQty of 2 matches the damage count that DamageCount reads before any repack, so
            // two bottles are needed.
            Assert.True(Ui.WaitFor(() => Ui.Find(repack, "btnRePack").Visible && SharedResourcePool.Instance.intEQty == 2));
            return repack;
        }

        /// <summary>The back-end's GetDamageCountForCase, through the program's own call.</summary>
        private static string DamageCount()
        {
            // Reads exp_qty from the first returned row as a string, so the tests compare it with
            // text such as "0".
            return Ui.Run(() => (string)new RePackHandler().GetDamageDetail(DamagedCase).Rows[0]["exp_qty"]);
        }

        private void FeedBottle(string bottle, int scanned)
        {
            Symbol.DeviceInput.Feed(bottle);
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.intSQty == scanned));
        }

        [Fact]
        public void ReplacementBottlesTakeThePlacesOfTheDamagedOnes()
        {
            RePack repack = OpenWithDamagedCase();
            FeedBottle("10399999999000003", 1);
            FeedBottle("10399999999000004", 2);

            Ui.Post(repack, "btnRePack");

            // Success is seen as the form closing; no message box comes on this path.
            Assert.True(Ui.WaitFor(() => Ui.OpenForm<RePack>() == null), "Re-Pack did not complete");
            Assert.Equal("0", DamageCount());
        }

        [Fact]
        public void AWrongBrandBottleIsRefusedWithTheServersReasonAndAShortCountIsNotRepacked()
        {
            RePack repack = OpenWithDamagedCase();
            Symbol.DeviceInput.Feed("10199999999000001");
            Assert.Equal("Bottle 10199999999000001 is RR750; case 890103000004 holds SV180.", Ui.CloseMessageBox());
            // The refused bottle leaves intSQty at 0, so it does not count toward the repack.
            Assert.Equal(0, Ui.Run(() => SharedResourcePool.Instance.intSQty));

            FeedBottle("10399999999000003", 1);
            Ui.Post(repack, "btnRePack");

            // One bottle against an expected two gives the mismatch, and the case keeps its damage
            // count.
            Assert.Equal("Quantity mismatch.", Ui.CloseMessageBox());
            Assert.Equal("2", DamageCount());
        }
    }
}
