/*
 * Drives the IN/OUT operation through to the Verification screen. It checks that a verified
 * permit's Complete step records a movement that a later verify shows. It also checks that moving
 * the same permit inward twice ends in the back end's refusal. VerifyPermit sets the operation ID
 * to H168 and resets the context ID before SelectInOut is constructed.
 */
using System.Windows.Forms;
using AT.UI;
using Data;
using Xunit;

namespace AT.Tests
{
    public class InOutTests : JobTest
    {
        /// <summary>Main menu H168 as MainEx does, IN or OUT, then TP2001 scanned on the Verification screen.</summary>
        private static Verification VerifyPermit(string button)
        {
            // The pool is set inside the Show lambda, so it is in place before the SelectInOut
            // constructor runs.
            SelectInOut select = Ui.Show(() =>
            {
                SharedResourcePool.Instance.strOperationID = "H168";
                SharedResourcePool.Instance.ResetContextID();
                return new SelectInOut();
            });
            Ui.Click(select, button);
            Verification verification = Ui.OpenForm<Verification>();
            Assert.NotNull(verification);
            Symbol.DeviceInput.Feed("TP2001");
            // btnTrack becoming visible shows the permit lookup has finished, and its Complete
            // text marks it as the step that records the movement.
            Assert.True(Ui.WaitFor(() => Ui.Field<Button>(verification, "btnTrack").Visible));
            Assert.Equal("Complete", Ui.Run(() => Ui.Field<Button>(verification, "btnTrack").Text));
            return verification;
        }

        [Theory]
        [InlineData("btnIn", "INWARD")]
        [InlineData("btnOut", "OUTWARD")]
        public void CompletingAVerifiedPermitRecordsItsMovement(string button, string way)
        {
            Verification verification = VerifyPermit(button);
            Ui.Click(verification, "btnTrack");
            // The screen disposing itself is how a successful Complete is seen here.
            Assert.True(verification.IsDisposed);

            // A later Verify shows the movement.
            Ui.Show(() => new Verification());
            Symbol.DeviceInput.Feed("TP2001");
            // The movement shows up as a track entry whose Location is the InlineData way, for
            // example OUTWARD for btnOut.
            Assert.True(Ui.WaitFor(() => SharedResourcePool.Instance.mTrackList.Exists(t => t.Location == way)));
        }

        [Fact]
        public void MovingThePermitInTwiceShowsTheBackEndsRefusal()
        {
            Ui.Click(VerifyPermit("btnIn"), "btnTrack");
            Verification again = VerifyPermit("btnIn");
            // Posted rather than clicked, as wherever a message box follows, so the test can go on
            // to read and close that box.
            Ui.Post(again, "btnTrack");

            // Only the start of the message is compared, because the text goes on after "at ".
            Assert.StartsWith("Permit TP2001 was already moved inward at ", Ui.CloseMessageBox());
            Ui.Click(again, "btnBack");
        }
    }
}
