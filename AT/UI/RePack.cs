/*
 * Drives a barcode re-pack screen: a case barcode must be scanned first, then item and ASN
 * barcodes, and the Re-Pack button submits the collected items. OnBarcodeScanned routes each scan
 * by its prefix to the case, ASN or item handler. Those handlers share the SharedResourcePool
 * singleton (RepackCaseID, mRePackItemList, Error and quantity counters), this form's ItemList,
 * mAsnId and the scanning flags, and each one redraws the grid from mRePackItemList. The
 * constructor must run Init before DrawGrid and InitReader, because the grid layout reads label
 * and button bounds and the reader callbacks touch those controls. Leaving the screen by either
 * button clears the shared state and detaches the reader callbacks before the form is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using DorroTix;
using Data;
using AT.Controls;
using ColumnStyle = AT.Controls.ColumnStyle;
using AT.SAL;

namespace AT.UI
{
    /// <summary>
    /// Form for one re-pack session; iResetSubscription is met by ResetSubscription near the end.
    /// </summary>
    public class RePack : Base, iResetSubscription
    {
        #region GlobalVariables

        private Button btnBack;
        private Button btnRePack;
        private Label lblScannedTag;
        private Label lblErrorMsg;
        private Label lblShipMsg, lblSQty, lblEQty, lblCaseId;
        private ColumnStyle myStyle;
        /// <summary>
        /// Raw barcodes already accepted in this session; only keys are used (values are stored as
        /// null), so a repeated scan of one of them is dropped before any handler runs.
        /// </summary>
        public Hashtable m_TagTable;
        private DataGrid mainGrid;

        /// <summary>
        /// Backing table for mainGrid; GetDamageCount replaces this instance with the table the
        /// handler returns, so code must not hold an older reference to it.
        /// </summary>
        private DataTable objDataTable = new DataTable();
        private DataGridTableStyle objDataGridTableStyle = new DataGridTableStyle();

        public Panel panelRePack;
        private List<SharedResourcePool.RePackItem> listRePackItemData;
        /// <summary>
        /// Item barcodes accepted by RepackCase, passed as a whole to Complete when Re-Pack is
        /// pressed.
        /// </summary>
        ArrayList ItemList;
        RePackHandler objEventRePack;
        /// <summary>
        /// Holds the last ASN id built in OnBarcodeScanned (prefix plus raw tag); stays empty if no
        /// ASN was scanned and is passed to Complete as is.
        /// </summary>
        string mAsnId = String.Empty;
        /// <summary>
        /// Set once a case loads; item and ASN scans before that only show the invalid panel.
        /// </summary>
        bool mIsCaseScanned = false;
        /// <summary>
        /// Set after the first accepted item; from then on a case scan shows the invalid panel
        /// instead of loading another case.
        /// </summary>
        Boolean mIsItemScanned = false;
        Boolean mIsASNScanned = false;
        Audio mAudio;
        /// <summary>
        /// Delays the error beep: OnError enables it and the tick plays the beep once.
        /// </summary>
        Timer mAudioTimer;

        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructor
        public RePack()
        {
            // Created before anything else because InitObjects, DrawGrid and the scan handlers all
            // reach the handler through this field.
            objEventRePack = new RePackHandler();

            InitializeComponent();

            // Init builds the labels and buttons that DrawGrid later measures, so it must run
            // first.
            Init();

            objHeaderPanel.HeaderText.Text = "Re-Pack";

            InitObjects();

            DrawGrid();

            // Last, so scan callbacks can only arrive once the grid and the shared lists exist.
            InitReader();
        }

        /// <summary>
        /// Gives the session fresh shared objects: new mRePackItem and mRePackItemInCase instances
        /// and an empty case data list and tag map. mRePackItemList is not touched here; CleanUp
        /// empties it when the screen is left.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                panelRePack = new Panel();
                SharedResourcePool.Instance.mRePackItem = new SharedResourcePool.RePackItem();
                SharedResourcePool.Instance.mRePackItemInCase = new SharedResourcePool.RePackItem();
                if (SharedResourcePool.Instance.mRePackCaseDataList != null)
                {
                    SharedResourcePool.Instance.mRePackCaseDataList.Clear();
                }
                else
                {
                    SharedResourcePool.Instance.mRePackCaseDataList = new List<SharedResourcePool.CaseData>();
                }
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
        /// Creates and lays out the controls from the screen size, stacking them under the header
        /// panel. lblCaseId, lblEQty and lblSQty share one row just below lblShipMsg, with EQty at
        /// the left and SQty right-aligned, each 20% of the screen width, and they stay hidden
        /// until a case is loaded.
        /// </summary>
        private void Init()
        {
            try
            {
                objHeaderPanel.Width = Screen.PrimaryScreen.WorkingArea.Width;
                this.SuspendLayout();

                mAudio = new DorroTix.Audio();
                mAudioTimer = new System.Windows.Forms.Timer();

                btnBack = new System.Windows.Forms.Button();
                btnRePack = new System.Windows.Forms.Button();
                lblScannedTag = new System.Windows.Forms.Label();
                lblErrorMsg = new Label();
                lblShipMsg = new Label();
                lblEQty = new Label();
                lblSQty = new Label();
                lblCaseId = new Label();

                lblShipMsg.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblShipMsg.Text = "Scan Case to Re-Pack";
                lblShipMsg.TextAlign = ContentAlignment.MiddleCenter;
                lblShipMsg.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightLbl);
                // Sits below the header with a gap of half this label's height.
                lblShipMsg.Location = new Point(Screen.PrimaryScreen.Bounds.Top, objHeaderPanel.Bounds.Bottom + lblShipMsg.Bounds.Height / 2);

                lblCaseId.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblCaseId.Text = "Case Id : ";
                lblCaseId.TextAlign = ContentAlignment.MiddleCenter;
                lblCaseId.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightLbl);
                lblCaseId.Location = new Point(Screen.PrimaryScreen.Bounds.Top, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 4);
                lblCaseId.Visible = false;

                lblEQty.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblEQty.Text = String.Empty;
                lblEQty.ForeColor = Color.Blue;
                lblEQty.TextAlign = ContentAlignment.MiddleCenter;
                lblEQty.Size = new Size(Screen.PrimaryScreen.Bounds.Width * 20 / 100, SharedResourcePool.HeightLbl);
                lblEQty.Location = new Point(Screen.PrimaryScreen.Bounds.Top, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 4);
                lblEQty.Visible = false;

                lblSQty.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblSQty.Text = String.Empty;
                lblSQty.ForeColor = Color.Red;
                lblSQty.TextAlign = ContentAlignment.MiddleCenter;
                lblSQty.Size = new Size(Screen.PrimaryScreen.Bounds.Width * 20 / 100, SharedResourcePool.HeightLbl);
                // Right-aligned: screen width minus the label's own width, e.g. 240 - 48 = 192 on
                // a 240-pixel screen.
                lblSQty.Location = new Point(Screen.PrimaryScreen.Bounds.Width - lblSQty.Width, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 4);
                lblSQty.Visible = false;


                btnBack.BackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                btnBack.ForeColor = Data.SharedResourcePool.Instance.ThemeTextColor;
                btnBack.Name = "btnBack";
                btnBack.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);

                btnBack.TabIndex = 5;
                // Full width at the bottom of the working area; DrawRePackItem halves it so the
                // Re-Pack button fits beside it.
                btnBack.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Location.X, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height);
                btnBack.Font = new Font("Tahoma", 11, FontStyle.Bold);
                btnBack.Text = "Back";
                btnBack.Click += new System.EventHandler(this.btnBack_Click);

                // Stays hidden until a case is loaded, so nothing can be submitted before a case
                // scan.
                btnRePack.Visible = false;
                btnRePack.BackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                btnRePack.ForeColor = Data.SharedResourcePool.Instance.ThemeTextColor;
                btnRePack.Name = "btnRePack";
                btnRePack.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                btnRePack.TabIndex = 4;
                btnRePack.Text = "Re-Pack";
                btnRePack.Font = new Font("Tahoma", 11, FontStyle.Bold);
                btnRePack.Click += new System.EventHandler(this.btnRePack_Click);

                lblScannedTag.Font = new Font("Tahoma", 13, FontStyle.Bold);
                lblScannedTag.ForeColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                lblScannedTag.Location = new System.Drawing.Point(3, 55);
                lblScannedTag.Name = "lblScannedTag";
                lblScannedTag.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightLbl);
                lblScannedTag.Text = String.Empty;
                lblScannedTag.TextAlign = ContentAlignment.MiddleCenter;

                this.Controls.Add(lblShipMsg);
                this.Controls.Add(btnBack);
                this.Controls.Add(btnRePack);
                this.Controls.Add(lblEQty);
                this.Controls.Add(lblSQty);
                this.Controls.Add(lblCaseId);

                this.ResumeLayout();

                ItemList = new ArrayList();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Creates and opens the shared reader only the first time; later calls only reapply
        /// attenuation and rebind both callbacks. The error paths call it after FreeReaderEX to
        /// restore scanning.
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
                // If the configured value is not numeric, Convert.ToInt32 throws and the catch
                // skips the two handler bindings below, so no scans reach this form.
                SharedResourcePool.Instance.mBarCodeReader.Attenuation =
                                Convert.ToInt32(SharedResourcePool.Instance.ConfigManager.ReadAttenuation);
                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(new Reader.
                CallbackFunc(OnBarcodeScanned));
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(new
                TelbenoSymbolBarcodeReader.TriggerStateCallbackFunc(OnTriggerPressed));
            }
            catch (Exception ex)
            {

            }
        }

        #endregion

        #region Events

        #region Subscription
        public void SubscribeRePackItem()
        {
        }

        public void UnSubscribeRePackItem()
        {
            
        }
        #endregion

        #region TagMap
        /// <summary>
        /// Returns true when the tag is already recorded. If the lookup throws it returns false, so
        /// the scan is handled as a new one.
        /// </summary>
        private bool IsTagInMap(String strTagID)
        {
            try
            {
                lock (m_TagTable.SyncRoot)
                {
                    if (!m_TagTable.ContainsKey(strTagID))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Records the tag and returns false if it was new, or returns true if it was already
        /// present. The result is the opposite of "added".
        /// </summary>
        private bool AddTagInMap(String strTagID)
        {
            try
            {
                lock (m_TagTable.SyncRoot)
                {
                    if (!m_TagTable.ContainsKey(strTagID))
                    {
                        m_TagTable.Add(strTagID, null);
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion

        #region Barcode
        /// <summary>
        /// Reader callback. Only the first entry of tags is used, and it is stored in RawTag first
        /// because the handlers below read RawTag when they record the tag in the map.
        /// </summary>
        private void OnBarcodeScanned(string[] tags)
        {
            try
            {
                SharedResourcePool.Instance.RawTag = tags[0];
                if (IsTagInMap(SharedResourcePool.Instance.RawTag))
                {
                    return;
                }

                // The case prefix is tested first, so a tag that also starts with the TP or
                // inter-depot prefix is handled as a case.
                if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARCASE))
                {
                    OnCaseIDScanned(SharedResourcePool.Instance.RawTag);
                }
                else if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARTP) || SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARINTERDEPOT))
                {
                    // The ASN id is the ASN prefix followed by the raw tag; e.g. raw tag "T55"
                    // becomes MATCHCHARASN + "T55". The map still records the raw tag, not this
                    // id.
                    mAsnId = SharedResourcePool.MATCHCHARASN + SharedResourcePool.Instance.RawTag;
                    OnASNIDScanned(mAsnId);
                }
                else
                {
                    OnItemIDScanned(SharedResourcePool.Instance.RawTag);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// A case loads only while no item has been accepted. The tag goes into the map whether or
        /// not loading succeeded, so a second scan of the same case barcode is then dropped.
        /// </summary>
        private void OnCaseIDScanned(String strParm)
        {
            try
            {
                if (!mIsItemScanned)
                {
                    // Loads the case's detail table; on success the case id is stored, the grid
                    // and labels switch to item mode and item/ASN scans are unlocked.
                    if (GetDamageCount(strParm))
                    {
                        SharedResourcePool.Instance.RepackCaseID = strParm;
                        UpdateDataGrid();
                        DrawRePackItem();
                        mIsCaseScanned = true;
                    }
                    AddTagInMap(SharedResourcePool.Instance.RawTag);
                }
                else
                {
                    DrawInvalidPanel();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Appends a row flagged IsASN with blank quantities to the shared item list and redraws
        /// the grid; the IsASN flag is what myStyle_CheckCellEven tests for that row.
        /// </summary>
        private void OnASNIDScanned(String strParm)
        {
            try
            {
                if (mIsCaseScanned)
                {
                    SharedResourcePool.RePackItem objItem;
                    objItem = new SharedResourcePool.RePackItem();
                    objItem.ItemCode = strParm;
                    objItem.SQty = "";
                    objItem.Name = "";
                    objItem.EQty = "";
                    objItem.IsASN = true;
                    SharedResourcePool.Instance.mRePackItemList.Add(objItem);
                    UpdateData();
                    mIsASNScanned = true;
                    AddTagInMap(SharedResourcePool.Instance.RawTag);
                }
                else
                {
                    DrawInvalidPanel();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Validates an item against the loaded case. Rejected items are not added to the map, so
        /// the same barcode can be scanned again after the error is dismissed.
        /// </summary>
        private void OnItemIDScanned(String strParm)
        {
            try
            {
                if (mIsCaseScanned)
                {
                    // Compares the first list entry's expected and scanned quantity strings. For
                    // example, EQty "6" and SQty "6" stop further scanning. If the list is empty,
                    // the index throws and the catch ends the scan silently.
                    if (SharedResourcePool.Instance.mRePackItemList[0].EQty == SharedResourcePool.Instance.mRePackItemList[0].SQty)
                    {
                        OnError();
                        MessageBox.Show("Reached expected quantity for the scanned case", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button1);
                        // OnError detached the reader callbacks, so they are rebound once the
                        // message box is closed.
                        InitReader();
                        return;
                    }
                    // The handler decides if the item belongs to the case; on failure
                    // SharedResourcePool.Error, when set, supplies the message shown.
                    if (!objEventRePack.RepackCase(SharedResourcePool.Instance.RepackCaseID, strParm))
                    {
                        OnError();
                        if (SharedResourcePool.Instance.Error != string.Empty)
                        {
                            MessageBox.Show(SharedResourcePool.Instance.Error, "Alert!",
                                             MessageBoxButtons.OK, MessageBoxIcon.Information,
                                             MessageBoxDefaultButton.Button1);
                        }
                        else
                        {
                            MessageBox.Show("Please try again", "Invalid item scanned",
                            MessageBoxButtons.OK, MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1);
                        }

                        InitReader();
                        return;
                    }
                    SendRepackItemScanned(strParm);
                    mIsItemScanned = true;
                    AddTagInMap(SharedResourcePool.Instance.RawTag);
                }
                else
                {
                    DrawInvalidPanel();
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Starts the delayed beep and stops scanning. Removing the Tick handler before adding it
        /// keeps exactly one subscription however often this runs. Callers must call InitReader
        /// afterwards to scan again.
        /// </summary>
        private void OnError()
        {
            try
            {
                mAudioTimer.Enabled = true;
                mAudioTimer.Tick -= new EventHandler(mAudioTimer_Tick);
                mAudioTimer.Tick += new EventHandler(mAudioTimer_Tick);
                FreeReaderEX();
            }
            catch (Exception ex)
            {
                
            }
        }

        void mAudioTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Disabled first so the beep plays once per OnError, not on every interval.
                mAudioTimer.Enabled = false;
                mAudio.PlayBeepEx(3, 2000, 4000);
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Records the accepted item for Complete and rebuilds the grid rows from the shared list.
        /// </summary>
        private void SendRepackItemScanned(String strParm)
        {
            try
            {
                ItemList.Add(strParm);
                UpdateData();
            }
            catch (Exception ex)
            {
                
            }
        }
        #endregion

        #region DrawRePackItem
        /// <summary>
        /// Switches the screen to item mode: it shows the case id and quantities, halves the Back
        /// button and places Re-Pack in the right half of the bottom row.
        /// </summary>
        private void DrawRePackItem()
        {
            try
            {
                this.SuspendLayout();
                lblShipMsg.Text = "Scan item to Re-Pack";
                lblCaseId.Text = SharedResourcePool.Instance.RepackCaseID;
                lblEQty.Text = SharedResourcePool.Instance.mRePackItem.EQty;
                lblSQty.Text = SharedResourcePool.Instance.mRePackItem.SQty;
                btnBack.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                // X equals Back's new width, so the two half-width buttons sit side by side at the
                // bottom of the working area.
                btnRePack.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + btnBack.Size.Width, Screen.PrimaryScreen.WorkingArea.Height - btnRePack.Height);
                btnRePack.Visible = true;
                lblCaseId.Visible = true;                
                
                this.ResumeLayout();
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

       
        #region TriggerCallBack
        /// <summary>
        /// Acts only when the reader reports state 0xFF00: it clears any invalid-item panel and
        /// restarts scanning. Other states are ignored.
        /// </summary>
        private void OnTriggerPressed(int intTriggerState)
        {
            try
            {
                if (intTriggerState == 0xFF00)
                {
                    ResetErrorPanel();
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
        /// Hides and detaches the invalid-item panel; DrawInvalidPanel adds it again the next time
        /// it is needed.
        /// </summary>
        private void ResetErrorPanel()
        {
            try
            {
                panelRePack.Visible = false;
                this.Controls.Remove(panelRePack);
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region DrawPanelError
        public delegate void UpdatedUI();
        /// <summary>
        /// Marshals DrawInvalidPanel onto the panel's UI thread when called from another thread.
        /// </summary>
        public void UpdateInvalidPanel()
        {
            try
            {
                if (panelRePack.InvokeRequired)
                {
                    panelRePack.Invoke(new UpdatedUI(DrawInvalidPanel));
                }
                else
                {
                    DrawInvalidPanel();
                }
            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Shows a beige full-width panel with a red centred message, covering the area between the
        /// case id row and the Back button. Back goes back to full width.
        /// </summary>
        private void DrawInvalidPanel()
        {
            try
            {
                this.SuspendLayout();

                // Height is the working area minus the Back button and the top offset used for
                // Location, so the panel ends exactly at Back's top edge.
                panelRePack.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height - (lblCaseId.Bounds.Bottom + lblCaseId.Bounds.Height / 2));
                panelRePack.Location = new Point(Screen.PrimaryScreen.Bounds.X, lblCaseId.Bounds.Bottom + lblCaseId.Bounds.Height / 2);
                panelRePack.BackColor = Color.Beige;
                panelRePack.Name = "panelRePack";

                btnBack.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                lblErrorMsg.Font = new Font("Tahoma", 15, FontStyle.Bold);
                lblErrorMsg.Text = "Invalid Item Scanned !";
                lblErrorMsg.ForeColor = Color.Red;

                // Same size as the panel, so the centred text sits in the middle of the panel.
                lblErrorMsg.Size = panelRePack.Size;
                lblErrorMsg.TextAlign = ContentAlignment.MiddleCenter;
                lblErrorMsg.BackColor = panelRePack.BackColor;
                lblErrorMsg.Location = new Point(0, 0);

                panelRePack.Controls.Add(lblErrorMsg);
                this.Controls.Add(panelRePack);
                panelRePack.BringToFront();
                panelRePack.Show();

                this.ResumeLayout();
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region DataGrid
        /// <summary>
        /// Single-column version of the grid with a 10-pixel vertical scrollbar, placed below the
        /// quantity labels.
        /// </summary>
        private bool DrawGridOld()
        {
            try
            {
                this.SuspendLayout();

                mainGrid = new DataGrid();
                mainGrid.RowHeadersVisible = false;
                mainGrid.ColumnHeadersVisible = true;
                mainGrid.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - btnBack.Height - (lblEQty.Bounds.Bottom + lblEQty.Bounds.Height / 4));
                mainGrid.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X, lblEQty.Bounds.Bottom + lblEQty.Bounds.Height / 4);

                this.Controls.Add(mainGrid);

                objDataTable.Columns.Add("item_code");

                for (int i = 0; i < objDataTable.Columns.Count; i++)
                {
                    myStyle = new ColumnStyle(i);
                    myStyle.MappingName = objDataTable.Columns[i].ColumnName;
                    if (myStyle.MappingName == "item_code")
                    {
                        myStyle.HeaderText = "Item Code";
                        myStyle.Width = mainGrid.Width;
                        myStyle.NullText = "Not Found";
                    }
                    objDataGridTableStyle.GridColumnStyles.Add(myStyle);
                }

                foreach (Control c in mainGrid.Controls)
                {
                    if (c.GetType() == typeof(VScrollBar))
                    {
                        c.Width = 10;
                    }
                    if (c.GetType() == typeof(HScrollBar))
                    {
                        c.Height = 0;
                    }
                }

                mainGrid.HeaderBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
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
        /// <summary>
        /// Builds the four-column grid bound to objDataTable and installs the column styles. It
        /// needs btnBack and lblShipMsg to have their final sizes, so it runs after Init.
        /// </summary>
        private bool DrawGrid()
        {
            try
            {
                this.SuspendLayout();

                mainGrid = new DataGrid();
                mainGrid.RowHeadersVisible = false;
                mainGrid.ColumnHeadersVisible = true;
                // Fills the space from the bottom of lblShipMsg to the top of the Back button.
                mainGrid.Height = Screen.PrimaryScreen.WorkingArea.Height - (btnBack.Height + lblShipMsg.Bounds.Bottom);
                mainGrid.Width = Screen.PrimaryScreen.Bounds.Width;
                mainGrid.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 2);

                this.Controls.Add(mainGrid);

                objDataTable.Columns.Add("item_code");
                objDataTable.Columns.Add("name");
                objDataTable.Columns.Add("exp_qty");
                objDataTable.Columns.Add("scanned_qty");

                for (int i = 0; i < objDataTable.Columns.Count; i++)
                {
                    myStyle = new ColumnStyle(i);
                    myStyle.MappingName = objDataTable.Columns[i].ColumnName;
                    if (myStyle.MappingName == "item_code")
                    {
                        myStyle.HeaderText = "Item Code";
                        // Item Code takes 40% of the width and the other three columns take 20%
                        // each. On a 240-pixel grid that gives 96 + 48 + 48 + 48 = 240.
                        myStyle.Width = mainGrid.Width - mainGrid.Width * 60 / 100;
                        myStyle.NullText = "N/A";
                        // Every column registers the same handler, so a row's IsASN flag applies
                        // to all four of its cells.
                        myStyle.CheckCellEven += myStyle_CheckCellEven;
                    }
                    if (myStyle.MappingName == "name")
                    {
                        myStyle.HeaderText = "Name";
                        myStyle.Width = mainGrid.Width - mainGrid.Width * 80 / 100;
                        myStyle.NullText = "N/A";
                        myStyle.CheckCellEven += myStyle_CheckCellEven;
                    }
                    if (myStyle.MappingName == "exp_qty")
                    {
                        myStyle.HeaderText = "EQty";
                        myStyle.Width = mainGrid.Width - mainGrid.Width * 80 / 100;
                        myStyle.NullText = "0";
                        myStyle.CheckCellEven += myStyle_CheckCellEven;
                    }
                    if (myStyle.MappingName == "scanned_qty")
                    {
                        myStyle.HeaderText = "SQty";
                        myStyle.Width = mainGrid.Width - mainGrid.Width * 80 / 100;
                        myStyle.NullText = "0";
                        myStyle.CheckCellEven += myStyle_CheckCellEven;
                    }

                    objDataGridTableStyle.GridColumnStyles.Add(myStyle);
                }

                // Sets the grid's own scrollbars to zero width or height.
                foreach (Control c in mainGrid.Controls)
                {
                    if (c.GetType() == typeof(VScrollBar))
                    {
                        c.Width = 0;
                    }
                    if (c.GetType() == typeof(HScrollBar))
                    {
                        c.Height = 0;
                    }
                }

                mainGrid.HeaderBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                mainGrid.HeaderForeColor = Color.White;
                mainGrid.DataSource = objDataTable;
                mainGrid.TableStyles.Add(objDataGridTableStyle);
                mainGrid.Refresh();
                mainGrid.Visible = true;

                this.ResumeLayout();

                if (listRePackItemData != null)
                {
                    listRePackItemData.Clear();
                }
                else
                {
                    listRePackItemData = new List<SharedResourcePool.RePackItem>();
                }

                return true;
            }
            catch (Exception ex)
            {

                return false;
            }
        }

        /// <summary>
        /// Row e.Row is looked up in mRePackItemList, which matches the grid because UpdateData
        /// adds rows in list order. An index past the list throws, and the catch leaves
        /// MeetsCriteria unchanged.
        /// </summary>
        void myStyle_CheckCellEven(Object sender, DataGridEnableEventArgs e)
        {
            try
            {
                if (SharedResourcePool.Instance.mRePackItemList[e.Row].IsASN)
                {
                    e.MeetsCriteria = true;
                }
                else
                {
                    e.MeetsCriteria = false;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Rebuilds the rows on the grid's thread, then refreshes the quantity labels through
        /// this.Invoke, which also runs when already on the UI thread.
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
                    UpdateData();
                }

                this.Invoke(new UpdatedUI(UpdateQuantity));
            }
            catch (Exception ex)
            {

            }
        }

        private void UpdateQuantity()
        {
            try
            {
                lblEQty.Text = SharedResourcePool.Instance.mRePackItem.EQty;
                // Expected quantity comes from mRePackItem, but scanned quantity comes from
                // mRePackItemInCase.
                lblSQty.Text = SharedResourcePool.Instance.mRePackItemInCase.SQty;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Replaces objDataTable with the table returned for the case, and returns false only if
        /// that call throws. UpdateData then rebinds the grid to this table and rebuilds its rows
        /// from mRePackItemList.
        /// </summary>
        private bool GetDamageCount(String strParm)
        {
            try
            {
                objDataTable = objEventRePack.GetDamageDetail(strParm);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private void UpdateData()
        {
            try
            {
                // Clears rows, not columns, so the table keeps its schema. Each row added below
                // supplies four values in the order code, name, expected, scanned.
                objDataTable.Rows.Clear();
                // Rebinding here is what makes the grid show a table swapped in by GetDamageCount.
                mainGrid.DataSource = objDataTable;
                for (int i = 0; i < SharedResourcePool.Instance.mRePackItemList.Count; i++)
                {
                    objDataTable.Rows.Add(new object[] { SharedResourcePool.Instance.mRePackItemList[i].ItemCode, SharedResourcePool.Instance.mRePackItemList[i].Name,
                    SharedResourcePool.Instance.mRePackItemList[i].EQty, SharedResourcePool.Instance.mRePackItemList[i].SQty});
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Thread-marshalling wrapper that shows only mRePackItem as a single row.
        /// </summary>
        public void UpdateDataRePackGrid()
        {
            try
            {
                if (mainGrid.InvokeRequired)
                {
                    mainGrid.Invoke(new UpdatedUI(UpdateDataRePack));
                }
                else
                {
                    UpdateDataRePack();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void UpdateDataRePack()
        {
            try
            {
                objDataTable.Rows.Clear();
                mainGrid.DataSource = objDataTable;
                objDataTable.Rows.Add(new object[] { SharedResourcePool.Instance.mRePackItem.ItemCode, SharedResourcePool.Instance.mRePackItem.Name, SharedResourcePool.Instance.mRePackItem.EQty,
                    SharedResourcePool.Instance.mRePackItem.SQty});
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Button_Events
        /// <summary>
        /// Submits only when the integer scanned and expected counts match. For example, intEQty 4
        /// and intSQty 3 show "Quantity mismatch." and keep the screen open. Once Complete has run,
        /// the screen closes whether it succeeded or not; on failure the shared Error text is shown
        /// first.
        /// </summary>
        private void btnRePack_Click(object sender, EventArgs e)
        {
            try
            {
                if (SharedResourcePool.Instance.intSQty != SharedResourcePool.Instance.intEQty)
                {
                    MessageBox.Show("Quantity mismatch.", "Alert!",
                    MessageBoxButtons.OK, MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1);
                    return;
                }

                if (objEventRePack.Complete(ItemList, mAsnId))
                {
                    NavigateToNextFrm();
                }
                else
                {
                    MessageBox.Show(SharedResourcePool.Instance.Error, "Alert!",
                        MessageBoxButtons.OK, MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button1);

                    NavigateToNextFrm();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Resets the shared counters to 0, clears the case id and empties both shared lists, so
        /// the next screen starts without this session's data.
        /// </summary>
        private void CleanUp()
        {
            try
            {
                SharedResourcePool.Instance.intEQty = SharedResourcePool.Instance.intSQty = 0;
                SharedResourcePool.Instance.RepackCaseID = string.Empty;
                if (SharedResourcePool.Instance.mRePackCaseDataList != null)
                {
                    SharedResourcePool.Instance.mRePackCaseDataList.Clear();
                }
                if (SharedResourcePool.Instance.mRePackItemList != null)
                {
                    SharedResourcePool.Instance.mRePackItemList.Clear();
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Tear-down order matters: shared state is cleared and the reader callbacks are detached
        /// before Dispose and Close, so a late scan cannot call into a disposed form.
        /// </summary>
        private void NavigateToNextFrm()
        {
            try
            {
                CleanUp();
                UnSubscribeRePackItem();
                mAudio.Dispose();
                mAudioTimer.Dispose();                
                FreeReaderEX();
                Dispose();
                this.Close();
                Process.GetCurrentProcess().Dispose();
                Process.GetCurrentProcess().Close();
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

        #region Common
        /// <summary>
        /// Unbinds both reader callbacks and stops scanning. The shared reader stays open, so
        /// InitReader can rebind it without reopening.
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

        /// <summary>
        /// Runs UnSubscribeRePackItem and then SubscribeRePackItem, in that order.
        /// </summary>
        public void ResetSubscription()
        {
            try
            {
                UnSubscribeRePackItem();
                SubscribeRePackItem();
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
      
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Disposes the designer container, if any, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Borderless form without a control box, 320 by 320 client area and DPI scaling; its
        /// controls are added later by Init and DrawGrid.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 320);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RePack";
            this.Text = "ELDADEX";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
