/*
 * Logs in through the Login form with the admin account and checks the main menu that follows. The
 * menu must have its header and a control for each operation ID from H161 to H168. A second test
 * checks that login still reaches the menu when the saved config has an empty service URL.
 */
using System.Windows.Forms;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class LoginTests : JobTest
    {
        private static void LogInAsAdmin()
        {
            Login login = Ui.Show(() => new Login());
            Ui.Run(() =>
            {
                Ui.Find(login, "txtUserID").Text = "admin";
                Ui.Find(login, "txtPassword").Text = "admin123";
            });
            // Submit authenticates against the back end that JobTest configured.
            Ui.Click(login, "btnSubmit");
        }

        [Fact]
        public void LoginOpensTheMainMenuWithTheUsersOperations()
        {
            LogInAsAdmin();

            MainEx menu = Ui.OpenForm<MainEx>();
            Assert.NotNull(menu);
            Assert.Equal("Select Operation", Ui.Run(() => menu.objHeaderPanel.HeaderText.Text));
            // Each operation is looked up on the menu by its ID as the control name.
            foreach (string operation in new[] { "H161", "H162", "H163", "H164", "H165", "H166", "H167", "H168" })
                Assert.NotNull(Ui.Run(() => Ui.Find(menu, operation)));
        }

        [Fact]
        public void LoginBuildsTheServiceUrlWhenConfigXmlHasNone()
        {
            Ui.Run(() =>
            {
                // Blanking and saving GetUriService leaves Config.xml without a service URL, so
                // login has to build one itself.
                SharedResourcePool.Instance.ConfigManager.GetUriService = string.Empty;
                SharedResourcePool.Instance.ConfigManager.SaveConfig();
            });
            LogInAsAdmin();

            Assert.NotNull(Ui.OpenForm<MainEx>());
        }
    }
}
