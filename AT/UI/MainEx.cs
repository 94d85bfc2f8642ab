/*
 * Builds a start screen with one button per entry in the shared operation list, placed in rows
 * below the header, and a full-width Logout button at the bottom of the working area. The
 * constructor runs the steps in a fixed order: Init creates the buttons, DrawWorkArea positions
 * them, adds them to the form and hooks their clicks, DrawCommandArea adds Logout, and then the
 * reader is pre-initialised and the header text is set. Clicking an operation button clears shared
 * quantities and opens the screen that matches the button's ID. All state comes from the
 * SharedResourcePool singleton. Every method with a body catches and discards its exceptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Data;
using System.Drawing;

namespace AT.UI
{
    public partial class MainEx : Base, iResetSubscription
    {
        #region Contructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MainEx"/> class.
        /// </summary>
        public MainEx()
        {
            // This starting size is overwritten in Init, which always sets the width to 40% of the
            // screen. On a 240-pixel-wide screen this gives 160x64, but Init then sets 96x64 or
            // 96x48.
            sizeBtnOperation = new Size(Screen.PrimaryScreen.Bounds.Width * 2/3, 64);
            fontBtnOperation = new Font("Tahoma", 11, FontStyle.Bold);
            InitializeComponent();
            try
            {
                // Init must run before DrawWorkArea, because DrawWorkArea reads mBtnOperationList
                // using indexes up to the operation count. If Init stops early, the list is
                // shorter than that count, and the resulting index exception is swallowed by the
                // catch below.
                Init();
                DrawWorkArea();
                DrawCommandArea();
                // The reader is pre-initialised only after the layout is finished. If anything
                // above throws, this call and the header text are both skipped.
                SharedResourcePool.Instance.PreInitReader();

                // A null location name means no location is known yet, so the header shows a
                // prompt instead.
                if (SharedResourcePool.Instance.mLocationName == null)
                {
                    objHeaderPanel.HeaderText.Text = "Select Operation";
                }
                else
                {
                    objHeaderPanel.HeaderText.Text = SharedResourcePool.Instance.mLocationName;
                }
            }
            catch (Exception exp)
            { }
        }
        #endregion

        #region Private variables
        /// <summary>
        /// This field is shared by two methods: Init leaves the last button it created here, and
        /// BtnOperation_Click overwrites it with the button that raised the click.
        /// </summary>
        Button btnOperation;
        /// <summary>
        /// The list is parallel to SharedResourcePool.Instance.mOperationList, so button i belongs
        /// to operation i. The layout methods depend on this when they index both with the same
        /// counter.
        /// </summary>
        List<Button> mBtnOperationList;
        Size sizeBtnOperation;
        Font fontBtnOperation;
        #endregion

        /// <summary>
        /// Creates one styled button per operation but does not add any of them to the form.
        /// Reusing the existing list, cleared, keeps a single list instance if Init is called
        /// again.
        /// </summary>
        private void Init()
        {
            try
            {
                objHeaderPanel.Width = Screen.PrimaryScreen.Bounds.Width;
                if (mBtnOperationList != null)
                {
                    mBtnOperationList.Clear();
                }
                else
                {
                    mBtnOperationList = new List<Button>();
                }
                // With more than four operations the buttons are made shorter (48 instead of 64)
                // so that more rows fit. On a 240-pixel screen this gives 96x48 rather than 96x64.
                if (SharedResourcePool.Instance.mOperationList.Count > 4)
                {
                    sizeBtnOperation = new Size(Screen.PrimaryScreen.Bounds.Width * 40/100, 48);
                }
                else
                {
                    sizeBtnOperation = new Size(Screen.PrimaryScreen.Bounds.Width * 40 / 100, 64);
                }
                //Create Operation Buttons
                SuspendLayout();
                for (Int32 IntCounter = 0; IntCounter < SharedResourcePool.Instance.mOperationList.Count; IntCounter++)
                {
                    btnOperation = new Button();
                    btnOperation.Size = sizeBtnOperation;
                    btnOperation.Text = SharedResourcePool.Instance.mOperationList[IntCounter].DisplayName;
                    btnOperation.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                    btnOperation.Font = fontBtnOperation;
                    // The operation ID becomes the button's Name, and BtnOperation_Click chooses
                    // which screen to open by that Name.
                    btnOperation.Name = SharedResourcePool.Instance.mOperationList[IntCounter].ID;
                    btnOperation.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                    mBtnOperationList.Add(btnOperation);
                }
                ResumeLayout();
            }
            catch (Exception exp)
            { }
        }

        /// <summary>
        /// Lays out the buttons in a left-to-right flow. The branch chosen by operation count sets
        /// the top offset, left margin and gaps. After placing a button, iLeft moves past it. If
        /// one more button would then pass the screen width, the next button starts a new row.
        /// Example with four or fewer operations, a 240-pixel screen and 96x64 buttons: the first
        /// button goes at x=12, iLeft becomes 120, and 120+96+12=228 still fits. The second button
        /// goes at x=120, iLeft becomes 228, and 228+108 exceeds 240, so the third button goes at
        /// x=12 on a new row 32 pixels lower.
        /// </summary>
        private void DrawWorkArea()
        {

            try
            {
                SuspendLayout();
                int iTop, iLeft, intCounter;

                #region Auto  Buttons
                if (SharedResourcePool.Instance.mOperationList.Count <= 4)
                {
                    //Below 4 Groups required 3 rows to command buttons.
                    iTop = objHeaderPanel.Bounds.Height *3;
                    iLeft = Screen.PrimaryScreen.Bounds.Width/20;

                    for (intCounter = 0; intCounter < SharedResourcePool.Instance.mOperationList.Count; intCounter++)
                    {
                        mBtnOperationList[intCounter].Location = new Point(iLeft, iTop);
                        iLeft = iLeft + mBtnOperationList[intCounter].Width + mBtnOperationList[intCounter].Width/8;
                        if (iLeft + mBtnOperationList[intCounter].Width + mBtnOperationList[intCounter].Width/8 > Screen.PrimaryScreen.Bounds.Width)
                        {
                            iTop = mBtnOperationList[intCounter].Bottom + mBtnOperationList[intCounter].Height/2;
                            iLeft = Screen.PrimaryScreen.Bounds.Width/20;
                        }

                        // Subscribing here means that each time a layout method runs over the same
                        // buttons, one more Click handler is added to each of them.
                        mBtnOperationList[intCounter].Click += new EventHandler(BtnOperation_Click);
                        this.Controls.Add(mBtnOperationList[intCounter]);
                    }
                    ResumeLayout();
                }
                else if (SharedResourcePool.Instance.mOperationList.Count > 4 && SharedResourcePool.Instance.mOperationList.Count <= 6)
                {
                    //Between 4 to 6 Groups required 3 rows to command buttons.
                    iTop = objHeaderPanel.Bounds.Height * 5/2;
                    // Five or six operations: the margin is width/11. The step uses Width/6, but
                    // the wrap test uses Width/9. On a 240-pixel screen with 96x48 buttons this
                    // fits two per row (x=21 and x=133), with a 12-pixel row gap.
                    iLeft = Screen.PrimaryScreen.Bounds.Width/11;

                    for (intCounter = 0; intCounter < SharedResourcePool.Instance.mOperationList.Count; intCounter++)
                    {
                        mBtnOperationList[intCounter].Location = new Point(iLeft, iTop);
                        iLeft = iLeft + mBtnOperationList[intCounter].Width + mBtnOperationList[intCounter].Width/6;
                        if (iLeft + mBtnOperationList[intCounter].Width + mBtnOperationList[intCounter].Width/9 > Screen.PrimaryScreen.Bounds.Width)
                        {
                            iTop = mBtnOperationList[intCounter].Bottom + mBtnOperationList[intCounter].Height/4;
                            iLeft = Screen.PrimaryScreen.Bounds.Width/11 ;
                        }

                        mBtnOperationList[intCounter].Click += new EventHandler(BtnOperation_Click);
                        this.Controls.Add(mBtnOperationList[intCounter]);
                    }

                    ResumeLayout();
                }
                else
                {
                    //Above 6 Groups required 4 rows to command buttons.
                    iTop = objHeaderPanel.Bounds.Bottom + objHeaderPanel.Bounds.Bottom/3; // height
                    // More than six operations: the first row starts one third of the header's
                    // bottom below it, in integer arithmetic. The row gap is Height/5, which is 9
                    // pixels for 48-high buttons.
                    iLeft = Screen.PrimaryScreen.Bounds.Width/11;  // width

                    for (intCounter = 0; intCounter < SharedResourcePool.Instance.mOperationList.Count; intCounter++)
                    {
                        mBtnOperationList[intCounter].Location = new Point(iLeft, iTop);
                        iLeft = iLeft + mBtnOperationList[intCounter].Width + mBtnOperationList[intCounter].Width/6;
                        if (iLeft + mBtnOperationList[intCounter].Width + mBtnOperationList[intCounter].Width/9 > Screen.PrimaryScreen.Bounds.Width)
                        {
                            iTop = mBtnOperationList[intCounter].Bottom + mBtnOperationList[intCounter].Height/5;
                            iLeft = Screen.PrimaryScreen.Bounds.Width/11;
                        }

                        mBtnOperationList[intCounter].Click += new EventHandler(BtnOperation_Click);
                        this.Controls.Add(mBtnOperationList[intCounter]);
                    }
                    ResumeLayout();
                }
                #endregion
            }
            catch (Exception exp)
            { }
        }
        /// <summary>
        /// Repeats the more-than-six layout branch of DrawWorkArea without checking the operation
        /// count. It also adds the buttons and Click handlers again.
        /// </summary>
        private void DrawWorkAreaEx()
        {

            try
            {
                SuspendLayout();
                int iTop, iLeft, intCounter;
                #region Auto  Buttons

                    //Above 6 Groups required 4 rows to command buttons.
                    iTop = objHeaderPanel.Bounds.Bottom + objHeaderPanel.Bounds.Bottom/3; // height
                    iLeft = Screen.PrimaryScreen.Bounds.Width/11;  // width
                    
                    for (intCounter = 0; intCounter < SharedResourcePool.Instance.mOperationList.Count; intCounter++)
                    {
                        mBtnOperationList[intCounter].Location = new Point(iLeft, iTop);
                        iLeft = iLeft + mBtnOperationList[intCounter].Width + mBtnOperationList[intCounter].Width/6;
                        if (iLeft + mBtnOperationList[intCounter].Width + mBtnOperationList[intCounter].Width/9 > Screen.PrimaryScreen.Bounds.Width)
                        {
                            iTop = mBtnOperationList[intCounter].Bottom + mBtnOperationList[intCounter].Height/5;
                            iLeft = Screen.PrimaryScreen.Bounds.Width/11;
                        }

                        mBtnOperationList[intCounter].Click += new EventHandler(BtnOperation_Click);
                        this.Controls.Add(mBtnOperationList[intCounter]);
                    }
                    ResumeLayout();

                #endregion
            }
            catch (Exception exp)
            { }
        }

        /// <summary>
        /// Repeats the five-to-six layout branch of DrawWorkArea without checking the operation
        /// count. It also adds the buttons and Click handlers again.
        /// </summary>
        private void DrawWorkAreaExx()
        {

            try
            {
                SuspendLayout();
                int iTop, iLeft, intCounter;
                #region Auto  Buttons
                
                    //Between 4 to 6 Groups required 3 rows to command buttons.
                    iTop = objHeaderPanel.Bounds.Height * 5/2;
                    iLeft = Screen.PrimaryScreen.Bounds.Width/11;

                    for (intCounter = 0; intCounter < SharedResourcePool.Instance.mOperationList.Count; intCounter++)
                    {
                        mBtnOperationList[intCounter].Location = new Point(iLeft, iTop);
                        iLeft = iLeft + mBtnOperationList[intCounter].Width + mBtnOperationList[intCounter].Width/6;
                        if (iLeft + mBtnOperationList[intCounter].Width + mBtnOperationList[intCounter].Width/9 > Screen.PrimaryScreen.Bounds.Width)
                        {
                            iTop = mBtnOperationList[intCounter].Bottom + mBtnOperationList[intCounter].Height/4;
                            iLeft = Screen.PrimaryScreen.Bounds.Width/11 ;
                        }

                        mBtnOperationList[intCounter].Click += new EventHandler(BtnOperation_Click);
                        this.Controls.Add(mBtnOperationList[intCounter]);
                    }

                    ResumeLayout();
                #endregion
            }
            catch (Exception exp)
            { }
        }

        /// <summary>
        /// Clears the entry and scan quantities and the operation ID before dispatching on the
        /// button's Name. Only H161, H162, H168 and H165 store the ID again; the other branches
        /// leave it empty. For an unmatched name, only these resets happen and no screen opens.
        /// </summary>
        private void BtnOperation_Click(object sender, EventArgs e)
        {
            try
            {
                SharedResourcePool.Instance.intEQty = 0;
                SharedResourcePool.Instance.intSQty = 0;
                btnOperation = (Button)sender;
                SharedResourcePool.Instance.strOperationID = string.Empty;
                if (btnOperation.Name == "H161")
                {
                    SharedResourcePool.Instance.ResetContextID();
                    // Here the ID is stored after ResetContextID, while the H168 and H165 branches
                    // store it before that call, so the order differs between branches.
                    SharedResourcePool.Instance.strOperationID = btnOperation.Name;
                    SelectShipTP tpShipping = new SelectShipTP();
                    tpShipping.Show();
                }
                else if (btnOperation.Name == "H162")
                {
                    SharedResourcePool.Instance.ResetContextID();
                    SharedResourcePool.Instance.strOperationID = btnOperation.Name;
                    SelectReceiveASN tpRciveASN = new SelectReceiveASN();
                    tpRciveASN.Show();
                }
                else if (btnOperation.Name == "H167")
                {
                    SharedResourcePool.Instance.ResetContextID();
                    Verification Pverification = new Verification();
                    Pverification.Show();
                }
                else if (btnOperation.Name == "H163")
                {
                    SharedResourcePool.Instance.ResetContextID();
                    SelectDamage Pdamages = new SelectDamage();
                    Pdamages.Show();
                }
                else if (btnOperation.Name == "H164")
                {
                    SharedResourcePool.Instance.ResetContextID();
                    RePack RP = new RePack();
                    RP.Show();
                }
                else if (btnOperation.Name == "H166")
                {
                    SharedResourcePool.Instance.ResetContextID();
                    Replace RPL = new Replace();
                    RPL.Show();
                }
                else if (btnOperation.Text == "PUTAWAY")
                {
                    SharedResourcePool.Instance.ResetContextID(); 
                }
                else if (btnOperation.Name == "H168")
                {
                    SharedResourcePool.Instance.strOperationID = btnOperation.Name; 
                    SharedResourcePool.Instance.ResetContextID();
                    SelectInOut TPIO = new SelectInOut();
                    TPIO.Show();
                }
                else if (btnOperation.Name == "H165")
                {
                    SharedResourcePool.Instance.strOperationID = btnOperation.Name;
                    SharedResourcePool.Instance.ResetContextID();
                    Sortage SO = new Sortage();
                    SO.Show();
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Adds a Logout button as wide as the screen and SharedResourcePool.HeightBtn tall, with
        /// its bottom edge on the bottom of the working area. For example, a working-area height of
        /// 294 and a button height of 40 place it at y=254.
        /// </summary>
        private void DrawCommandArea()
        {
            try
            {
                SuspendLayout();

                #region Logout Button
                Button btnLogOut = new Button();
                btnLogOut.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnLogOut.Font = new Font("Tahoma", 11, FontStyle.Bold);
                btnLogOut.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnLogOut.Name = "btnLogOut";
                btnLogOut.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                btnLogOut.TabIndex = 3;
                btnLogOut.Text = "Logout";
                btnLogOut.Click += new EventHandler(btnLogOut_Click);
                btnLogOut.Location = new Point(Screen.PrimaryScreen.Bounds.Left, Screen.PrimaryScreen.WorkingArea.Height - btnLogOut.Height);
                this.Controls.Add(btnLogOut);
                #endregion
                ResumeLayout();
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// The reader is released first, while the form and its resources still exist, and only
        /// then is the form disposed and closed.
        /// </summary>
        private void btnLogOut_Click(object sender, EventArgs e)
        {
            try
            {
                SharedResourcePool.Instance.FreeReader();
                this.Dispose();
                Close();
                System.Diagnostics.Process.GetCurrentProcess().Dispose();
                System.Diagnostics.Process.GetCurrentProcess().Close();
            }
            catch (Exception exp)
            { }
        }

        /// <summary>
        /// Empty method body; it draws nothing.
        /// </summary>
        private void DrawNavigationArea()
        {
        }

        /// <summary>
        /// Implements iResetSubscription with an empty body, so a call leaves all subscriptions and
        /// state as they were.
        /// </summary>
        public void ResetSubscription()
        {
        }

        /// <summary>
        /// This nested delegate shares its name with System.Windows.Forms.MethodInvoker. Inside
        /// this class, the plain name MethodInvoker refers to this delegate.
        /// </summary>
        public delegate void MethodInvoker();
    }
}
