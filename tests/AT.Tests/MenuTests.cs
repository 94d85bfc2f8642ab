/*
 * Fills the operation list by hand and opens MainEx. It checks that the H167 button opens
 * Verification and that log-out disposes the menu.
 */
using System.Collections.Generic;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class MenuTests : JobTest
    {
        [Fact]
        public void AnOperationButtonOpensItsScreenAndLogoutClosesTheMenu()
        {
            // As LogIn.Authenticate leaves it: one entry per {ID, Name} the server returned.
            SharedResourcePool.Instance.mOperationList = new List<SharedResourcePool.Operation>
            {
                new SharedResourcePool.Operation { ID = "H167", DisplayName = "VERIFICATION" },
                new SharedResourcePool.Operation { ID = "H168", DisplayName = "IN/OUT" }
            };
            MainEx menu = Ui.Show(() => new MainEx());
            // No Verification is open before the click, so the later check shows that the click
            // opened it.
            Assert.Null(Ui.OpenForm<Verification>());

            Ui.Click(menu, "H167");
            Assert.NotNull(Ui.OpenForm<Verification>());

            Ui.Click(menu, "btnLogOut");
            Assert.True(Ui.Run(() => menu.IsDisposed));
            // After log-out no main menu remains open.
            Assert.Null(Ui.OpenForm<MainEx>());
        }
    }
}
