/*
 * Checks the update button of the Setting screen: CheckForUpdate clicks it and reads the text it
 * settles on. One test compares the downloaded file with the copy served from the test's base
 * directory; the other stops the back end first.
 */
using System.IO;
using System.Windows.Forms;
using AT.UI;
using Xunit;

namespace AT.Tests
{
    public class UpdateTests : JobTest
    {
        // AutoUpdate writes to @"\Program Files\Update" + "\" + "Update.CAB": on Linux that is a directory and a
        // file whose names hold the backslashes, in the working directory.
        private const string Dir = @"\Program Files\Update";
        private const string Cab = Dir + @"\Update.CAB";

        private static string CheckForUpdate()
        {
            Setting setting = Ui.Show(() => new Setting());
            Button button = (Button)Ui.Run(() => Ui.Find(setting, "btnUpdate"));
            Ui.Click(setting, "btnUpdate");
            // The WaitFor result is ignored; on timeout the current text is returned and the
            // Assert.Equal in the caller reports it.
            Ui.WaitFor(() => button.Text == "Installing Update.." || button.Text == "Update Failed.. Retry?");
            return Ui.Run(() => button.Text);
        }

        [Fact]
        public void CheckForUpdateDownloadsUpdateCab()
        {
            // Deleted first so a file left by an earlier run cannot make the comparison pass.
            File.Delete(Cab);
            try
            {
                Assert.Equal("Installing Update..", CheckForUpdate());
                string served = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Update.CAB");
                Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(Cab));
            }
            finally
            {
                File.Delete(Cab);
                // Directory.Delete is not recursive and needs the directory empty, so the file is
                // removed before it.
                if (Directory.Exists(Dir))
                    Directory.Delete(Dir);
            }
        }

        [Fact]
        public void CheckForUpdateReportsAFailureWhenTheBackEndIsDown()
        {
            mBackEnd.Stop();
            Assert.Equal("Update Failed.. Retry?", CheckForUpdate());
        }
    }
}
