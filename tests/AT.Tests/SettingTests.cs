/*
 * Drives the Setting form: an out-of-range address is refused with a message. A good address and
 * device ID are then saved to Config.xml, which a new ConfigManager reads back. HHLocType is first
 * set to upper-case DEPOT, so the test can check that the saved service URL uses it in lower case
 * while HHLocType keeps its case.
 */
using System.IO;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class SettingTests : JobTest
    {
        [Fact]
        public void SettingRefusesABadAddressAndSavesAGoodOneToConfigXml()
        {
            Ui.Run(() => SharedResourcePool.Instance.ConfigManager.HHLocType = "DEPOT");
            Setting setting = Ui.Show(() => new Setting());
            Ui.Run(() => Ui.Find(setting, "txtIPaddress").Text = "300.1.1.1");
            Ui.Post(setting, "btnSubmit");
            Assert.Equal("Invalid IP address.", Ui.CloseMessageBox());

            Ui.Run(() =>
            {
                Ui.Find(setting, "txtIPaddress").Text = "127.0.0.1";
                Ui.Find(setting, "txtDeviceID").Text = "HH07";
            });
            Ui.Click(setting, "btnSubmit");

            // Read from the file, not from the pool, to show that the values reached Config.xml.
            ConfigManager saved = new ConfigManager(Path.Combine(Path.GetDirectoryName(typeof(Login).Assembly.Location), "Config.xml"));
            Assert.Equal("127.0.0.1", saved.IpAddress);
            Assert.Equal("HH07", saved.PDAId);
            Assert.Equal("http://127.0.0.1/" + saved.HHLocType.ToLower() + "/mobile.php/sync/", saved.GetUriService);
            Assert.Equal("DEPOT", saved.HHLocType);
            Assert.Equal("Andhra Pradesh", saved.HHOperatingState);
        }
    }
}
