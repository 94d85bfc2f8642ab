/*
 * Drives the Damage screen end to end. Each test opens it through Select Damage, feeds barcodes as
 * if scanned, submits, and then asks the back-end what it now records for the case or bottle.
 * Scans appear in the shared SharedResourcePool.Instance.mDamageCaseList, which the tests poll
 * with Ui.WaitFor. Verified reads that same list after the program's VerifyCase call.
 */
using System.Linq;
using AT.SAL;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class DamageTests : JobTest
    {
        /// <summary>Opens Select Damage as MainEx does for H163, optionally ticks Transit Damage and scans its permit, then picks CASE or ITEM.</summary>
        private static Damage OpenDamage(string button, string transitPermit)
        {
            SelectDamage select = Ui.Show(() =>
            {
                // These are cleared before the screen is built so that quantities and context left
                // in the shared pool by an earlier test do not carry into this one.
                SharedResourcePool.Instance.intEQty = 0;
                SharedResourcePool.Instance.intSQty = 0;
                SharedResourcePool.Instance.ResetContextID();
                return new SelectDamage();
            });
            if (transitPermit != null)
            {
                Ui.Run(() => ((System.Windows.Forms.CheckBox)Ui.Find(select, "chkBoxDamageType")).Checked = true);
                Symbol.DeviceInput.Feed(transitPermit);
                // The screen shows the permit with an "ASN" prefix, so feeding "TP2001" must
                // produce "ASNTP2001". Waiting for that text ensures the scan was taken before
                // CASE or ITEM is clicked.
                Assert.True(Ui.WaitFor(() => Ui.Find(select, "txtASN").Text == "ASN" + transitPermit));
            }
            Ui.Click(select, button);
            Damage damage = Ui.OpenForm<Damage>();
            Assert.NotNull(damage);
            return damage;
        }

        /// <summary>What the back-end now says of a case or bottle, through the program's own VerifyCase / VerifyProduct call.</summary>
        private static string Verified(string barcode, string opt, string key)
        {
            return Ui.Run(() =>
            {
                // The tests read each entry as a pair: CaseID holds a field name and Name holds
                // its value. For example, key "damaged" yields "YES" or "NO".
                Assert.True(new DamageHandler().GetVerifyCase(barcode, opt));
                return SharedResourcePool.Instance.mDamageCaseList.First(d => d.CaseID == key).Name;
            });
        }

        /// <summary>Submits and waits for the screen to close (a refusal's message box keeps it open and fails the wait).</summary>
        private static void Submit(Damage damage)
        {
            Ui.Post(damage, "btnSubmit");
            Assert.True(Ui.WaitFor(() => Ui.OpenForm<Damage>() == null), "Damage was not marked");
        }

        [Fact]
        public void AScannedCaseIsMarkedDamagedInStorageOnSubmit()
        {
            Damage damage = OpenDamage("btnCase", null);
            Symbol.DeviceInput.Feed("890101000006");
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.mDamageCaseList.Exists(d => d.CaseID == "casebarcode" && d.Name == "890101000006")));
            // This is checked before submitting, so the later "YES" shows that the submit, not the
            // scan, changed the back-end.
            Assert.Equal("NO", Verified("890101000006", "case", "damaged"));

            Submit(damage);
            Assert.Equal("YES", Verified("890101000006", "case", "damaged"));
            Assert.Equal("6", Verified("890101000006", "case", "damaged_bottles"));
        }

        [Fact]
        public void ATransitBottleIsMarkedDamagedAgainstTheScannedTp()
        {
            Damage damage = OpenDamage("btnItem", "TP2001");
            Symbol.DeviceInput.Feed("10399999999000001");
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.mDamageCaseList.Exists(d => d.CaseID == "shcode")));

            Submit(damage);
            Assert.Equal("YES", Verified("10399999999000001", "Item", "damaged"));
            // The permit scanned on Select Damage is what the back-end records against the bottle,
            // and it shows in the bottle's last event.
            Assert.Contains("Damaged in transit (TP2001)", Verified("10399999999000001", "Item", "last_event"));
        }

        [Theory]
        [InlineData("btnCase", "casebarcode", "case", "890101000006", "890999999999", "890101000003")]
        [InlineData("btnItem", "shcode", "Item", "10399999999000001", "10399999999000009", "10399999999000002")]
        public void AnUnknownScanBetweenTwoGoodOnesLeavesEachMarkedOnce(string button, string key, string opt, string first, string unknown, string next)
        {
            Damage damage = OpenDamage(button, null);
            Symbol.DeviceInput.Feed(first);
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.mDamageCaseList.Exists(d => d.CaseID == key && d.Name == first)));
            Symbol.DeviceInput.Feed(unknown);
            // CloseMessageBox returns the text of the box raised by the unknown barcode, which
            // must begin "Please scan valid".
            Assert.StartsWith("Please scan valid", Ui.CloseMessageBox());

            Symbol.DeviceInput.Feed(next);
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.mDamageCaseList.Exists(d => d.CaseID == key && d.Name == next)), "the next scan was not taken");
            Assert.Equal("1", Ui.Run(() => Ui.Field<System.Windows.Forms.Label>(damage, "lblCount").Text));

            Submit(damage);
            Assert.Equal("YES", Verified(first, opt, "damaged"));
            // Both good scans end up marked, so the refused scan between them neither stopped nor
            // replaced either one.
            Assert.Equal("YES", Verified(next, opt, "damaged"));
        }

        [Fact]
        public void ACaseOffTheTransitTpIsRefusedWithTheServersReason()
        {
            Damage damage = OpenDamage("btnCase", "TP2001");
            Symbol.DeviceInput.Feed("890101000006");
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.mDamageCaseList.Count > 0));

            // This is posted directly instead of through Submit, because the refusal keeps the
            // screen open and Submit's wait for it to close would fail.
            Ui.Post(damage, "btnSubmit");

            Assert.Equal("Case 890101000006 is not part of TP2001.", Ui.CloseMessageBox());
            Assert.NotNull(Ui.OpenForm<Damage>());
            // After the refusal, the case stays unmarked in the back-end.
            Assert.Equal("NO", Verified("890101000006", "case", "damaged"));
        }
    }
}
