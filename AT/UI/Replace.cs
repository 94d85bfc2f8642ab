/*
 * Runs a two-scan replacement screen: the first new barcode fills the damaged-item label and the
 * next fills the new-item label, and each accepted read refreshes the grid from
 * SharedResourcePool.Instance.mTrackList. The reader, last raw tag, track list and error text live
 * on that shared pool, so this form binds its own callbacks to the shared reader and unbinds them
 * before closing. Once the Replace button shows, clicking it passes both label texts to
 * ReplaceHandler.Complete, and every exit leaves through NavigateToNextFrm.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using Data;
using DorroTix;
using AT.Controls;
using ColumnStyle = AT.Controls.ColumnStyle;
using AT.SAL;
using System.Diagnostics;

namespace AT.UI
{
    public class Replace : Base
    {
        /// <summary>
        /// Used both as a percentage trimmed from label widths and as a pixel offset for their left
        /// edge; on a 240-pixel screen a label is 240 - 12 = 228 wide and starts at x = 5.
        /// </summary>
        private const int PADDINGX = 5;
        public delegate void UpdatedUI();

        private System.ComponentModel.IContainer components;
        private ReplaceHandler objEventReplace = new ReplaceHandler();
        private VerificationHandler objEventVerification = new VerificationHandler();
        private DataTable objDataTable = new DataTable();
        private DataGridTableStyle objDataGridTableStyle = new DataGridTableStyle();
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnReplace;
        private System.Windows.Forms.Label txtDamageBarCode;
        private System.Windows.Forms.Label txtReplaceBarCode;
        /// <summary>
        /// Only the damaged-item barcode is ever added here, so rescanning it is ignored while any
        /// other barcode still reaches the slot logic in OnBarcodeScanned.
        /// </summary>
        public Hashtable m_TagTable;
        /// <summary>
        /// Together with mIsNewItemScanned, picks which label the next accepted scan fills: damaged
        /// first, then new, after which further scans change neither label.
        /// </summary>
        private bool mIsDamageItemScanned;
        private bool mIsNewItemScanned;
        private ColumnStyle myStyle;
        private DataGrid mainGrid;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Replace
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 320);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Replace";
            this.Text = "ELDADEX";
            this.ResumeLayout(false);

        }

        #region Init UI

        /// <summary>
        /// Order matters: Init creates the button and labels whose bounds DrawGrid uses for the
        /// grid's size and position, and InitObjects prepares m_TagTable before InitReader lets
        /// scan callbacks arrive.
        /// </summary>
        public Replace()
            : base()
        {
            InitializeComponent();
            Init();
            this.objHeaderPanel.HeaderText.Text = "Re-Pack";
            InitObjects();
            InitReader();
            DrawGrid();
        }

        private void InitObjects()
        {
            try
            {
                if (m_TagTable != null)
                {
                    m_TagTable.Clear();
                }
                else
                {
                    m_TagTable = new Hashtable();
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Creates the two buttons and two prompt labels and places them relative to the screen and
        /// the header panel from Base; Replace starts hidden and Back spans the full bottom row
        /// until RenderReplaceButton splits it.
        /// </summary>
        private void Init()
        {
            try
            {
                objHeaderPanel.Width = Screen.PrimaryScreen.WorkingArea.Width;
                this.SuspendLayout();
                this.btnBack = new System.Windows.Forms.Button();
                this.btnReplace = new System.Windows.Forms.Button();
                this.txtDamageBarCode = new System.Windows.Forms.Label();
                this.txtReplaceBarCode = new System.Windows.Forms.Label();
                #region Control Settings
                //  
                // txtDamageBarCode
                //
                txtDamageBarCode.Size = new Size(Screen.PrimaryScreen.Bounds.Width - ((Screen.PrimaryScreen.Bounds.Width * PADDINGX) / 100), SharedResourcePool.HeightLbl);
                // Size must be set first, since the gap below the header is half the label's own
                // height.
                txtDamageBarCode.Location = new Point(Screen.PrimaryScreen.Bounds.Location.X + PADDINGX, this.objHeaderPanel.Bounds.Bottom + (txtDamageBarCode.Bounds.Height / 2));
                txtDamageBarCode.Text = "Scan barcode of damage bottle.";
                txtDamageBarCode.BackColor = Color.Red;
                txtDamageBarCode.ForeColor = Color.White;
                //
                // txtReplaceBarCode
                //
                txtReplaceBarCode.Size = new Size(Screen.PrimaryScreen.Bounds.Width - ((Screen.PrimaryScreen.Bounds.Width * PADDINGX) / 100), SharedResourcePool.HeightLbl);
                txtReplaceBarCode.Location = new Point(Screen.PrimaryScreen.Bounds.Location.X + PADDINGX, this.txtDamageBarCode.Bounds.Bottom + (txtDamageBarCode.Bounds.Height / 2));
                txtReplaceBarCode.Text = "Scan barcode of new bottle.";
                txtReplaceBarCode.BackColor = Color.Green;
                txtReplaceBarCode.ForeColor = Color.White;

                //  
                // btnBack
                // 
                this.btnBack.BackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                this.btnBack.ForeColor = Data.SharedResourcePool.Instance.ThemeTextColor;
                this.btnBack.Name = "btnBack";
                this.btnBack.Size = new System.Drawing.Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                this.btnBack.TabIndex = 5;
                // Anchors Back to the bottom of the working area by subtracting its height, which
                // is why Size is assigned before Location.
                this.btnBack.Location = new Point(Screen.PrimaryScreen.Bounds.Location.X, Screen.PrimaryScreen.WorkingArea.Height - this.btnBack.Height);
                this.btnBack.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
                this.btnBack.Text = "Back";
                this.btnBack.Click += new System.EventHandler(this.btnBack_Click);

                // 
                // btnReplace
                //
                this.btnReplace.Visible = false;
                this.btnReplace.BackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                this.btnReplace.ForeColor = Data.SharedResourcePool.Instance.ThemeTextColor;
                this.btnReplace.Name = "btnRePack";
                this.btnReplace.Size = new System.Drawing.Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                this.btnReplace.TabIndex = 4;
                this.btnReplace.Text = "Replace";
                this.btnReplace.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
                this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);

                this.Controls.Add(this.btnBack);
                this.Controls.Add(this.btnReplace);
                this.Controls.Add(this.txtDamageBarCode);
                this.Controls.Add(this.txtReplaceBarCode);
                #endregion
                this.ResumeLayout();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Adds a header-less DataGrid filling the space between the new-item label and the Back
        /// button, with two ColumnStyle columns; returns false if any step throws, for instance
        /// when Init has not created btnBack or txtReplaceBarCode.
        /// </summary>
        private bool DrawGrid()
        {
            try
            {
                this.SuspendLayout();
                mainGrid = new DataGrid();
                mainGrid.RowHeadersVisible = false;
                mainGrid.ColumnHeadersVisible = false;
                // Height is the screen height less the Back button and less everything above the
                // grid plus a 4-pixel gap, matching the top edge set next.
                mainGrid.Size = new Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.btnBack.Height - (this.txtReplaceBarCode.Bounds.Bottom + 4));
                mainGrid.Location = new Point(Screen.PrimaryScreen.Bounds.X, this.txtReplaceBarCode.Bounds.Bottom + 4);


                this.Controls.Add(mainGrid);

                objDataTable.Columns.Add("date");
                objDataTable.Columns.Add("location");
                for (int i = 0; i < objDataTable.Columns.Count; i++)
                {
                    myStyle = new ColumnStyle(i);
                    myStyle.MappingName = objDataTable.Columns[i].ColumnName;

                    if (myStyle.MappingName == "date")
                    {
                        myStyle.HeaderText = "Attribute";
                        // The first column gets 40% of the grid width and the second 60%, in
                        // integer arithmetic: a 240-pixel grid gives 240 - 144 = 96 and 240 - 96 =
                        // 144.
                        myStyle.Width = mainGrid.Width - (mainGrid.Width * 60 / 100);
                        myStyle.NullText = "Not Found";
                    }
                    if (myStyle.MappingName == "location")
                    {
                        myStyle.HeaderText = "Value";
                        myStyle.Width = mainGrid.Width - (mainGrid.Width * 40 / 100);
                        myStyle.NullText = "Not Found";
                    }
                    objDataGridTableStyle.GridColumnStyles.Add(myStyle);
                }

                // Collapses the grid's horizontal scroll bar to zero height so it takes no space
                // at the bottom.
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
                return true;
            }
            catch (Exception ex)
            {

                return false;
            }

        }

        #endregion

        #region Init Reader

        /// <summary>
        /// Creates, opens and arms the shared reader only when none exists yet; otherwise it is
        /// reused and only the tag and trigger callbacks are rebound, so scans reach this form's
        /// handlers.
        /// </summary>
        private void InitReader()
        {
            try
            {
                if (SharedResourcePool.Instance.mBarCodeReader == null)
                {
                    SharedResourcePool.Instance.mBarCodeReader = new TelbenoSymbolBarcodeReader();
                    SharedResourcePool.Instance.mBarCodeReader.Open();
                    SharedResourcePool.Instance.mBarCodeReader.DoScan = true;
                    SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
                }

                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(new Reader.CallbackFunc(OnBarcodeScanned));
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(new TelbenoSymbolBarcodeReader.TriggerStateCallbackFunc(OnTriggerPressed));
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Only a trigger state equal to 0xFF00 reopens the scanner, re-enables scanning and starts
        /// a scan; every other state is ignored.
        /// </summary>
        private void OnTriggerPressed(int intTriggerState)
        {
            try
            {
                if (intTriggerState == 0xFF00)
                {
                    SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
                    SharedResourcePool.Instance.mBarCodeReader.DoScan = true;
                    SharedResourcePool.Instance.mBarCodeReader.StartScan();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Uses just the first tag and stores it in the shared RawTag; an empty array throws and
        /// the read is dropped. Verification runs before the label is filled, so on the first scan
        /// mIsDamageItemScanned is still false.
        /// </summary>
        private void OnBarcodeScanned(string[] tags)
        {
            try
            {
                SharedResourcePool.Instance.RawTag = tags[0];

                if (IsTagInMap(SharedResourcePool.Instance.RawTag))
                    return;

                OnItemIDScanned(SharedResourcePool.Instance.RawTag);

                // Example: scan A fills the damaged label and enters m_TagTable, scanning A again
                // returns at IsTagInMap, scan B fills the new-item label, and a later C is
                // verified but changes no label.
                if (mIsDamageItemScanned == false)
                {
                    this.txtDamageBarCode.Text = SharedResourcePool.Instance.RawTag;
                    m_TagTable.Add(SharedResourcePool.Instance.RawTag, null);
                    mIsDamageItemScanned = true;
                    return;
                }

                if (mIsNewItemScanned == false)
                {
                    this.txtReplaceBarCode.Text = SharedResourcePool.Instance.RawTag;
                    mIsNewItemScanned = true;
                    return;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Checks under the table's SyncRoot lock; any exception, such as a null key, counts as not
        /// found so the scan proceeds.
        /// </summary>
        private bool IsTagInMap(string strTagID)
        {
            try
            {
                lock (m_TagTable.SyncRoot)
                {
                    if (!m_TagTable.ContainsKey(strTagID))
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Only when the handler accepts the barcode as a product case is the grid refreshed and
        /// shown; the caller fills the label whatever the result.
        /// </summary>
        private void OnItemIDScanned(string strParm)
        {
            try
            {
                if (objEventVerification.GetVerifyCase(strParm, "product"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows Replace only once a damaged item is recorded, so it first appears on the second
        /// accepted scan; then refills the table, putting each track entry's Location in the first
        /// column and its Operaton in the second.
        /// </summary>
        private void UpdateData()
        {
            try
            {
                if (mIsDamageItemScanned)
                {
                    RenderReplaceButton();
                }
                objDataTable.Rows.Clear();
                mainGrid.DataSource = objDataTable;
                for (int i = 0; i < SharedResourcePool.Instance.mTrackList.Count; i++)
                {
                    objDataTable.Rows.Add(new object[] { SharedResourcePool.Instance.mTrackList[i].Location, SharedResourcePool.Instance.mTrackList[i].Operaton });
                }
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region Button Events

        /// <summary>
        /// Splits the bottom row into halves: Back on the left, Replace starting where Back ends;
        /// on a 240-pixel screen each is 120 wide and Replace starts at x = 120.
        /// </summary>
        public void RenderReplaceButton()
        {
            try
            {
                this.btnBack.Size = new System.Drawing.Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                this.btnBack.Location = new Point(Screen.PrimaryScreen.Bounds.Location.X, Screen.PrimaryScreen.WorkingArea.Height - this.btnBack.Height);

                this.btnReplace.Visible = true;
                this.btnReplace.Size = new System.Drawing.Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                this.btnReplace.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + this.btnBack.Size.Width, Screen.PrimaryScreen.WorkingArea.Height - this.btnReplace.Height);

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Submits the trimmed barcode texts; on failure shows the shared error text if set, else a
        /// retry message, clears that text so a later screen won't repeat it, and navigates away in
        /// both cases.
        /// </summary>
        private void btnReplace_Click(object sender, EventArgs e)
        {
            try
            {
                if (objEventReplace.Complete(txtDamageBarCode.Text.Trim(), txtReplaceBarCode.Text.Trim()))
                    NavigateToNextFrm();
                else
                {
                    if (SharedResourcePool.Instance.Error != string.Empty)
                    {
                        MessageBox.Show(SharedResourcePool.Instance.Error, "Alert!", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        MessageBox.Show("Please try again.", "Operation Failed!", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    }
                    SharedResourcePool.Instance.Error = string.Empty;
                    NavigateToNextFrm();
                }
                
                
            }
            catch (Exception ex)
            {

            }

        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                NavigateToNextFrm();
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region Memory Methods

        /// <summary>
        /// Unbinds this form's callbacks and stops scanning but keeps the shared reader open for
        /// the next form that calls InitReader.
        /// </summary>
        public void FreeReaderEX()
        {
            try
            {
                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(null);
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(null);
                SharedResourcePool.Instance.mBarCodeReader.DoScan = false;
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Unbinds the reader first, so a scan arriving during teardown is not delivered to a
        /// disposed form, then disposes and closes this form.
        /// </summary>
        private void NavigateToNextFrm()
        {
            try
            {
                FreeReaderEX();
                this.Dispose();
                this.Close();
                Process.GetCurrentProcess().Dispose();
                Process.GetCurrentProcess().Close();
            }
            catch (Exception ex)
            {

            }
        }

        #endregion


    }
}
