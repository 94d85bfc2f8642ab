/*
 * Runs a shortage-report screen driven by barcode scans: the user scans a case, then codes with
 * the TP or inter-depot prefixes and items, and a one-column grid shows the SH codes held in the
 * SortageHandler's mShortageSHlist. The constructor builds the labels and buttons, resets shared
 * pool state and the duplicate-tag table, draws the grid and then binds the shared barcode
 * reader's callbacks to this form. Each scan enters OnBarcodeScanned, which drops tags already
 * accepted and routes the rest by prefix to the case, ASN or item handler. Those handlers check
 * the mIsCaseScanned and mIsItemScanned flags and show an error panel when a scan arrives out of
 * order. Submit passes the case and ASN to SortageHandler.Complete, and both Submit and Back
 * unbind the reader and close the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using AT.Controls;
using ColumnStyle = AT.Controls.ColumnStyle;
using Data;
using static Data.SharedResourcePool;
using DorroTix;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using AT.SAL;

namespace AT.UI
{
    public class Sortage : Base, iResetSubscription
    {
        private Button btnBack;
        private Button btnSubmit;        
        private Label lblScannedTag;
        
        #region Private Members        

        private Label lblErrorMsg;
        private Label lblShipMsg;
        private Label lblSQty;
        private Label lblEQty;
        private Label lblCaseId;
        private ColumnStyle myStyle;
        /// <summary>
        /// Set of raw tags already accepted on this screen; only keys matter and every value is
        /// null. OnBarcodeScanned ignores any tag found here, so a case, ASN or item scanned a
        /// second time has no effect.
        /// </summary>
        public Hashtable m_TagTable;
        private DataGrid mainGrid;
        public Panel panelSortage;
        /// <summary>
        /// Not read or written by any code in this class.
        /// </summary>
        private List<ShipData> listShipData;        

        #region UI variable

        /// <summary>
        /// Backing table for mainGrid with the single column "shcode"; its rows are rebuilt from
        /// scratch by UpdateDataShortage or UpdateData.
        /// </summary>
        private DataTable objDataTable = new DataTable();

        private DataGridTableStyle objDataGridTableStyle = new DataGridTableStyle();

        #endregion

        #endregion

        #region Public Member
        private string mCaseId = string.Empty;
        private string mASNID = string.Empty;

        private string ProductCode=string.Empty;
        /// <summary>
        /// Holds values appended by SendRepackItemScanned; UpdateData fills the grid from this list
        /// instead of the shortage list.
        /// </summary>
        private ArrayList ItemList;
       
        /// <summary>
        /// Holds mShortageSHlist, the list the grid shows, and performs the case lookup and final
        /// Complete call.
        /// </summary>
        private AT.SAL.SortageHandler objSortageHandle;
        
        #endregion

        private IContainer components;
        /// <summary>
        /// Set once a case lookup succeeds. The ASN and item handlers reject every scan until it is
        /// true.
        /// </summary>
        private bool mIsCaseScanned = false;
        /// <summary>
        /// Set after the first item is removed from the shortage list. From then on, further case
        /// scans are rejected, so the case cannot change mid-report.
        /// </summary>
        private bool mIsItemScanned = false;
        /// <summary>
        /// Tells btnSubmit_Click that mASNID holds a scanned value that may still be in the
        /// shortage list.
        /// </summary>
        private bool mIsASNScanned = false;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }
      

        /// <summary>
        /// Sets the form to a borderless 320 by 320 client area with DPI scaling. All other
        /// controls are created in code by Init and DrawGrid.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // RePack
            //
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

        #region Constructor

        /// <summary>
        /// The call order matters. Init must size btnBack and lblEQty before DrawGrid uses their
        /// bounds. InitObjects creates panelSortage and m_TagTable, which the scan handlers use.
        /// InitReader comes last, so no scan callback can arrive before the grid and tag table
        /// exist.
        /// </summary>
        public Sortage()
        {
            objSortageHandle = new AT.SAL.SortageHandler();
            InitializeComponent();
            Init();
            objHeaderPanel.HeaderText.Text = "Report Sortage";
            InitObjects();
            DrawGrid();
            InitReader();
           
        }

        #endregion
        #region Private Methods       

        /// <summary>
        /// Gives the shared pool fresh RePackItem objects and an empty case list, and empties or
        /// creates the tag table. Any exception is swallowed, so a failure here leaves later calls
        /// facing null members.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                panelSortage = new Panel();
                Data.SharedResourcePool.Instance.mRePackItem = new RePackItem();
                Data.SharedResourcePool.Instance.mRePackItemInCase = new RePackItem();

                if (Data.SharedResourcePool.Instance.mRePackCaseDataList != null)
                    Data.SharedResourcePool.Instance.mRePackCaseDataList.Clear();
                else
                    Data.SharedResourcePool.Instance.mRePackCaseDataList = new List<CaseData>();
                if (m_TagTable != null)
                {
                    m_TagTable.Clear();
                }
                else
                {
                    m_TagTable = new Hashtable();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates and places the header-area labels and the buttons, all relative to the primary
        /// screen size. Exceptions are swallowed, so a failure part way leaves controls unplaced.
        /// </summary>
        private void Init()
        {            
            try
            {
                objHeaderPanel.Width = Screen.PrimaryScreen.WorkingArea.Width;
                base.SuspendLayout();
                btnBack = new Button();
                btnSubmit = new Button();
                lblScannedTag = new Label();
                lblErrorMsg = new Label();
                lblShipMsg = new Label();
                lblEQty = new Label();
                lblSQty = new Label();
                lblCaseId = new Label();
              
                #region lblShipMsg

                lblShipMsg.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblShipMsg.Text = "Scan Case for Shortage";
                lblShipMsg.TextAlign = ContentAlignment.MiddleCenter;
                lblShipMsg.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightLbl);
                // Sits below the header panel with a gap of half its own label height.
                lblShipMsg.Location = new Point(Screen.PrimaryScreen.Bounds.Top, objHeaderPanel.Bounds.Bottom + lblShipMsg.Bounds.Height/2);

                #endregion
                #region lblCaseId

                lblCaseId.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblCaseId.Text = "Case Id : ";
                lblCaseId.TextAlign = ContentAlignment.MiddleCenter;
                lblCaseId.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightLbl);
                // lblCaseId, lblEQty and lblSQty share this Y position, a quarter label height
                // below lblShipMsg. lblCaseId spans the full width, and the two quantity labels
                // sit at its left and right edges.
                lblCaseId.Location = new Point(Screen.PrimaryScreen.Bounds.Top, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 4);

                #endregion
                #region lblEQty

                lblEQty.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblEQty.Text = string.Empty;
                lblEQty.ForeColor = Color.Blue;
                lblEQty.TextAlign = ContentAlignment.MiddleCenter;
                // Takes 20 percent of screen width using integer math. For a 240-pixel screen this
                // is 240 * 20 / 100 = 48.
                lblEQty.Size = new Size((Screen.PrimaryScreen.Bounds.Width * 20 / 100), SharedResourcePool.HeightLbl);
                lblEQty.Location = new Point(Screen.PrimaryScreen.Bounds.Top, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 4);
                lblEQty.Visible = false;

                #endregion
                #region lblSQty

                lblSQty.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblSQty.Text = string.Empty;
                lblSQty.ForeColor = Color.Red;
                lblSQty.TextAlign = ContentAlignment.MiddleCenter;
                lblSQty.Size = new Size((Screen.PrimaryScreen.Bounds.Width * 20 / 100), SharedResourcePool.HeightLbl);
                // Right-aligns the label: with a 240-pixel screen and a 48-pixel width, X = 240 -
                // 48 = 192.
                lblSQty.Location = new Point((Screen.PrimaryScreen.Bounds.Width - lblSQty.Width), lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 4);
                lblSQty.Visible = false;

                #endregion

                #region btnBack

                btnBack.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnBack.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnBack.Name = "btnBack";
                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                btnBack.TabIndex = 5;
                // Pins Back to the bottom of the working area at full width. DrawShortageItem
                // later halves it to make room for Submit.
                btnBack.Location = new Point(Screen.PrimaryScreen.Bounds.Location.X, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height);
                btnBack.Font = new Font("Tahoma", 11, FontStyle.Bold);
                btnBack.Text = "Back";
                btnBack.Click += new EventHandler(btnBack_Click);

                #endregion

                #region btnSubmit

                // Stays hidden until a case is accepted, because DrawShortageItem is what
                // positions it and makes it visible.
                btnSubmit.Visible = false;
                btnSubmit.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnSubmit.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnSubmit.Name = "btnSubmit";
                btnSubmit.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                btnSubmit.TabIndex = 4;
                btnSubmit.Text = "Submit";
                btnSubmit.Font = new Font("Tahoma", 11, FontStyle.Bold);
                btnSubmit.Click += new EventHandler(btnSubmit_Click);

                #endregion            
                #region lblScannedTag                

                lblScannedTag.Font = new Font("Tahoma", 13, FontStyle.Bold);
                lblScannedTag.ForeColor = SharedResourcePool.Instance.ThemeBackColor;
                lblScannedTag.Location = new Point(3, 55);
                lblScannedTag.Name = "lblScannedTag";
                lblScannedTag.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightLbl);
                lblScannedTag.Text = string.Empty;
                lblScannedTag.TextAlign = ContentAlignment.MiddleCenter;

                #endregion
                

                base.Controls.Add(lblShipMsg);              
                base.Controls.Add(btnBack);
                base.Controls.Add(btnSubmit);
            
                base.Controls.Add(lblEQty);
                base.Controls.Add(lblSQty);
                base.Controls.Add(lblCaseId);
                base.ResumeLayout();
                // Created here, not at declaration, so it exists only after Init has run.
                ItemList = new ArrayList();
              
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates and opens the barcode reader only when the shared pool has none; otherwise the
        /// existing reader is reused. Either way it replaces the tag and trigger callbacks with
        /// this form's handlers. FreeReaderEX clears those callbacks but leaves the reader in the
        /// pool.
        /// </summary>
        private void InitReader()
        {
            try
            {
                if (SharedResourcePool.Instance.mBarCodeReader == null)
                {
                    SharedResourcePool.Instance.mBarCodeReader = new DorroTix.TelbenoSymbolBarcodeReader();
                    SharedResourcePool.Instance.mBarCodeReader.Open();
                    SharedResourcePool.Instance.mBarCodeReader.DoScan = true;
                    SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
                }
                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(new Reader.CallbackFunc(OnBarcodeScanned));
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(new TelbenoSymbolBarcodeReader.TriggerStateCallbackFunc(OnTriggerPressed));
               
            }
            catch(Exception)
            {
            }
        }
        
        public void SubscribeRePackItem()
        {
          
        }

        public void UnSubscribeRePackItem()
        {
        }        
        

        /// <summary>
        /// Checks membership under the table's SyncRoot lock. An exception, such as a null key, is
        /// reported as not present.
        /// </summary>
        private bool IsTagInMap(string strTagID)
        {
            try
            {

                lock (m_TagTable.SyncRoot)
                {

                    if (m_TagTable.ContainsKey(strTagID))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (System.Exception)
            {

                return false;
            }

        }
        /// <summary>
        /// The return value is inverted relative to a typical Add. It returns false when the tag
        /// was newly added and true when it was already present. Callers here ignore the result.
        /// </summary>
        private bool AddTagInMap(string strTagID)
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
                }

                return true;
            }
            catch (System.Exception)
            {

                return false;
            }

        }

        /// <summary>
        /// Only the first tag of the array is used, and it is stored in the shared pool's RawTag
        /// before routing. The handlers read RawTag back when recording the tag, so this assignment
        /// must come first.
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
                // The case prefix is tested first. A tag matching none of the case, TP or
                // inter-depot prefixes is treated as an item.
                if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARCASE))
                    OnCaseIDScanned(SharedResourcePool.Instance.RawTag);
                else if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARTP) || SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARINTERDEPOT))
                {
                    // The raw tag gets the MATCHCHARASN prefix before it is passed on. The list
                    // entry, the tag-table entry and the grid row therefore all carry that prefix.
                    OnASNIDScanned(SharedResourcePool.MATCHCHARASN + SharedResourcePool.Instance.RawTag);
                }
                else
                    OnItemIDScanned(SharedResourcePool.Instance.RawTag);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Accepts a case only before any item has been scanned, and only if GetCaseItemDetail
        /// succeeds. A different case scanned before the first item replaces mCaseId. The accepted
        /// raw tag goes into the tag table, so rescanning the same case is silently ignored.
        /// </summary>
        private void OnCaseIDScanned(string strParm)
        {
            try
            {
                ProductCode = string.Empty;
                if (!mIsItemScanned)
                {
                    if (objSortageHandle.GetCaseItemDetail(strParm,out ProductCode))
                    {
                        mCaseId = strParm;
                        // Runs before mIsCaseScanned is set, so the screen switches to shortage
                        // mode with the labels, Submit button and grid built from the handler's
                        // list.
                        DrawShortageItem();               
                        mIsCaseScanned = true;
                        AddTagInMap(SharedResourcePool.Instance.RawTag); 
                    }
                    else
                        DrawInvalidPanel();
                }
                else
                {
                    DrawInvalidPanel();
                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Appends the prefixed ASN to the shortage list and records both the raw tag and the
        /// prefixed form in the tag table. If more than one ASN is scanned, each is added, but
        /// mASNID keeps only the last.
        /// </summary>
        private void OnASNIDScanned(string strParm)
        {
            try
            {
                if (mIsCaseScanned)
                {
                    objSortageHandle.mShortageSHlist.Add(strParm);
                    AddTagInMap(SharedResourcePool.Instance.RawTag);                   
                    mASNID = strParm;
                    mIsASNScanned = true;
                    AddTagInMap(strParm);
                    UpdateDataShortageGrid();
                   
                }
                else
                    DrawInvalidPanel();


            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// An item is accepted only when its exact tag is already in the shortage list. Removing it
        /// shrinks the grid by one row. Any other item, or any item before a case, shows the
        /// invalid panel.
        /// </summary>
        private void OnItemIDScanned(string strParm)
        {
            try
            {
                if (mIsCaseScanned)
                {
                    if (objSortageHandle.mShortageSHlist.Contains(strParm))
                    {
                        objSortageHandle.mShortageSHlist.Remove(strParm);
                        mIsItemScanned = true;
                        AddTagInMap(SharedResourcePool.Instance.RawTag);
                        UpdateDataShortageGrid();
                    }
                    else
                        DrawInvalidPanel();
                }
                else
                    DrawInvalidPanel();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Feeds the grid from ItemList through UpdateData, which ignores the shortage list.
        /// </summary>
        private void SendRepackItemScanned(string strParm)
        {
            try
            {
                ItemList.Add(strParm);
                UpdateData();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Switches the screen to shortage mode. Back shrinks to half width and Submit fills the
        /// right half of the bottom edge. For a 240-pixel screen, Back is 120 wide and Submit
        /// starts at X = 120.
        /// </summary>
        private void DrawShortageItem()
        {
            try
            {
                base.SuspendLayout();
                lblShipMsg.Text = "Scan item not part of shortage";
                lblCaseId.Text = mCaseId;
                // Both quantities come from mRePackItem here, whereas UpdateQuantity reads SQty
                // from mRePackItemInCase.
                lblEQty.Text = Data.SharedResourcePool.Instance.mRePackItem.EQty;
                lblSQty.Text = Data.SharedResourcePool.Instance.mRePackItem.SQty;
                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                btnSubmit.Location = new Point(Screen.PrimaryScreen.Bounds.X + btnBack.Size.Width, Screen.PrimaryScreen.WorkingArea.Height - btnSubmit.Height);
                btnSubmit.Visible = true;
                lblCaseId.Visible = true;
                UpdateDataShortageGrid();
                base.ResumeLayout();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Acts only when the trigger state equals 0xff00. It hides any error panel and then
        /// reopens and restarts the scanner for the next read.
        /// </summary>
        private void OnTriggerPressed(int intTriggerState)
        {
            try
            {
                if (intTriggerState == 0xff00)
                {
                    ResetErrorPanel();
                    SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
                    SharedResourcePool.Instance.mBarCodeReader.DoScan = true;
                    SharedResourcePool.Instance.mBarCodeReader.StartScan();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hides the error panel and detaches it from the form. DrawInvalidPanel re-adds the same
        /// instance the next time an error occurs.
        /// </summary>
        private void ResetErrorPanel()
        {
            try
            {

                panelSortage.Visible = false;
                base.Controls.Remove(panelSortage);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Marshals DrawInvalidPanel through panelSortage.Invoke when called off the panel's
        /// thread.
        /// </summary>
        public void UpdateInvalidPanel()
        {
            try
            {
                if (panelSortage.InvokeRequired)
                {
                    panelSortage.Invoke(new UpdatedUI(DrawInvalidPanel));
                }
                else
                {
                    DrawInvalidPanel();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Fills the area between the case label and the Back button. If lblCaseId's bottom is 100
        /// and its height is 20, the top is 110. With a working height of 300 and a Back height of
        /// 40, the panel is 300 - 40 - 110 = 150 high. Back is reset to full width, and the error
        /// label fills the panel.
        /// </summary>
        private void DrawInvalidPanel()
        {
            try
            {
                base.SuspendLayout();
                panelSortage.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height - (lblCaseId.Bounds.Bottom + lblCaseId.Bounds.Height / 2));
                panelSortage.Location = new Point(Screen.PrimaryScreen.Bounds.X, lblCaseId.Bounds.Bottom + lblCaseId.Bounds.Height / 2);
                panelSortage.BackColor = Color.Beige;
                panelSortage.Name = "panelRePack";
                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                lblErrorMsg.Font = new Font("Tahoma", 15, FontStyle.Bold);
                lblErrorMsg.Text = "Invalid Item Scanned !";
                lblErrorMsg.ForeColor = Color.Red;
                lblErrorMsg.Size = panelSortage.Size;
                lblErrorMsg.TextAlign = ContentAlignment.MiddleCenter;
                lblErrorMsg.BackColor = panelSortage.BackColor;
                lblErrorMsg.Location = new Point(0, 0);
                panelSortage.Controls.Add(lblErrorMsg);
                base.Controls.Add(panelSortage);
                panelSortage.BringToFront();
                panelSortage.Show();
                base.ResumeLayout();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Builds the grid below the quantity row, with its height taken from the full screen
        /// height minus Back and the grid's top. It needs Init to have run first. Returns false if
        /// any step throws.
        /// </summary>
        private bool DrawGrid()
        {
            try
            {
                base.SuspendLayout();

                #region LabelGrid

                mainGrid = new DataGrid();
                mainGrid.RowHeadersVisible = false;
                mainGrid.ColumnHeadersVisible = true;
                mainGrid.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - btnBack.Height - (lblEQty.Bounds.Bottom + lblEQty.Bounds.Height / 4));
                mainGrid.Location = new Point(Screen.PrimaryScreen.Bounds.X, lblEQty.Bounds.Bottom + lblEQty.Bounds.Height / 4);
                base.Controls.Add(mainGrid);

                #endregion

                #region UI2

                // The table has exactly one column, so the loop below creates one ColumnStyle,
                // mapped to "shcode" and as wide as the grid.
                objDataTable.Columns.Add("shcode");

                for (int intCurPos = 0; intCurPos < objDataTable.Columns.Count; intCurPos++)
                {

                    myStyle = new ColumnStyle(intCurPos);

                    myStyle.MappingName = objDataTable.Columns[intCurPos].ColumnName;

                    if (myStyle.MappingName == "shcode")                    
                    {

                        myStyle.HeaderText = "SH Code";

                        myStyle.Width = mainGrid.Width;
                        myStyle.NullText = "Not Found";
                        // Hooks the per-cell check that decides whether a row meets the criteria
                        // the ColumnStyle receives.
                        myStyle.CheckCellEven += new CheckCellEventHandler(myStyle_CheckCellEven);

                    }
                    objDataGridTableStyle.GridColumnStyles.Add(myStyle);
                }

                #endregion

                #region ScrollBar

                // Narrows the grid's vertical scrollbar to 10 pixels and collapses the horizontal
                // one to zero height.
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

                #endregion
                mainGrid.HeaderBackColor = SharedResourcePool.Instance.ThemeBackColor;
                mainGrid.HeaderForeColor = System.Drawing.Color.White;
                mainGrid.DataSource = objDataTable;
                mainGrid.TableStyles.Add(objDataGridTableStyle);
                mainGrid.Refresh();
                mainGrid.Visible = true;
                base.ResumeLayout();

                return true;
            }
            catch (System.Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// Looks up the shortage-list entry at the same index as the grid row. This works because
        /// UpdateDataShortage adds rows in list order. Entries starting with the ASN or inter-depot
        /// prefix meet the criteria, and other entries do not. An out-of-range row throws and is
        /// swallowed, so MeetsCriteria keeps its prior value.
        /// </summary>
        private void myStyle_CheckCellEven(object sender, DataGridEnableEventArgs e)
        {
            try
            {
                if ((objSortageHandle.mShortageSHlist[e.Row].ToString()).StartsWith(SharedResourcePool.MATCHCHARASN) || ((objSortageHandle.mShortageSHlist[e.Row].ToString()).StartsWith(SharedResourcePool.MATCHCHARINTERDEPOT)))
                {
                    e.MeetsCriteria = true;
                }
                else
                {
                    e.MeetsCriteria = false;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Refreshes the grid from ItemList on the grid's thread, then calls UpdateQuantity through
        /// base.Invoke on every call.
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
                base.Invoke(new UpdatedUI(UpdateQuantity));
            }
            catch (Exception)
            {
            }
        }
        private void UpdateQuantity()
        {
            try
            {
                lblEQty.Text = Data.SharedResourcePool.Instance.mRePackItem.EQty;
                lblSQty.Text = Data.SharedResourcePool.Instance.mRePackItemInCase.SQty;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Clears all rows and rebinds the table before re-adding every ItemList entry, so the grid
        /// always shows the whole list in order.
        /// </summary>
        private void UpdateData()
        {
            try
            {               
                    objDataTable.Rows.Clear();                    
                    mainGrid.DataSource = objDataTable;
                    for (int i = 0; i < ItemList.Count; i++)
                    {
                        objDataTable.Rows.Add(new object[] { ItemList[i] });
                    }

               
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Marshals UpdateDataShortage onto the grid's thread when needed. The scan handlers call
        /// it after every change to the shortage list.
        /// </summary>
        public void UpdateDataShortageGrid()
        {
            try
            {
                if (mainGrid.InvokeRequired)
                {
                    mainGrid.Invoke(new UpdatedUI(UpdateDataShortage));
                }
                else
                {
                    UpdateDataShortage();


                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Rebuilds the table from mShortageSHlist in list order. myStyle_CheckCellEven depends on
        /// row i matching list entry i.
        /// </summary>
        private void UpdateDataShortage()
        {
            try
            {
                objDataTable.Rows.Clear();
                mainGrid.DataSource = objDataTable;
                for (int i = 0; i < objSortageHandle.mShortageSHlist.Count; i++)
                {
                    objDataTable.Rows.Add(new object[] { objSortageHandle.mShortageSHlist[i] });
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Takes the scanned ASN back out of the list before Complete is called. If Complete fails,
        /// the message is shown, or a default text when it is empty, and the form closes anyway, so
        /// Submit never keeps the user on this screen.
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                if (mIsASNScanned && objSortageHandle.mShortageSHlist.Contains(mASNID))
                {
                    objSortageHandle.mShortageSHlist.Remove(mASNID);
                }
                string msg = string.Empty;
                if (objSortageHandle.Complete(mCaseId,mASNID,out msg))
                    NavigateToNextFrm();
                else
                {
                    if (msg == string.Empty)
                        msg = "Shortage not reported.\nTry again later.";
                    MessageBox.Show(msg, "Alert!", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1); 
                    NavigateToNextFrm();
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Empties the shared case list that InitObjects created or cleared, leaving the list
        /// object in the pool.
        /// </summary>
        private void CleanUp()
        {
            try
            {

                if (SharedResourcePool.Instance.mRePackCaseDataList != null)
                    SharedResourcePool.Instance.mRePackCaseDataList.Clear();
               
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Clears shared data, detaches the reader callbacks, then disposes and closes this form.
        /// The last two calls release the Process component returned by GetCurrentProcess. Any
        /// exception stops the sequence silently, leaving later steps undone.
        /// </summary>
        private void NavigateToNextFrm()
        {
            try
            {
                CleanUp();
                UnSubscribeRePackItem();
                FreeReaderEX();
                base.Dispose();
                base.Close();
                System.Diagnostics.Process.GetCurrentProcess().Dispose();
                System.Diagnostics.Process.GetCurrentProcess().Close();
            }
            catch (System.Exception)
            {
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                
                NavigateToNextFrm();
            }
            catch (System.Exception)
            {
            }
        }
        #endregion        

        #region Public Methods

        /// <summary>
        /// Removes this form's scan and trigger callbacks and stops scanning, but does not close
        /// the reader. The next form's InitReader finds it in the shared pool and only rebinds
        /// handlers.
        /// </summary>
        public void FreeReaderEX()
        {
            try
            {
                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(null);
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(null);
                SharedResourcePool.Instance.mBarCodeReader.DoScan = false;
             
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region iResetSubscription Members

        /// <summary>
        /// Implements iResetSubscription by calling unsubscribe and then subscribe, in that order.
        /// </summary>
        public void ResetSubscription()
        {
            try
            {
                UnSubscribeRePackItem();
                SubscribeRePackItem();
            }
            catch (System.Exception)
            {
            }
        }
        #endregion
        /// <summary>
        /// Parameterless delegate used to pass UI-update methods to Control.Invoke.
        /// </summary>
        public delegate void UpdatedUI();
    }
}
