/*
 * Screen for choosing an IN or OUT movement. Init builds an IN and an OUT button side by side in
 * the upper part of the screen, plus a full-width Back button at the bottom, with sizes and
 * positions computed from the screen dimensions. Pressing IN or OUT stores "IN" or "OUT" in
 * SharedResourcePool.strOperationID, shows a new Verification screen, then disposes and closes
 * this one. Back only disposes and closes. Layout and navigation errors are swallowed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Data;

namespace AT.UI
{
    /// <summary>
    /// This frm chooses the IN or OUT movement, then verifies the permit on the Verification screen
    /// </summary>
    public class SelectInOut : Base
    {
        #region Variable Declaration
        private Button btnIn;
        private Button btnOut;
        private Button btnBack;
        #endregion

        public SelectInOut()
        {
            // objHeaderPanel was created by the Base constructor, which has already run.
            objHeaderPanel.HeaderText.Text = "Select In / Out";
            Init();
        }

        private void Init()
        {
            try
            {
                // The header is stretched to the full working-area width.
                objHeaderPanel.Width = Screen.PrimaryScreen.WorkingArea.Width;
                btnIn = new Button();
                btnOut = new Button();
                btnBack = new Button();
                SuspendLayout();
                // 
                // btnBack
                btnBack.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnBack.Font = new Font("Tahoma", 11F, FontStyle.Bold);
                btnBack.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnBack.Name = "btnBack";
                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                btnBack.TabIndex = 2;
                btnBack.Text = "Back";
                // Back sits flush with the bottom of the working area: with a height of 300 and a
                // button 40 high, its top is 260.
                btnBack.Location = new Point(Screen.PrimaryScreen.Bounds.Left, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height);
                btnBack.Click += new EventHandler(btnBack_Click);
                // 
                // btnIn
                btnIn.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnIn.Font = new Font("Tahoma", 11F, FontStyle.Bold);
                btnIn.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnIn.Name = "btnIn";
                btnIn.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 3, 64);
                // The IN button's left edge is at one eighth of the screen width. Its centre is at
                // a third of the height above Back. Example: width 240 and 260 usable gives left
                // 30, width 80, top 260/3 - 32 = 54.
                btnIn.Location = new Point(Screen.PrimaryScreen.Bounds.Width / 8, (Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height) / 3 - btnIn.Height / 2);
                btnIn.TabIndex = 0;
                btnIn.Text = "IN";
                btnIn.Click += new EventHandler(btnIn_Click);
                // 
                // btnOut
                btnOut.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnOut.Font = new Font("Tahoma", 11F, FontStyle.Bold);
                btnOut.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnOut.Name = "btnOut";
                btnOut.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width / 3, 64);
                // OUT starts at 9/16 of the working-area width, 135 for a 240-pixel screen, and
                // shares IN's top.
                btnOut.Location = new Point(Screen.PrimaryScreen.WorkingArea.Width * 9 / 16, btnIn.Top);
                btnOut.TabIndex = 1;
                btnOut.Text = "OUT";
                btnOut.Click += new EventHandler(btnOut_Click);

                ClientSize = new Size(320, 320);
                Controls.Add(btnBack);
                Controls.Add(btnIn);
                Controls.Add(btnOut);
                Name = "SelectInOut";
                ResumeLayout(false);
            }
            catch (Exception)
            {
            }
        }

        private void btnIn_Click(object sender, EventArgs e)
        {
            NavigateToNextFrm("IN");
        }

        private void btnOut_Click(object sender, EventArgs e)
        {
            NavigateToNextFrm("OUT");
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                Dispose();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void NavigateToNextFrm(string strOperationID)
        {
            try
            {
                // The chosen movement is stored before the Verification screen is created.
                SharedResourcePool.Instance.strOperationID = strOperationID;
                Verification objVerification = new Verification();
                objVerification.Show();
                Dispose();
                this.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
