/*
 * Runs a screen for marking scanned cases or items as damaged, using the shared barcode reader and
 * the state held in SharedResourcePool.Instance. The constructor builds the labels and buttons,
 * hooks the reader callbacks, builds the grid, resets the shared damage list and then shows it.
 * Each scan goes from OnBarcodeScanned to ItemDamage or CaseDamage, depending on mDamageType.
 * Those methods first complete the tag still held in tagId through SendCompleteEvent, then verify
 * the new tag through DamageHandler and keep it as the next pending tag. Submit completes the
 * pending tag and Back leaves without completing it; both end in NavigateToNextFrm, which releases
 * the audio, the timer and the reader callbacks before closing the form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using DorroTix;
using AT.Controls;
using ColumnStyle = AT.Controls.ColumnStyle;
using AT.SAL;
using Data;

namespace AT.UI
{
    /// <summary>
    /// Besides the Base screen, the class implements iResetSubscription, whose ResetSubscription
    /// calls the unsubscribe and subscribe helpers in that order.
    /// </summary>
    public class Damage : Base, iResetSubscription
    {
        private System.ComponentModel.IContainer components;

        private Button btnBack;
        private Button btnDamage;

        private Label lblScannedTag;
        private Label lblShipMsg;
        private Label lblCountMsg;
        private Label lblCount;
        /// <summary>
        /// Holds the number of tags completed from inside CaseDamage or ItemDamage, which lblCount
        /// displays; the Submit path does not add to it because the form closes right after.
        /// </summary>
        private int intCountDmage;
        private Label lblErrorMsg;

        private RadioButton rBtnTransit;
        private RadioButton rBtnDamage;

        private ColumnStyle myStyle;
        private ColumnStyle myStyleEx;
        private DataGrid mainGrid;
        private DataGrid mainGridEx;

        /// <summary>
        /// InitList clears this table or creates it when null; nothing else in this class reads it.
        /// </summary>
        public Hashtable mMapItemCodeCaseID;

        /// <summary>
        /// Backs mainGrid through two string columns, "name" and "volume", added by DrawGrid.
        /// UpdateData refills it from mDamageCaseList, so an entry with CaseID "C1" and Name
        /// "Broken" becomes the row ("C1", "Broken").
        /// </summary>
        DataTable objDataTable = new DataTable();
        DataTable objDataTableEx = new DataTable();
        /// <summary>
        /// Holds the two column styles built in DrawGrid and is added to mainGrid.TableStyles after
        /// the data source is bound.
        /// </summary>
        DataGridTableStyle objDataGridTableStyle = new System.Windows.Forms.DataGridTableStyle();

        /// <summary>
        /// IsTagInMap looks up keys in this table under its SyncRoot lock, and OnBarcodeScanned
        /// drops any scan whose raw tag is already a key; InitList clears it or creates it.
        /// </summary>
        public Hashtable m_TagTable;

        /// <summary>
        /// Holds the last tag that passed verification but has not been completed yet; an empty
        /// string means nothing is pending. For scans A then B: A is verified and kept here, B
        /// completes A (count 1) and replaces it, and Submit completes B.
        /// </summary>
        string tagId = string.Empty;

        /// <summary>
        /// Performs both the verify and the complete calls; it is created first in the constructor
        /// so it exists before any scan can arrive.
        /// </summary>
        DamageHandler objEventDamage;

        /// <summary>
        /// Lets DrawInvalidPanel and UpdateData be passed to Control.Invoke when a caller is not on
        /// the control's thread.
        /// </summary>
        public delegate void UpdatedUI();

        /// <summary>
        /// The order of calls matters. Init creates btnBack, lblShipMsg and lblCountMsg, which
        /// DrawGrid uses for its size and position. DrawGrid creates mainGrid, which UpdateDataGrid
        /// checks for InvokeRequired. DrawGrid also empties mDamageCaseList, so the first fill
        /// shows an empty grid.
        /// </summary>
        public Damage()
        {
            objEventDamage = new DamageHandler();

            InitializeComponent();
            // The header text is set only after InitializeComponent, and objHeaderPanel belongs to
            // Base.
            objHeaderPanel.HeaderText.Text = "Damaged";

            Init();

            InitReader();

            DrawGrid();

            UpdateDataGrid();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Name = "Damage";
            this.Text = "ELDADEX";
            this.ResumeLayout(false);
        }

        //Lexis Audio definition
        DorroTix.Audio mAudio;

        System.Windows.Forms.Timer mAudioTimer;

        /// <summary>
        /// Lays out the message labels, the counter and the two bottom buttons relative to the
        /// screen size, then prepares the hashtables through InitList. Any exception ends setup
        /// silently and leaves the remaining controls unplaced.
        /// </summary>
        private void Init()
        {
            try
            {
                // The header is stretched to the working-area width so the labels below, sized to
                // the screen width, line up with it.
                this.objHeaderPanel.Width = Screen.PrimaryScreen.WorkingArea.Width;

                this.SuspendLayout();

                #region Intialise Local Variable
                // The audio object and the timer created here are used by OnError and
                // mAudioTimer_Tick and disposed in NavigateToNextFrm.
                mAudio = new DorroTix.Audio();
                this.mAudioTimer = new System.Windows.Forms.Timer();

                btnBack = new Button();
                btnDamage = new Button();
                lblScannedTag = new Label();

                lblCountMsg = new Label();
                lblCount = new Label();

                lblShipMsg = new Label();

                this.lblErrorMsg = new System.Windows.Forms.Label();
                // Both panels are created here, although their fields are declared further down
                // the class; DrawInvalidPanel and GetDamageType only lay them out and show them.
                this.panelVerification = new System.Windows.Forms.Panel();
                this.panelDamageType = new System.Windows.Forms.Panel();
                #endregion

                #region Ship Message label
                lblShipMsg.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblShipMsg.Text = "Scan Barcode to mark Damage.";

                //Button Back
                btnBack.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnBack.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                lblShipMsg.Name = "lblShipMsg";
                lblShipMsg.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightLbl);
                lblShipMsg.TextAlign = ContentAlignment.TopCenter;
                lblShipMsg.Location = new Point(Screen.PrimaryScreen.Bounds.Top, objHeaderPanel.Bounds.Bottom);
                #endregion

                #region CountMsg Label
                // The label takes two thirds of the screen width, so on a 240-pixel screen it is
                // 160 pixels wide.
                lblCountMsg.Size = new Size((Screen.PrimaryScreen.Bounds.Width * 2) / 3, SharedResourcePool.HeightLbl);
                lblCountMsg.TextAlign = ContentAlignment.TopLeft;
                
                // The X offset reuses lblShipMsg's height as an indent, and the label starts right
                // under the ship message.
                lblCountMsg.Location = new Point(lblShipMsg.Bounds.X + lblShipMsg.Height, lblShipMsg.Bottom);
                lblCountMsg.Text = "Total damage performed:";

                // The counter is one fifth of the width (48 pixels on a 240-pixel screen) and sits
                // on the same row, directly right of lblCountMsg.
                lblCount.Size = new Size((Screen.PrimaryScreen.Bounds.Width) / 5, SharedResourcePool.HeightLbl);
                lblCount.TextAlign = ContentAlignment.TopCenter;

                lblCount.Location = new Point(lblCountMsg.Right, lblCountMsg.Top);        

                lblCount.BackColor = Color.Red;
                lblCount.ForeColor = Color.White;
                lblCount.Font = new Font("Tahoma", 13, FontStyle.Bold);
                lblCount.Text = "0";
                #endregion

                #region exit buttons
                btnBack.Name = "btnBack";

                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width /2, SharedResourcePool.HeightBtn);
                btnBack.TabIndex = 5;
                // Anchors Back to the bottom-left corner: Y is the working-area height minus the
                // button height.
                btnBack.Location = new Point(Screen.PrimaryScreen.Bounds.Location.X, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height);    

                btnBack.Font = new Font("Tahoma", 11, FontStyle.Bold);
                btnBack.Text = "Back";
                btnBack.Click += new System.EventHandler(this.btnBack_Click);

                //Button Damage
                btnDamage.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnDamage.ForeColor = SharedResourcePool.Instance.ThemeTextColor;

                btnDamage.Name = "btnSubmit";

                btnDamage.Size = new Size(Screen.PrimaryScreen.Bounds.Width /2, SharedResourcePool.HeightBtn);

                btnDamage.TabIndex = 4;
                btnDamage.Text = "Submit";
                btnDamage.Font = new Font("Tahoma", 11, FontStyle.Bold);
                // Submit runs btnDamage_Click until GetDamageType swaps this handler for
                // btnCancel_Click.
                btnDamage.Click += new System.EventHandler(this.btnDamage_Click);

                // Placed to the right of Back, so the two half-width buttons fill the bottom row;
                // on a 240-pixel screen Back spans 0–119 and Submit 120–239.
                btnDamage.Location = new Point(Screen.PrimaryScreen.Bounds.X + btnBack.Bounds.Width, Screen.PrimaryScreen.WorkingArea.Height - btnDamage.Height);                
                #endregion

                this.Controls.Add(lblShipMsg);

                //Back button
                this.Controls.Add(btnBack);

                //Damage button
                this.Controls.Add(btnDamage);
                this.Controls.Add(lblCountMsg);
                this.Controls.Add(lblCount);

                this.ResumeLayout();

                // Runs last so that both hashtables exist before the constructor hooks the reader.
                InitList();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds mainGrid under the count row, with two half-width columns titled Attribute and
        /// Value, and resets the shared damage list. It returns true on success and false if any
        /// step throws; the constructor does not look at the result.
        /// </summary>
        private bool DrawGrid()
        {
            bool boolReturn;
            int intcolumn;
            try
            {
                this.SuspendLayout();

                mainGrid = new DataGrid();

                mainGrid.RowHeadersVisible = false;
                mainGrid.ColumnHeadersVisible = true;

                // The grid fills the screen height left after the count row and the bottom
                // buttons; with a 320-pixel screen, 40-pixel buttons and a count row ending at 70,
                // it is 210 pixels high.
                mainGrid.Height = Screen.PrimaryScreen.Bounds.Height - (btnBack.Height + lblCountMsg.Bottom);
                mainGrid.Width = Screen.PrimaryScreen.Bounds.Width;
                // The grid starts one tenth of a label height below the count row, leaving a small
                // gap.
                mainGrid.Location = new Point(Screen.PrimaryScreen.Bounds.X, lblCountMsg.Bottom + lblShipMsg.Bounds.Height/10);

                this.Controls.Add(mainGrid);

                objDataTable.Columns.Add("name");
                objDataTable.Columns.Add("volume");

                // One style is built per table column, and each gets width W - W*50/100. For W =
                // 241 this is 241 - 120 = 121, so with integer division the two columns may
                // together be one pixel wider than the grid.
                for (intcolumn = 0; intcolumn < objDataTable.Columns.Count; intcolumn++)
                {
                    myStyle = new ColumnStyle(intcolumn);
                    myStyle.MappingName = objDataTable.Columns[intcolumn].ColumnName;

                    if (myStyle.MappingName == "name")
                    {
                        myStyle.HeaderText = "Attribute";
                        myStyle.Width = mainGrid.Width - (mainGrid.Width * 50) / 100;
                        myStyle.NullText = "Not Found";
                    }

                    if (myStyle.MappingName == "volume")
                    {
                        myStyle.HeaderText = "Value";
                        myStyle.Width = mainGrid.Width - (mainGrid.Width * 50) / 100;
                        myStyle.NullText = string.Empty;

                        myStyle.NullText = "Not Found";
                    }
                    objDataGridTableStyle.GridColumnStyles.Add(myStyle);
                }

                // The grid's horizontal scrollbar is collapsed to zero height, since the two
                // columns already span the grid's width.
                foreach (Control ctrl in mainGrid.Controls)
                {
                    if (ctrl.GetType() == typeof(HScrollBar))
                    {
                        ctrl.Height = 0;
                    }
                }
                mainGrid.HeaderBackColor = SharedResourcePool.Instance.ThemeBackColor;
                mainGrid.HeaderForeColor = Color.White;

                mainGrid.DataSource = objDataTable;

                mainGrid.TableStyles.Add(objDataGridTableStyle);

                mainGrid.Refresh();

                mainGrid.Visible = true;
                this.ResumeLayout();

                // Empties the shared damage list each time the screen is built, so no entries from
                // an earlier visit show up. A null list is created instead, so UpdateData can
                // always read Count.
                if (SharedResourcePool.Instance.mDamageCaseList != null)
                {
                    SharedResourcePool.Instance.mDamageCaseList.Clear();
                }
                else
                {
                    SharedResourcePool.Instance.mDamageCaseList = new List<SharedResourcePool.Damage>();
                }

                boolReturn = true;
            }
            catch (Exception)
            {
                boolReturn = false;
            }

            return (boolReturn);
        }

        /// <summary>
        /// Tears the screen down in order: audio and timer first, then the reader callbacks and
        /// scanning through FreeReaderEx so no scan reaches this form, and finally the form itself
        /// is disposed and closed.
        /// </summary>
        private void NavigateToNextFrm()
        {
            try
            {
                mAudio.Dispose();
                this.mAudioTimer.Dispose();

                FreeReaderEx();

                this.Dispose(true);
                this.Close();

                Process.GetCurrentProcess().Dispose();
                Process.GetCurrentProcess().Close();
            }
            catch (Exception)
            {
            }
        }

        #region DrawInvalidPanel()
        /// <summary>
        /// To draw the Invalid Panel.
        /// </summary>
        private void DrawInvalidPanel()
        {
            try
            {
                this.SuspendLayout();

                // The panel covers the area from half a label height below the ship message down
                // to the top of the Back button.
                this.panelVerification.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - btnBack.Height - (lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 2));
                this.panelVerification.Location = new Point(Screen.PrimaryScreen.Bounds.X, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 2);
                this.panelVerification.BackColor = Color.Beige;
                this.panelVerification.Name = "panelVerification";
                // While the panel shows, Back is widened to the full screen and Submit is hidden;
                // UpdateData sets both back to half width and makes them visible again.
                this.btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                this.btnDamage.Visible = false;

                this.lblErrorMsg.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold);
                // A message already set on lblErrorMsg is kept, and only an empty one gets the
                // default text.
                if (this.lblErrorMsg.Text == string.Empty)
                {
                    this.lblErrorMsg.Text = "Invalid Item Scanned !";
                }
                this.lblErrorMsg.ForeColor = Color.Red;
                lblErrorMsg.Size = panelVerification.Size;
                lblErrorMsg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
                this.lblErrorMsg.BackColor = panelVerification.BackColor;
                lblErrorMsg.Location = new Point(0, 0);
                this.panelVerification.Controls.Add(this.lblErrorMsg);
                this.panelVerification.Visible = true;


                this.Controls.Add(this.panelVerification);
                this.panelVerification.BringToFront();
                this.panelVerification.Show();
                this.ResumeLayout();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws the invalid-scan panel on the panel's own thread, using Invoke when the caller is
        /// on another thread; failures are swallowed.
        /// </summary>
        public void UpdateInvalidPanel()
        {
            try
            {
                if (this.panelVerification.InvokeRequired)
                {
                    this.panelVerification.Invoke(new UpdatedUI(DrawInvalidPanel));
                }
                else
                {
                    // Update the UI.
                    DrawInvalidPanel();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the grid on mainGrid's thread, using Invoke when needed, so callers may run on
        /// any thread.
        /// </summary>
        public void UpdateDataGrid()
        {
            try
            {
                if (mainGrid.InvokeRequired)
                {
                    mainGrid.Invoke(new UpdatedUI(UpdateData));
                }
                else
                {
                    // Update the UI.
                    UpdateData();
                }
            }
            catch (Exception)
            {
            }
        }

        private void UpdateData()
        {
            try
            {
                // Clearing the rows and rebinding before the copy makes the grid mirror
                // mDamageCaseList exactly; a list with two entries gives two rows, and an empty
                // list gives an empty grid.
                objDataTable.Rows.Clear();
                mainGrid.DataSource = objDataTable;

                for (int intcount = 0; intcount < SharedResourcePool.Instance.mDamageCaseList.Count; intcount++)
                {
                    // CaseID goes to the "name" column (shown as Attribute), and Name goes to the
                    // "volume" column (shown as Value).
                    objDataTable.Rows.Add(new object[] { SharedResourcePool.Instance.mDamageCaseList[intcount].CaseID, SharedResourcePool.Instance.mDamageCaseList[intcount].Name });
                }
                // Undoes the full-width Back button and the hidden Submit button that
                // DrawInvalidPanel sets up.
                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                btnDamage.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);

                btnBack.Visible = true;
                btnDamage.Visible = true;
            }
            catch (Exception)
            {
            }
        }

        private void SubscribeCaseTagEventHandler()
        {

        }

        private void UnSubscribeCaseTagEventHandler()
        {

        }

        #region var for damage type
        /// <summary>
        /// Both panels are created in Init, and the methods below lay them out.
        /// </summary>
        private System.Windows.Forms.Panel panelVerification;
        private System.Windows.Forms.Panel panelDamageType;
        #endregion

        #region GetDamageType()
        /// <summary>
        /// Overlays a damage-type chooser on the grid, starting one row below the grid's top, with
        /// Transit checked by default. The bottom buttons are repurposed: Back becomes OK and goes
        /// to btnOK_Click, and Submit becomes Cancel and goes to btnCancel_Click.
        /// ResetDamageTypePanel reverses this.
        /// </summary>
        private void GetDamageType()
        {
            try
            {
                this.SuspendLayout();

                Label lblDamageType = new Label();

                this.panelDamageType.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X, mainGrid.Bounds.Y + mainGrid.PreferredRowHeight);
                this.panelDamageType.Name = "panelDamageType";
                this.panelDamageType.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, mainGrid.Height - 26);

                lblDamageType.Text = "Select damage type.";
                lblDamageType.Size = new Size(this.panelDamageType.Width, SharedResourcePool.HeightLbl);
                lblDamageType.Location = new Point(this.panelDamageType.Bounds.Left, 20);
                lblDamageType.TextAlign = ContentAlignment.TopCenter;
                // The chained assignment also gives lblShipMsg the same new font.
                lblDamageType.Font = lblShipMsg.Font = new Font("Tahoma", 10, FontStyle.Bold);
                this.panelDamageType.BackColor = Color.Beige;

                rBtnTransit = new RadioButton();
                rBtnDamage = new RadioButton();

                rBtnTransit.Text = "Transit Damage";
                rBtnDamage.Text = "Storage Damage";

                // These Name values are what btnOK_Click copies into mDamageTypeID.
                rBtnTransit.Name = "2";
                rBtnDamage.Name = "22";

                rBtnTransit.Checked = true;
                // Each radio button takes 60% of the screen width; on a 240-pixel screen that is
                // 240 - 96 = 144 pixels.
                rBtnTransit.Size = new Size(Screen.PrimaryScreen.Bounds.Width - (Screen.PrimaryScreen.Bounds.Width * 40) / 100, 20);
                rBtnDamage.Size = new Size(Screen.PrimaryScreen.Bounds.Width - (Screen.PrimaryScreen.Bounds.Width * 40) / 100, 20);
                this.panelDamageType.Controls.Add(this.rBtnTransit);
                this.panelDamageType.Controls.Add(this.rBtnDamage);
                this.panelDamageType.Controls.Add(lblDamageType);

                rBtnTransit.Location = new Point(this.panelDamageType.Bounds.Left + 40, lblDamageType.Bottom + 20);
                rBtnDamage.Location = new Point(this.panelDamageType.Bounds.Left + 40, rBtnTransit.Bottom + 20);

                this.btnBack.Text = "OK";
                // Each old handler is removed before the new one is added, so each button runs
                // exactly one handler. Removal works with a fresh delegate because delegates
                // compare equal when their target and method match.
                this.btnBack.Click -=  new System.EventHandler(this.btnBack_Click);
                this.btnBack.Click += new System.EventHandler(this.btnOK_Click);

                this.btnDamage.Text = "Cancel";
                this.btnDamage.Click -= new System.EventHandler(this.btnDamage_Click);
                this.btnDamage.Click += new System.EventHandler(this.btnCancel_Click);

                this.Controls.Add(this.panelDamageType);
                panelDamageType.BringToFront();
                panelDamageType.Show();


                this.ResumeLayout();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saves the Name of the checked radio button as the shared damage type and leaves the
        /// screen. If neither button is checked, mDamageTypeID keeps its earlier value.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.rBtnDamage.Checked)
                {
                    SharedResourcePool.Instance.mDamageTypeID = this.rBtnDamage.Name;
                }
                else
                {
                    if (this.rBtnTransit.Checked)
                    {
                        SharedResourcePool.Instance.mDamageTypeID = rBtnTransit.Name;
                    }
                }

                NavigateToNextFrm();
            }
            catch (Exception)
            {
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Cancel leaves the screen open and only restores the normal Back and Submit
                // behaviour.
                ResetDamageTypePanel();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes the panel without disposing it and restores the Back and Submit captions and
        /// handlers, mirroring the swap done in GetDamageType.
        /// </summary>
        private void ResetDamageTypePanel()
        {
            try
            {
                Controls.Remove(this.panelDamageType);
                this.btnBack.Text = "Back";
                this.btnBack.Click -= new System.EventHandler(this.btnOK_Click);
                this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
                this.btnDamage.Text = "Submit";
                this.btnDamage.Click -= new System.EventHandler(this.btnCancel_Click);
                this.btnDamage.Click += new System.EventHandler(this.btnDamage_Click);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Submit completes the pending tag using the same type string the scan path uses: "Item"
        /// for BOTTLE and "case" for every other damage type. With nothing pending, the empty tagId
        /// is what gets sent. On failure the shared error message is shown and the screen stays
        /// open; on success the screen closes.
        /// </summary>
        private void btnDamage_Click(object sender, System.EventArgs e)
        {
            string strScannedType = string.Empty;
            try
            {
                if (SharedResourcePool.Instance.mDamageType == (int)SharedResourcePool.DamageType.BOTTLE)
                {
                    strScannedType = "Item";
                }
                else
                {
                    strScannedType = "case";
                }

                if (!SendCompleteEvent(strScannedType))
                {
                    MessageBox.Show(SharedResourcePool.Instance.mDamageErrMsg, "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return;
                }

                NavigateToNextFrm();
            }
            catch (Exception)
            {
            }
        }

        #region Back Button Click Events
        /// <summary>
        /// Leaves without calling SendCompleteEvent, so a verified tag still held in tagId is not
        /// completed.
        /// </summary>
        private void btnBack_Click(object sender, System.EventArgs e)
        {
            try
            {
                UnSubscribeCaseTagEventHandler();

                this.NavigateToNextFrm();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Makes sure both hashtables exist and are empty. IsTagInMap locks on m_TagTable.SyncRoot
        /// and needs the table to be non-null.
        /// </summary>
        private void InitList()
        {
            try
            {
                if (mMapItemCodeCaseID != null)
                {
                    mMapItemCodeCaseID.Clear();
                }
                else
                {
                    mMapItemCodeCaseID = new Hashtable();
                }

                if (m_TagTable == null)
                {
                    m_TagTable = new Hashtable();
                }
                else
                {
                    m_TagTable.Clear();
                }

                SubscribeCaseTagEventHandler();

            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Reader Related Functions
        /// <summary>
        /// Set reader configuration.
        /// </summary>
        private void InitReader()
        {
            try
            {
                // The shared reader is created, opened and started only the first time. Later
                // screens reuse it and only set the attenuation and rebind the callbacks.
                if (SharedResourcePool.Instance.mBarCodeReader == null)
                {
                    SharedResourcePool.Instance.mBarCodeReader = new TelbenoSymbolBarcodeReader();
                    SharedResourcePool.Instance.mBarCodeReader.Open();
                    SharedResourcePool.Instance.mBarCodeReader.DoScan = true;
                    SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
                }

                // If the configured attenuation is not a valid integer, Convert.ToInt32 throws and
                // the catch skips the two callback bindings below, so this screen would get no
                // scans.
                SharedResourcePool.Instance.mBarCodeReader.Attenuation = Convert.ToInt32(SharedResourcePool.Instance.ConfigManager.ReadAttenuation);

                // These bindings replace whatever callbacks an earlier screen set, so scans and
                // trigger presses now reach only this form until FreeReaderEx clears them.
                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(new Reader.CallbackFunc(OnBarcodeScanned));
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(new TelbenoSymbolBarcodeReader.TriggerStateCallbackFunc(OnTriggerPressed));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Release the reader event handlers and stop scanning.
        /// </summary>
        public void FreeReaderEx()
        {
            try
            {
                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(null);
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(null);

                // Scanning starts again only after InitReader rebinds the trigger callback, whose
                // handler sets DoScan back to true.
                SharedResourcePool.Instance.mBarCodeReader.DoScan = false;
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Processing functions
        /// <summary>
        /// process the scanned barcode
        /// </summary>
        /// <param name="tags"></param>
        private void OnBarcodeScanned(string[] tags)
        {
            try
            {
                // A new scan hides any invalid-item panel left from before.
                this.panelVerification.Visible = false;

                // Only the first tag is used and the others are ignored; an empty array throws,
                // the exception is caught and the scan is dropped. The tag is also stored in the
                // shared RawTag.
                SharedResourcePool.Instance.RawTag = tags[0];
                if (IsTagInMap(SharedResourcePool.Instance.RawTag) == true)
                {
                    return;
                }

                if (SharedResourcePool.Instance.mDamageType == (int)SharedResourcePool.DamageType.BOTTLE)//check for item
                {
                    ItemDamage(SharedResourcePool.Instance.RawTag);
                }
                else
                {
                    CaseDamage(SharedResourcePool.Instance.RawTag);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reports whether the tag is already a key of m_TagTable, checked under its lock. An
        /// exception, for example a null table, counts as "not present", so the scan is then
        /// processed.
        /// </summary>
        private bool IsTagInMap(string strTagID)
        {
            bool boolReturn;
            try
            {
                lock (m_TagTable.SyncRoot)
                {
                    if (m_TagTable.ContainsKey(strTagID) == false)
                    {
                        boolReturn = false;
                    }
                    else
                    {
                        boolReturn = true;
                    }
                }
            }
            catch (Exception)
            {
                boolReturn = false;
            }

            return (boolReturn);
        }


        /// <summary>
        /// to seup the CaseData for damage operation.
        /// </summary>
        public void CaseDamage(string strID)
        {
            try
            {
                // Before handling the new scan, the tag kept from the previous scan is completed.
                // If that fails, the error is shown and the screen closes without verifying the
                // new scan. If it succeeds, the counter goes up and the pending slot is emptied.
                if (tagId != string.Empty)
                {
                    if (SendCompleteEvent("case") == false)
                    {
                        MessageBox.Show(SharedResourcePool.Instance.mDamageErrMsg, "Error", MessageBoxButtons.OK,
                            MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

                        NavigateToNextFrm();
                        return;
                    }
                    else
                    {
                        this.intCountDmage += 1;
                        this.lblCount.Text = this.intCountDmage.ToString().Trim();
                        tagId = string.Empty;
                    }
                }

                // A valid case refreshes the grid and becomes the new pending tag. An invalid one
                // triggers the delayed beep and unhooks the reader in OnError, shows a message and
                // empties the grid rows (the shared list is left unchanged). InitReader then hooks
                // the reader again so scanning can go on.
                if (objEventDamage.GetVerifyCase(strID, "case"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    tagId = strID;
                }
                else
                {
                    this.OnError();
                    MessageBox.Show("Please scan valid Case", "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    objDataTable.Rows.Clear();

                    InitReader();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like CaseDamage but verifies and completes with the type "Item" and asks for a
        /// valid product on failure.
        /// </summary>
        public void ItemDamage(string strID)
        {
            try
            {
                if (tagId != string.Empty)
                {
                    if (SendCompleteEvent("Item") == false)
                    {
                        MessageBox.Show(SharedResourcePool.Instance.mDamageErrMsg, "Error", MessageBoxButtons.OK,
                            MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

                        NavigateToNextFrm();
                        return;
                    }
                    else
                    {
                        this.intCountDmage += 1;
                        this.lblCount.Text = this.intCountDmage.ToString().Trim();
                        tagId = string.Empty;
                    }
                }

                if (objEventDamage.GetVerifyCase(strID, "Item"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    tagId = strID;
                }
                else
                {
                    this.OnError();
                    MessageBox.Show("Please scan valid Product", "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    objDataTable.Rows.Clear();

                    InitReader();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enabling the timer schedules one beep for its next Tick. Removing the Tick handler
        /// before adding it keeps a single handler however many errors occur. FreeReaderEx stops
        /// scans while the error message is on screen.
        /// </summary>
        private void OnError()
        {
            try
            {
                mAudioTimer.Enabled = true;
                mAudioTimer.Tick -= new EventHandler(mAudioTimer_Tick);
                mAudioTimer.Tick += new EventHandler(mAudioTimer_Tick);
                FreeReaderEx();
            }
            catch (Exception)
            {
            }
        }

        private void mAudioTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is disabled first, so each error plays the beep pattern only once.
                mAudioTimer.Enabled = false;
                mAudio.PlayBeepEx(3, 2000, 4000);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends the pending tag to DamageHandler.CompleteDamage and returns true only for the
        /// exact reply "Success". Any other reply, including null, or any exception gives false.
        /// </summary>
        private bool SendCompleteEvent(string strScannedType)
        {
            try
            {
                string szTagIds = string.Empty;
                string sStr = string.Empty;
                // When a transit ASN is set, it is appended to the tag; tagId "T1" with ASN "A9"
                // sends "T1&asnid=A9". A null ASN also differs from the empty string and would
                // send "T1&asnid=".
                if (SharedResourcePool.Instance.mTransitDamageASN != string.Empty)
                {
                    szTagIds = tagId + "&asnid=" + SharedResourcePool.Instance.mTransitDamageASN;
                    sStr = objEventDamage.CompleteDamage(szTagIds, strScannedType);
                }
                else
                {
                    sStr = objEventDamage.CompleteDamage(tagId,strScannedType);
                }

                    if (sStr == "Success")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// to process Trigger Event
        /// </summary>
        /// <param name="intTriggerState"></param>
        private void OnTriggerPressed(int intTriggerState)
        {
            try
            {
                // Only trigger state 0xFF00 starts a scan, by opening the scanner, enabling DoScan
                // and starting a scan; other states are ignored.
                if (intTriggerState == 0xFF00)
                {
                    //To start barcode scanning.
                    SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
                    SharedResourcePool.Instance.mBarCodeReader.DoScan = true;
                    SharedResourcePool.Instance.mBarCodeReader.StartScan();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        public void ResetSubscription()
        {
            try
            {
                UnSubscribeCaseTagEventHandler();
                SubscribeCaseTagEventHandler();
            }
            catch (Exception)
            {
            }
        }
    }
}
