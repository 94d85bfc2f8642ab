/*
 * Runs the shipping screen for the ship TP selected in the shared SharedResourcePool singleton,
 * which holds the ship data list, the scanned and expected totals, the barcode reader and the join
 * flags. Scanned barcodes come in through reader callbacks. Each one is checked against a local
 * table of accepted tags and against the totals, then handed to Shipping.getTagDataEx, and on
 * success UpdateData rebuilds the item grid and both totals from mShipDataList. Tapping rows
 * drills down from items to cases to items in a case, and the Back button climbs back up the same
 * way before leaving through CleanUP. Completing the TP needs equal totals plus a destination and
 * a vehicle number; when either is missing, a panel collects them first. The constructor's order
 * matters: Init creates the buttons that DrawGrid measures, and ObjShipTP must exist before
 * GetTPDetail runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using AT.SAL;
using BAL;
using DorroTix;
using System.Threading;
using Data;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using AT.Controls;

namespace AT.UI
{
    /// <summary>
    /// Start Shipping UI.
    /// </summary>
    public class Ship : UI.Base, iResetSubscription
    {
        #region Member Variables
        /// <summary>
        /// One row of the case grid; UpdateDataEx shows CaseID and PackSize, and
        /// mainGridCase_MouseUp reads CaseID by the tapped row's index.
        /// </summary>
        public struct ShipCaseLevel
        {
            public string  CaseID;
            public string ItemCode;
            public string PackSize;
        }
        private System.Windows.Forms.Button btnBack;
        /// <summary>
        /// Receives its four columns in DrawGrid, is then replaced by the table GetTPDetail
        /// returns, and UpdateData clears and refills whichever table it holds at that moment.
        /// </summary>
        private DataTable objDataTable = new DataTable();
        private DataTable objDataTableCase = new DataTable();
        private DataTable objDataTableItemInCase = new DataTable();
        private DataGridTableStyle objDataGridTableStyle = new DataGridTableStyle();
        private DataGridTableStyle objDataGridTableStyleCase = new DataGridTableStyle();
        private DataGridTableStyle objDataGridTableStyleItem = new DataGridTableStyle();
        private System.Windows.Forms.Button btnShip;
        private Label lblScannedTag;
        private AT.Controls.ColumnStyle myStyle;
        private AT.Controls.DataGridCustomTextBoxColumn myStyleCusTextBoxColumn = new AT.Controls.DataGridCustomTextBoxColumn();
        private AT.Controls.ColumnStyle myStyleEx;
        private AT.Controls.ColumnStyle myStyleItemInCase;
        private DataGrid mainGrid;
        private DataGrid mainGridCase;
        private DataGrid mainGridItem;
        List<SharedResourcePool.ShipData> listShipData;
        /// <summary>
        /// Maps each trimmed ship data ID to its index in mShipDataList; UpdateData fills it and
        /// OnShippingIDScanned reads it using mSelectedShipType as the key.
        /// </summary>
        public Hashtable mMapItemCodeCaseID;
        /// <summary>
        /// Set of raw barcodes already accepted on this screen, stored as keys with null values;
        /// IsTagInMap consults it to refuse repeat scans, and InitList and CleanUP empty it.
        /// </summary>
        public Hashtable m_TagTable;
        /// <summary>
        /// Row source for the case grid; its positions must match the grid rows because
        /// mainGridCase_MouseUp indexes it with CurrentRowIndex, and it is emptied each time an
        /// item row is tapped.
        /// </summary>
        public List<ShipCaseLevel> mShipCaseLevelList;
        /// <summary>
        /// Raw tags appended by OnShippingIDScanned, and also the row source for the items-in-case
        /// grid; GetCaseWithTPAssociation copies it into the "casebarcodes" list.
        /// </summary>
        public List<String> mItemInCaseList;   
        /// <summary>
        /// Audio player and one-shot timer that sound the error beep after a failed scan;
        /// NavigateToNextFrm disposes both.
        /// </summary>
        private Audio mAudio = null;
        private System.Windows.Forms.Timer mAudioTimer = null;
        /// <summary>
        /// Service object that loads TP details, checks scanned tags, and completes or cancels the
        /// TP; the constructor creates it only after DrawGrid has run.
        /// </summary>
        AT.SAL.Shipping ObjShipTP;       

        private System.ComponentModel.IContainer components;


        /// <summary>
        /// Parameterless signature used to pass UpdateData, UpdateDataEx and UpdateDataItemInCase
        /// to Control.Invoke when a caller is off the UI thread.
        /// </summary>
        public delegate void UpdatedUI();
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of Ship class.
        /// </summary>
        public Ship()
        {
            // Creates lblShipMsg and the add-shipping panel controls; Init repositions lblShipMsg
            // afterwards, so this call has to come first.
            InitializeComponent();
            //Base class properties.
            this.ClientSize = new System.Drawing.Size(320, 320);
            this.objHeaderPanel.HeaderText.Text = "Shipping";            
            // Init creates btnBack, whose height DrawGrid uses to size the grid. GetTPDetail needs
            // ObjShipTP, and UpdateDataGrid then fills the rows and the totals, so these calls
            // must stay in this order.
            Init();
            InitReader();
            DrawGrid();
           
            ObjShipTP = new AT.SAL.Shipping();
            GetTPDetail();
            UpdateDataGrid();          
        }
        #endregion

        #region Local Methods
        /// <summary>
        /// Swaps objDataTable for the detail table of the selected TP's ID. If the call throws, the
        /// table from DrawGrid remains, and mainGrid stays bound to the old table until UpdateData
        /// rebinds it.
        /// </summary>
        private void GetTPDetail()
        {
            try
            {
                this.objDataTable = ObjShipTP.GetTPDetail(SharedResourcePool.Instance.mSelectedShipTP.ID);
            }
            catch (Exception ex)
            {
            }         
        }
        /// <summary>
        /// Fills the destination combo with one DictionaryEntry per location, with Name as the key
        /// and ID as the value; an empty location list leaves the combo empty.
        /// </summary>
        private void LoadLocation()
        {
            try
            {
                #region

                this.comboBoxToLOC.Items.Clear();
                for (int index = 0; index < Data.SharedResourcePool.Instance.mLocationList.Count; index++)
                {
                    this.comboBoxToLOC.DisplayMember = "Key";
                    this.comboBoxToLOC.ValueMember = "Value";
                    this.comboBoxToLOC.Items.Add(new DictionaryEntry(Data.SharedResourcePool.Instance.mLocationList[index].Name, Data.SharedResourcePool.Instance.mLocationList[index].ID));

                }

                #endregion
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Returns the ID stored as the Value of the selected DictionaryEntry. When nothing is
        /// selected, unboxing the null SelectedItem throws, and "0" is returned in its place.
        /// </summary>
        private string GetSelectedLocation()
        {
            try
            {
                return ((DictionaryEntry)this.comboBoxToLOC.SelectedItem).Value.ToString();
            }
            catch (Exception ex)
            {
                return "0";
            }
        }

        /// <summary>
        /// To initialize Data grid.
        /// </summary>
        private bool DrawGrid()
        {
            
            try
            {
                // Layout is suspended while the main grid is built and resumed once it is bound
                // and styled.
                this.SuspendLayout();
                mainGrid = new DataGrid();
                this.mainGrid.RowHeadersVisible = false;
                this.mainGrid.ColumnHeadersVisible = true;
              
              // Grid height is the working area height minus the Back button height and the
              // message label's bottom edge; for example, 294 - (30 + 60) = 204.
              mainGrid.Height = Screen.PrimaryScreen.WorkingArea.Height - (this.btnBack.Height + lblShipMsg.Bounds.Bottom);
                mainGrid.Width = Screen.PrimaryScreen.Bounds.Width;
                // The grid starts half a label height below the label's bottom edge, directly
                // under the header message.
                mainGrid.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 2);
                mainGrid.SelectionBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                mainGrid.BackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                this.Controls.Add(mainGrid);
                // These column names are the mapping names the style loop below matches on.
                this.objDataTable.Columns.Add("item_code");
                this.objDataTable.Columns.Add("name");
                this.objDataTable.Columns.Add("exp_qty");
                this.objDataTable.Columns.Add("scanned_qty");
                #region
                int nCounter;
                // One ColumnStyle is created per column, and its constructor receives the column
                // index.
                for (nCounter = 0; nCounter < this.objDataTable.Columns.Count; nCounter++)
                {
                    this.myStyle = new AT.Controls.ColumnStyle(nCounter);
                    this.myStyle.MappingName = objDataTable.Columns[nCounter].ColumnName;
                    if (this.myStyle.MappingName == "item_code")
                    {
                        this.myStyle.HeaderText = "Item Code";
                        // Item code keeps 40% of the grid width (width minus 60%), and each other
                        // column gets 20%; with a 240-pixel grid that is 96 + 48 + 48 + 48 = 240,
                        // using integer division.
                        this.myStyle.Width = this.mainGrid.Width - (this.mainGrid.Width * 60 / 100);
                        this.myStyle.NullText = "N/A";
                        // Every column uses the same CheckCellContains handler, which judges by
                        // row whether the entry is a case, so all cells in a row get the same
                        // answer.
                        this.myStyle.CheckCellContains += new CheckCellEventHandler(myStyle_CheckContains);
                    }

                    if (this.myStyle.MappingName == "name")
                    {
                        this.myStyle.HeaderText = "Name";
                        this.myStyle.Width = this.mainGrid.Width - (this.mainGrid.Width * 80 / 100);
                        this.myStyle.NullText = "N/A";
                        this.myStyle.CheckCellContains += new CheckCellEventHandler(myStyle_CheckContains);
                    }

                    if (this.myStyle.MappingName == "exp_qty")
                    {
                        this.myStyle.HeaderText = "EQty";
                        this.myStyle.Width = this.mainGrid.Width - (this.mainGrid.Width * 80 / 100);
                        this.myStyle.NullText = "0";
                        this.myStyle.CheckCellContains +=new CheckCellEventHandler( myStyle_CheckContains);
                    }

                    if (this.myStyle.MappingName == "scanned_qty")
                    {
                        this.myStyle.HeaderText = "SQty";
                        this.myStyle.Width = this.mainGrid.Width - (this.mainGrid.Width * 80 / 100);
                        this.myStyle.NullText = "0";
                        this.myStyle.CheckCellContains += new CheckCellEventHandler(myStyle_CheckContains);
                    }                                     
                    // The style is added even if no branch matched, so every column in the table
                    // gets a style.
                    this.objDataGridTableStyle.GridColumnStyles.Add(this.myStyle);
                }
                // Narrows the vertical scrollbar to 3 pixels and collapses the horizontal one to
                // zero height so that the columns fill the width.
                foreach (Control ctrl in this.mainGrid.Controls)
                {
                    Type typ = ctrl.GetType();
                    if ( typ== typeof(VScrollBar))
                    {
                        ctrl.Width = 3;
                    }
                    if (typ == typeof(HScrollBar))
                    {
                        ctrl.Height = 0;
                    }
                }                                
                mainGrid.HeaderBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                mainGrid.HeaderForeColor = Color.White;                
                mainGrid.DataSource = this.objDataTable;
                mainGrid.TableStyles.Add(this.objDataGridTableStyle);
                mainGrid.Refresh();
                mainGrid.Visible = true;
                // A tap on a row opens the case-level view for that item through mainGrid_MouseUp.
                mainGrid.MouseUp += new MouseEventHandler(mainGrid_MouseUp);
                this.ResumeLayout();
                #endregion
                if (listShipData != null)
                {
                    listShipData.Clear();
                }
                else
                {
                    listShipData = new List<SharedResourcePool.ShipData>();
                }            
                // The constructor ignores the result; any exception during setup returns false and
                // leaves the grid as far as it was built.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reports through e.MeetsCriteria whether the ship data entry at the cell's row is not a
        /// case. A row beyond the list throws, and the exception is swallowed with MeetsCriteria
        /// left as it was.
        /// </summary>
        void myStyle_CheckContains(object sender, DataGridEnableEventArgs e)
        {
            try
            {
                if (!SharedResourcePool.Instance.mShipDataList[e.Row].IsCase)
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
        /// Turns a tap on the item grid into the case-level view. Taps on the header or on blank
        /// space hit row -1 and are ignored, and an entry with a null ItemCode is not expanded.
        /// </summary>
        void mainGrid_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                DataGrid pDataGrid = (DataGrid)sender;         
                 
                if (pDataGrid.HitTest(e.X, e.Y).Row < 0)
                {
                    return;
                }
                else
                {
                    // CurrentRowIndex picks the entry out of mShipDataList, which relies on
                    // UpdateData adding rows in list order.
                    if (SharedResourcePool.Instance.mShipDataList[pDataGrid.CurrentRowIndex].ItemCode == null)
                    {
                        return;
                    }                    
                    if (mShipCaseLevelList != null)
                    {
                        mShipCaseLevelList.Clear();
                    }
                    else
                    {
                        mShipCaseLevelList = new List<ShipCaseLevel>();
                    }
                    
                        // While drilled down, Back takes the full width and Ship is hidden;
                        // btnBack_Click restores both when the user returns to the main grid.
                        btnBack.Width = Screen.PrimaryScreen.Bounds.Width;
                        btnShip.Visible = false;                                                                                  
                        ExpandItemCode(SharedResourcePool.Instance.mShipDataList[pDataGrid.CurrentRowIndex].ItemCode);
                        lblShipMsg.Text = SharedResourcePool.Instance.mShipDataList[pDataGrid.CurrentRowIndex].Name;
                           
                 
                }
            }
            catch (Exception ex)
            {
            }
        }

              
        /// <summary>
        /// Redraws the case grid, hides the item grid and refreshes the case rows.
        /// </summary>
        private void ShowGridCase()
        {
            try
            {
                DrawGridCase();
                mainGrid.Visible = false;
                UpdateDataGridCase();            
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Marshals UpdateDataEx onto the grid's UI thread when called from another thread. If
        /// mainGridCase has not been created yet, the null access is swallowed.
        /// </summary>
        public void UpdateDataGridCase()
        {
            #region
            try
            {
                //Cross Thread Call
                if (this.mainGridCase.InvokeRequired)
                {
                    this.mainGridCase.Invoke(new UpdatedUI(UpdateDataEx));                    
                }
                else
                {
                    UpdateDataEx();
                }
             
            }
            catch (Exception ex)
            {
            }
            #endregion
        }



        /// <summary>
        /// Swaps the item grid for the case grid. The case grid is drawn only on first use because
        /// DrawGridCase adds columns, and adding an existing column name to a DataTable throws.
        /// </summary>
        private void ExpandItemCode(string  str)
        {
            try
            {
                //Show Grid Case containing all cases for Expanded Item
                mainGrid.Visible = false;
                if (mainGridCase == null)
                {
                    DrawGridCase();
                }
                mainGridCase.Visible = true;
                UpdateDataGridCase();
                             
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// To initialize Data grid.
        /// </summary>
        private bool DrawGridCase()
        {

            // Builds the case grid under the message label, using the full screen width and the
            // screen height minus the Back button and the label area. Repeat calls reuse the same
            // DataGrid instance.
            try
            {                
                this.SuspendLayout();
                if (mainGridCase == null)
                {
                    mainGridCase = new DataGrid();
                }                
                this.mainGridCase.RowHeadersVisible = false;
                this.mainGridCase.ColumnHeadersVisible = true;                
                mainGridCase.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width,Screen.PrimaryScreen.Bounds.Height- this.btnBack.Height - (this.lblShipMsg.Bounds.Bottom + this.lblShipMsg.Bounds.Height / 2));
                mainGridCase.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 2);                                 
                this.Controls.Add(mainGridCase);                
                this.objDataTableCase.Columns.Add("case");
                this.objDataTableCase.Columns.Add("pack_size");
                this.mainGridCase.DataSource = this.objDataTableCase;
                #region
                int nCounter = 0;
                for (nCounter = 0; nCounter < this.objDataTableCase.Columns.Count; nCounter++)
                {
                    this.myStyleEx = new AT.Controls.ColumnStyle(nCounter);
                    this.myStyleEx.MappingName = objDataTableCase.Columns[nCounter].ColumnName;
                                        
                   if (this.myStyleEx.MappingName == "case")
                   {
                       this.myStyleEx.HeaderText = "Case ID";
                       // Case ID takes 75% of the width and pack size 25%; on a 240-pixel grid
                       // that is 180 and 60.
                       this.myStyleEx.Width = this.mainGridCase.Width * 75/100;
                       this.myStyleEx.NullText = "Not Found";                     
                       this.objDataGridTableStyleCase.GridColumnStyles.Add(this.myStyleEx);
                   }
                   if (this.myStyleEx.MappingName == "pack_size")
                   {
                       this.myStyleEx.HeaderText = "Pack Size";
                       this.myStyleEx.Width = this.mainGridCase.Width * 25/100;
                       this.myStyleEx.NullText = "Not Found";
                       this.objDataGridTableStyleCase.GridColumnStyles.Add(this.myStyleEx);
                   }                                                                                        
                }
                // Hides the horizontal scrollbar and uses a 10-pixel vertical one.
                foreach (Control ctrl in this.mainGridCase.Controls)
                {
                    Type typ = ctrl.GetType();
                    if (typ == typeof(VScrollBar))
                    {
                        ctrl.Width = 10;
                    }
                    if (typ == typeof(HScrollBar))
                    {
                        ctrl.Height = 0;
                    }
                }                
                mainGridCase.HeaderBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                mainGridCase.HeaderForeColor = Color.White;                
                mainGridCase.DataSource = this.objDataTableCase;
                mainGridCase.TableStyles.Add(this.objDataGridTableStyleCase);
                mainGridCase.Refresh();
                mainGridCase.Visible = true;
                // Each call adds another MouseUp subscription, which is another reason
                // ExpandItemCode draws this grid only once.
                this.mainGridCase.MouseUp += new MouseEventHandler(mainGridCase_MouseUp);
                #endregion
                this.ResumeLayout();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        void myStyleEx_CheckCellEquals(object sender, DataGridEnableEventArgs e)
        {
            try
            {
                e.MeetsCriteria = true;
            }
            catch (Exception ex)
            {
            }
        }



        /// <summary>
        /// Opens the items-in-case view for the tapped case row, following the same pattern as
        /// mainGrid_MouseUp but indexing mShipCaseLevelList.
        /// </summary>
        void mainGridCase_MouseUp(object sender, MouseEventArgs e)
        {
                try
                {
                    DataGrid pDataGridCase = (DataGrid)sender;

                    if (pDataGridCase.HitTest(e.X, e.Y).Row < 0)
                    {
                        return;
                    }
                    else
                    {
                        if (mShipCaseLevelList[pDataGridCase.CurrentRowIndex].CaseID == null)
                        {
                            return;
                        }                         
                        // Emptying mItemInCaseList also drops the tags OnShippingIDScanned
                        // collected, because that same list feeds the items-in-case grid.
                        if (mItemInCaseList != null)
                        {
                            mItemInCaseList.Clear();
                        }
                        else
                        {
                            mItemInCaseList = new List<string>();
                        }

                        btnBack.Width = Screen.PrimaryScreen.Bounds.Width;
                        btnShip.Visible = false;                              
                        ExpandCaseID(mShipCaseLevelList[pDataGridCase.CurrentRowIndex].CaseID);
                        // The label shows the case ID in a smaller regular font; ResetHeaderMsg
                        // and btnBack_Click switch it back to bold size 10.
                        this.lblShipMsg.Text = mShipCaseLevelList[pDataGridCase.CurrentRowIndex].CaseID;
                        this.lblShipMsg.Font = new Font("Tahoma", 9, FontStyle.Regular);
                        
                    }
                }
                catch (Exception ex)
                {
                }            

        }
        /// <summary>
        /// Restores the bold scan prompt. It is called from Init, from UpdateData while the TP is
        /// not completed, and after a quantity mismatch.
        /// </summary>
        private void ResetHeaderMsg()
        {
            try
            {
                lblShipMsg.Font = new Font("Tahoma", 10, FontStyle.Bold);
                lblShipMsg.Text = "Scan Barcode of Container.";                       
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Hides both upper grids and shows the items-in-case grid, which is created on first use
        /// and refreshed on every call.
        /// </summary>
        private void ExpandCaseID(string strCaseID)
        {
            try
            {
                #region
                //Show Grid Containing Items in Case
                mainGrid.Visible = false;
                mainGridCase.Visible = false;
                if (mainGridItem == null)
                {
                    DrawGridItemsInCase();
                }
                mainGridItem.Visible = true;
                UpdateDataGridItem();
                #endregion
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Builds the single-column items-in-case grid once, sizing and placing it exactly like the
        /// case grid.
        /// </summary>
        private void DrawGridItemsInCase()
        {
            try
            {
                #region
                this.SuspendLayout();
                if (mainGridItem == null)
                {
                    mainGridItem = new DataGrid();
                }                
                this.mainGridItem.RowHeadersVisible = false;
                this.mainGridItem.ColumnHeadersVisible = true;
                mainGridItem.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - this.btnBack.Height - (this.lblShipMsg.Bounds.Bottom + this.lblShipMsg.Bounds.Height / 2));
                mainGridItem.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 2);
                this.Controls.Add(mainGridItem);
                this.objDataTableItemInCase.Columns.Add("item");
                this.mainGridItem.DataSource = this.objDataTableItemInCase;
                #region
                int nCounter = 0;
                for (nCounter = 0; nCounter < this.objDataTableItemInCase.Columns.Count; nCounter++)
                {
                    this.myStyleItemInCase = new AT.Controls.ColumnStyle(nCounter);
                    this.myStyleItemInCase.MappingName = objDataTableItemInCase.Columns[nCounter].ColumnName;
                    if (this.myStyleItemInCase.MappingName == "item")
                    {
                        this.myStyleItemInCase.HeaderText = "Item ID";                        
                        // Column width is taken from mainGridCase, so the case grid must already
                        // exist; ExpandCaseID is only reached from a tap on the case grid, which
                        // guarantees that.
                        this.myStyleItemInCase.Width = this.mainGridCase.Width *100/ 100;
                        this.myStyleItemInCase.NullText = "Not Found";
                        this.objDataGridTableStyleItem.GridColumnStyles.Add(this.myStyleItemInCase);
                    }                 
                   
                }
                foreach (Control ctrl in this.mainGridItem.Controls)
                {
                    Type typ = ctrl.GetType();
                    if (typ == typeof(VScrollBar))
                    {
                        ctrl.Width = 10;
                    }
                    if (typ == typeof(HScrollBar))
                    {
                        // Unlike the other two grids, this one keeps a 20-pixel horizontal
                        // scrollbar.
                        ctrl.Height = 20;
                    }
                }
                #endregion
                mainGridItem.HeaderBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                mainGridItem.HeaderForeColor = Color.White;               
                mainGridItem.TableStyles.Add(this.objDataGridTableStyleItem);
                mainGridItem.Refresh();
                mainGridItem.Visible = true;
                this.ResumeLayout();               
                #endregion
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Marshals UpdateDataItemInCase onto the UI thread when needed, the same way
        /// UpdateDataGridCase does.
        /// </summary>
        public void UpdateDataGridItem()
        {
            #region
            try
            {
                //Cross Thread Call
                if (this.mainGridItem.InvokeRequired)
                {
                    this.mainGridItem.Invoke(new UpdatedUI(UpdateDataItemInCase));
                }
                else
                {
                    UpdateDataItemInCase();
                }

            }
            catch (Exception ex)
            {
            }
            #endregion
        }
       
        /// <summary>
        /// To update data grid with new parameters or new values of ShipData table.
        /// </summary>
        private void UpdateData()
        {
            #region
            try
            {
                // Clears the rows and rebinds mainGrid to the current objDataTable, which is
                // needed because GetTPDetail replaced the table after DrawGrid bound the first
                // one.
                objDataTable.Rows.Clear();
                mainGrid.DataSource = this.objDataTable;
                // Both totals are rebuilt from scratch on every call, so any increment made
                // elsewhere is overwritten by the sums below.
                Data.SharedResourcePool.Instance.intEQty = 0;
                Data.SharedResourcePool.Instance.intSQty = 0;
                if (Data.SharedResourcePool.Instance.mSelectedShipTP.Completed == false)
                {
                    ResetHeaderMsg();
                }
                for (int index = 0; index < Data.SharedResourcePool.Instance.mShipDataList.Count; index++)
                {
                        // Each row receives five values in this order: item code, name, volume,
                        // expected quantity and scanned quantity. If the table cannot take them,
                        // the exception ends the loop, and the rows and totals stop at the entries
                        // before it.
                        objDataTable.Rows.Add(Data.SharedResourcePool.Instance.mShipDataList[index].ItemCode, Data.SharedResourcePool.Instance.mShipDataList[index].Name, Data.SharedResourcePool.Instance.mShipDataList[index].Volume, Data.SharedResourcePool.Instance.mShipDataList[index].EQty, Data.SharedResourcePool.Instance.mShipDataList[index].SQty);
                        //Map Code to its Index in Datatable
                        if (!mMapItemCodeCaseID.Contains(Data.SharedResourcePool.Instance.mShipDataList[index].ID.Trim()))
                        {
                            mMapItemCodeCaseID.Add(Data.SharedResourcePool.Instance.mShipDataList[index].ID.Trim(), index);
                        }
                        //Map Code to its Index in Datatable
                        if (!Data.SharedResourcePool.Instance.objTable.Contains(Data.SharedResourcePool.Instance.mShipDataList[index].ID.Trim()))
                        {
                            Data.SharedResourcePool.Instance.objTable.Add(Data.SharedResourcePool.Instance.mShipDataList[index].ID.Trim(), index);
                        }
                    
                
                    // Quantities are kept as strings and parsed here. For example, EQty "5" and
                    // "3" with SQty "2" and "3" give intEQty 8 and intSQty 5. A non-numeric value
                    // throws and stops the loop.
                    Data.SharedResourcePool.Instance.intSQty = Data.SharedResourcePool.Instance.intSQty + int.Parse(Data.SharedResourcePool.Instance.mShipDataList[index].SQty);                
                    Data.SharedResourcePool.Instance.intEQty = Data.SharedResourcePool.Instance.intEQty + int.Parse(Data.SharedResourcePool.Instance.mShipDataList[index].EQty); 
                }
                            
            }
            catch (Exception ex)
            {
            }
            #endregion
        }

        /// <summary>
        /// Rebuilds the case grid rows from mShipCaseLevelList in list order, keeping row indexes
        /// aligned with the list.
        /// </summary>
        private void UpdateDataEx()
        {
            #region
            try
            {
                objDataTableCase.Rows.Clear();
                mainGridCase.DataSource = this.objDataTableCase;
                //Build Grid For Case Level Item Codes
                for (int index = 0; index < mShipCaseLevelList.Count; index++)
                {
                    objDataTableCase.Rows.Add(mShipCaseLevelList   [index].CaseID, mShipCaseLevelList[index].PackSize);
                }
                mainGridCase.Refresh();               
            }
            catch (Exception ex)
            {
            }
            #endregion
        }
        /// <summary>
        /// Rebuilds the items-in-case rows from mItemInCaseList, with one raw tag per row.
        /// </summary>
        private void UpdateDataItemInCase()
        {
            #region
            try
            {
                objDataTableItemInCase.Rows.Clear();
                mainGridItem.DataSource = this.objDataTableItemInCase;
                //Build Grid For Case Level Item Codes
                for (int index = 0; index < mItemInCaseList.Count; index++)
                {
                    objDataTableItemInCase.Rows.Add(mItemInCaseList[index]);
                }
                mainGridItem.Refresh();
            }
            catch (Exception ex)
            {
            }
            #endregion
        }
        /// <summary>
        /// Lays the destination and truck panel over the main grid, one row height below its top.
        /// It also reassigns the two buttons: Back becomes OK and Ship becomes Cancel.
        /// </summary>
        private void GetLocationAndTruckNo()
        {
            try
            {
                #region
                this.SuspendLayout();               
                this.panelAddShipping.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X, this.mainGrid.Bounds.Y + this.mainGrid.PreferredRowHeight);
                this.panelAddShipping.Name = "panelAddShipping";
                this.panelAddShipping.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, this.mainGrid.Height - this.mainGrid.PreferredRowHeight);
                this.panelAddShipping.BackColor = Color.Beige;

                this.comboBoxToLOC.Width = txtItemCode.Width;

                this.panelAddShipping.Controls.Add(this.comboBoxToLOC);                
                this.panelAddShipping.Controls.Add(this.txtTruckNo);                
                this.panelAddShipping.Controls.Add(this.lblTruckNo);                               
                this.panelAddShipping.Controls.Add(this.lblItemCode);
                lblItemCode.Location = new System.Drawing.Point(panelAddShipping.Bounds.Left + 30, lblItemCode.Height);
                // Controls are stacked at x = panel left + 30, and each one sits a third of the
                // previous control's height below it.
                this.comboBoxToLOC.Location = new System.Drawing.Point(panelAddShipping.Bounds.Left + 30, lblItemCode.Bounds.Bottom + lblItemCode.Bounds.Height / 3);               
                this.lblTruckNo.Location = new System.Drawing.Point(panelAddShipping.Bounds.Left + 30, comboBoxToLOC.Bounds.Bottom + comboBoxToLOC.Bounds.Height / 3);                
                this.txtTruckNo.Location = new System.Drawing.Point(panelAddShipping.Bounds.Left + 30, lblTruckNo.Bounds.Bottom + lblTruckNo.Bounds.Height / 3);                                
                this.btnBack.Text = "OK";
                // Removing a handler before adding one leaves each button with exactly one Click
                // handler, because delegates built from the same method and target compare equal.
                // ResetAddShipPanel swaps them back the same way.
                this.btnBack.Click -= new System.EventHandler(this.btnBack_Click);
                this.btnBack.Click += new System.EventHandler(this.btnOK_Click);

                this.btnShip.Text = "Cancel";                
                this.btnShip.Click -= new System.EventHandler(this.btnShip_Click);
                this.btnShip.Click += new System.EventHandler(this.btnCancel_Click);

                this.Controls.Add(this.panelAddShipping);
                this.panelAddShipping.BringToFront();
                this.panelAddShipping.Show();
                this.ResumeLayout();
                #endregion
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// To initialize.
        /// </summary>
        private void Init()
        {
            // Creates and lays out the buttons and the message label, and sets up the audio
            // objects and the tag collections; it must run before DrawGrid.
            try
            {
                #region
                this.objHeaderPanel.Width = Screen.PrimaryScreen.Bounds.Width;
                this.SuspendLayout();
                this.btnBack = new System.Windows.Forms.Button();
                this.btnShip = new System.Windows.Forms.Button();
                this.lblScannedTag = new System.Windows.Forms.Label();            
                ResetHeaderMsg();
                mAudio = new Audio();
                    mAudioTimer = new System.Windows.Forms.Timer();            
                #region
                //
                // lblShipMsg
                //
                if (Data.SharedResourcePool.Instance.mSelectedShipTP.Completed)
                {
                    // A completed TP shows its ID in the label instead of the scan prompt.
                    this.lblShipMsg.Text = Data.SharedResourcePool.Instance.mSelectedShipTP.ID;
                }
                this.lblShipMsg.TextAlign = ContentAlignment.TopCenter;
                this.lblShipMsg.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightLbl);
                this.lblShipMsg.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X, this.objHeaderPanel.Bounds.Bottom + lblShipMsg.Bounds.Height / 2);            
                // 
                // btnBack
                // 
                this.btnBack.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                this.btnBack.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                this.btnBack.Name = "btnBack";
                // Back spans the full width when the TP is completed or joined, since Ship is not
                // added in those cases. Otherwise it takes the left half; on a 240-pixel screen
                // that is 120 pixels, with Ship at x = 120.
                if (Data.SharedResourcePool.Instance.mSelectedShipTP.Completed ||Data.SharedResourcePool.Instance.mJoinTransaction)
                {
                    this.btnBack.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                }
                else { this.btnBack.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn); }
              
                this.btnBack.TabIndex = 5;
                // Both buttons sit on the bottom edge of the working area, at working height minus
                // button height.
                this.btnBack.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Location.X, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height);
                this.btnBack.Font = new System.Drawing.Font("Tahoma", 11, FontStyle.Bold);
                this.btnBack.Text = "Cancel";
                this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
                //
                // btnShip
                //
                this.btnShip.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                this.btnShip.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                this.btnShip.Name = "btnSubmit";
                this.btnShip.Size = new System.Drawing.Size((Screen.PrimaryScreen.Bounds.Width /2), SharedResourcePool.HeightBtn);
                this.btnShip.TabIndex = 4;
                this.btnShip.Text = "Complete";
                this.btnShip.Font = new System.Drawing.Font("Tahoma", 11, FontStyle.Bold); 
                this.btnShip.Click += new System.EventHandler(this.btnShip_Click);
                this.btnShip.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + btnBack.Size.Width, Screen.PrimaryScreen.WorkingArea.Height - btnShip.Height);            
                //
                // lblScannedTag
                //
                this.lblScannedTag.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Bold);
                this.lblScannedTag.ForeColor = SharedResourcePool.Instance.ThemeBackColor;
                this.lblScannedTag.Name = "lblScannedTag";
                this.lblScannedTag.Size = new System.Drawing.Size(240, SharedResourcePool.HeightLbl);
                this.lblScannedTag.Text = string.Empty;
                this.lblScannedTag.TextAlign = ContentAlignment.TopCenter;                           

                this.Controls.Add(this.lblShipMsg);               
                this.Controls.Add(this.btnBack);
                // Ship is added to the form only for an open TP that is not joined, which matches
                // the width rule for Back above.
                if (Data.SharedResourcePool.Instance.mSelectedShipTP.Completed == false && Data.SharedResourcePool.Instance.mJoinTransaction == false)
                {
                    this.Controls.Add(this.btnShip);
                }

                #endregion
                this.ResumeLayout();
                // Collections are created or emptied after layout, before any scan callback can
                // use them.
                InitList();
                 
                #endregion
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Makes sure the map, the tag table and the items-in-case list exist and are empty; an
        /// existing instance is cleared rather than replaced.
        /// </summary>
        private void InitList()
        {
            if (mMapItemCodeCaseID != null)
            {
                mMapItemCodeCaseID.Clear();
            }
            else
            {
                mMapItemCodeCaseID = new System.Collections.Hashtable();
            }
            if (m_TagTable == null)
            {
                m_TagTable = new Hashtable();
            }
            else
            {
                m_TagTable.Clear();
            }

            if (mItemInCaseList != null)
            {
                mItemInCaseList.Clear();
            }
            else
            {
                mItemInCaseList = new List<string>();
            }
        }
        /// <summary>
        /// To initialize reader.
        /// </summary>
        private void InitReader()
        {
            try
            {
                #region
                if (Data.SharedResourcePool.Instance.mBarCodeReader == null)
                {
                    Data.SharedResourcePool.Instance.mBarCodeReader = new TelbenoSymbolBarcodeReader();
                    Data.SharedResourcePool.Instance.mBarCodeReader.Open();

                    Data.SharedResourcePool.Instance.mBarCodeReader.DoScan = true;
                    Data.SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
                }
                Data.SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(new Reader.CallbackFunc(OnBarcodeScanned));
                Data.SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(new TelbenoSymbolBarcodeReader.TriggerStateCallbackFunc(OnTriggerPressed));
                #endregion
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// To free the reader.
        /// </summary>
        public void FreeReaderEx()
        {
            // Clears both reader callbacks and turns scanning off, leaving the shared reader open
            // for the next form.
            try
            {
                #region
                Data.SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(null);
                Data.SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(null);
                Data.SharedResourcePool.Instance.mBarCodeReader.DoScan = false;
                
                #endregion
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Event handler for event generated when tag received.
        /// </summary>
        /// <param name="tags">Array of tag strings.</param>
        private void OnBarcodeScanned(String[] tags)
        {
            try
            {
                #region              

                Data.SharedResourcePool.Instance.RawTag = tags[0];          
                if (IsTagInMap(Data.SharedResourcePool.Instance.RawTag) == true)
                {
                    return;
                }
                if (Data.SharedResourcePool.Instance.mSelectedShipTP.Completed) { return; }
                //Check if reached Expected Count
                if (SharedResourcePool.Instance.intSQty == SharedResourcePool.Instance.intEQty)
                {
                    MessageBox.Show("You have reached the expected limit.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                    return;
                }
                
                OnShippingIDScannedEx(SharedResourcePool.Instance.RawTag);
               
                #endregion
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// On success, the grid and totals are rebuilt before the tag is recorded. On failure, the
        /// beep is queued and the reader freed, the shared Error text or a default message is
        /// shown, and the callbacks are re-registered.
        /// </summary>
        private void OnShippingIDScannedEx(string strRawTag)
        {
            try
            {               
                if (ObjShipTP.getTagDataEx(strRawTag))
                {
                    UpdateData();
                    m_TagTable.Add(strRawTag, null);
                }
                else
                {
                    OnError();
                    if (!string.IsNullOrEmpty(Data.SharedResourcePool.Instance.Error))
                    {
                        MessageBox.Show(Data.SharedResourcePool.Instance.Error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                    }
                    else { MessageBox.Show("Please scan valid barcode"); }

                    InitReader();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Starts the timer so the beep plays on its first tick, and frees the reader so no further
        /// scans arrive while the message is shown. Each call adds another Tick subscription.
        /// </summary>
        private void OnError()
        {
            try
            {
                mAudioTimer.Enabled = true;
                mAudioTimer.Tick += new EventHandler(mAudioTimer_Tick);
                this.FreeReaderEx();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Disables the timer before beeping so each enabling sounds once.
        /// </summary>
        void mAudioTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                mAudioTimer.Enabled = false;
                mAudio.PlayBeepEx(3,2000,4000);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns true only for a tag already accepted, and shows the repeat message in that case.
        /// An exception returns false, which lets the scan continue.
        /// </summary>
        private bool IsTagInMap(string strTagID)
        {
            try
            {
                // Locking on SyncRoot keeps the lookup consistent with the additions made from the
                // scan callbacks.
                lock (m_TagTable.SyncRoot)
                {
                    if (!m_TagTable.ContainsKey(strTagID))
                    {
                        return false;
                    }
                }
                MessageBox.Show("Item already scanned!\n\nPlease scan diffrent item.", "Error",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Alternative scan path. After getTagData succeeds, it finds the entry for
        /// mSelectedShipType, increments its SQty while SQty differs from EQty as strings (for
        /// example "2" becomes "3" with EQty "5"), writes the entry back, and records the tag. A
        /// type missing from the map does nothing.
        /// </summary>
        private void OnShippingIDScanned(string strRawTag)
        {
            try
            {
              
                if (ObjShipTP.getTagData(strRawTag))
                {
                    if (mMapItemCodeCaseID.Contains(SharedResourcePool.Instance.mSelectedShipType))
                    {
                        //Retrieve Corresponding Index
                        int nIndex = int.Parse(mMapItemCodeCaseID[SharedResourcePool.Instance.mSelectedShipType].ToString());
                        Data.SharedResourcePool.ShipData pShipData = SharedResourcePool.Instance.mShipDataList[nIndex];
                        int nCounter = int.Parse(pShipData.SQty);
                        if (pShipData.EQty != pShipData.SQty)
                        {                            
                            nCounter++;
                            pShipData.SQty = nCounter.ToString();
                            SharedResourcePool.Instance.mShipDataList[nIndex] = pShipData;
                            SharedResourcePool.Instance.intSQty += 1;
                            UpdateData();
                            mItemInCaseList.Add(strRawTag);
                            m_TagTable.Add(strRawTag, null);
                        }
                        else
                        {
                            MessageBox.Show("Quantity Mismatch");
                        }
                    }

                   

                }
                else
                {
                    MessageBox.Show("Please scan valid barcode");
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// To handle the event which is generated when trigger is pressed.
        /// </summary>
        /// <param name="intTriggerState">Trigger state</param>
        private void OnTriggerPressed(int intTriggerState)
        {
            try
            {
                // Only trigger state 0xFF00 starts a scan; any other state is ignored.
                if (intTriggerState == 0xFF00)
                {
                    #region
                    //Read data
                    if (this.Controls.Contains(panelAddShipping))
                    {
                        // A trigger press closes the destination panel if it is open, but leaves
                        // the buttons in their OK and Cancel roles.
                        this.Controls.Remove(this.panelAddShipping);
                    }
                    
                    Data.SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
                    Data.SharedResourcePool.Instance.mBarCodeReader.DoScan = true;
                    Data.SharedResourcePool.Instance.mBarCodeReader.StartScan();
                    #endregion
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// To handle click event for btnShip.
        /// </summary>
        /// <param name="sender">sender object which generates the event.</param>
        /// <param name="e">Event arguments</param>
        private void btnShip_Click(object sender, EventArgs e)
        {
            try
            {
                #region
                if (Data.SharedResourcePool.Instance.mShipDataList.Count <= 0)
                {
                    //MessageBox show no item to ship.
                    MessageBox.Show("No items to ship.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
                    return;
                }

                if (Data.SharedResourcePool.Instance.mSelectedShipTP.ID != null && SharedResourcePool.Instance.intSQty != SharedResourcePool.Instance.intEQty)
                {
                    MessageBox.Show("Quantity mismatch!\n\nPlease scan the expected quantity.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                    ResetHeaderMsg();                    
                    return;
                }

                // The first press with missing details only opens the panel. After btnOK_Click
                // stores the values and restores the Submit handler, a second press reaches
                // CompleteEx.
                if (Data.SharedResourcePool.Instance.mSelectedShipTP.DestinationLocID == null || Data.SharedResourcePool.Instance.mSelectedShipTP.VehicleNo == null)
                {
                    LoadLocation();
                    GetLocationAndTruckNo();
                }
                else
                {
                    if (!ObjShipTP.CompleteEx(Data.SharedResourcePool.Instance.mSelectedShipTP.ID))
                    {
                        //show error
                        MessageBox.Show("Current transaction faied.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                        return;
                    }
                    SharedResourcePool.Instance.intSQty = 0;
                    SharedResourcePool.Instance.intEQty = 0;
                    this.FreeReaderEx();
                    this.NavigateToNextFrm();
                }
                #endregion
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Packs the TP ID, the expected total under "casecount", and a copy of the scanned tags
        /// into a Hashtable. Any exception returns null.
        /// </summary>
        private Hashtable GetCaseWithTPAssociation()
        {
            try
            {
                ArrayList arScannedCasesBarcodes = new ArrayList();                
                for (int nCounter = 0; nCounter < mItemInCaseList.Count; nCounter++)
                {
                    arScannedCasesBarcodes.Add(mItemInCaseList[nCounter]); 
                }
                System.Collections.Hashtable Shippingcase = new System.Collections.Hashtable();                  
                Shippingcase.Add("tpid", Data.SharedResourcePool.Instance.mSelectedShipTP.ID);
                Shippingcase.Add("casecount", Data.SharedResourcePool.Instance.intEQty);               
                Shippingcase.Add("casebarcodes", arScannedCasesBarcodes);

                return Shippingcase;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Accepts the panel only when the truck text is not empty. The trimmed text becomes the
        /// vehicle number and the selected location ID becomes the destination, which is "0" when
        /// nothing is picked. Empty text leaves the panel open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                #region
                if (this.txtTruckNo.Text != string.Empty)
                {
                    Data.SharedResourcePool.Instance.mSelectedShipTP.VehicleNo = this.txtTruckNo.Text.Trim();
                    Data.SharedResourcePool.Instance.mSelectedShipTP.DestinationLocID = GetSelectedLocation();
                    ResetAddShipPanel();
                }
                #endregion
            }
            catch(Exception ex)
            {
            }
        }
        /// <summary>
        /// Clears the panel inputs, removes the panel, and gives the buttons back their Back and
        /// Submit roles and handlers.
        /// </summary>
        private void ResetAddShipPanel()
        {
            try
            {
                this.txtItemCode.Text = string.Empty;
                this.txtQty.Text = string.Empty;
                this.txtTruckNo.Text = string.Empty;
                this.Controls.Remove(this.panelAddShipping);
                this.btnBack.Text = "Back";
                this.btnBack.Click -= new System.EventHandler(this.btnOK_Click);
                this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
                this.btnShip.Text = "Submit";               
                this.btnShip.Click -= new System.EventHandler(this.btnCancel_Click);
                this.btnShip.Click += new System.EventHandler(this.btnShip_Click);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Zeroing the totals is temporary: UpdateData recomputes both from mShipDataList straight
        /// after the panel is closed.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                SharedResourcePool.Instance.intSQty = 0;
                SharedResourcePool.Instance.intEQty = 0;
                this.ResetAddShipPanel();
                UpdateData();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// To handle the event which is generated when btnBack is clicked.
        /// </summary>
        /// <param name="sender">sender object which generates the event.</param>
        /// <param name="e">Event arguments</param>
        private void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                #region
                #region Back To Item Code Grid
                if (mainGridItem != null && mainGridItem.Visible)
                {
                    this.mainGridItem.Visible = false;
                    lblShipMsg.Font = new Font("Tahoma", 10, FontStyle.Bold);
                    this.lblShipMsg.Text = "Select item to see details.";
                    this.mainGridCase.Enabled = true;
                    this.mainGridCase.Visible = true;
                    return;
                }
                #endregion
                #region Back To Case ID Grid
                if (mainGridCase != null && this.mainGridCase.Visible)
                {                    
                    this.mainGridCase.Visible = false;
                    this.lblShipMsg.Text = "Select item to see details.";
                    if (Data.SharedResourcePool.Instance.mSelectedShipTP.Completed == false)
                    {
                        // On an open TP, Back shrinks back to half width to make room for Ship
                        // again.
                        btnBack.Width = Screen.PrimaryScreen.Bounds.Width / 2;
                    }
                    btnShip.Visible = true;
                    this.mainGrid.Enabled = true;
                    this.mainGrid.Visible = true;
                    return;
                }
                #endregion
                #region Back To Exit
                // Leaving an open TP with scans asks a question. For a joined TP, "No" stays on
                // the screen and "Yes" leaves. Otherwise "Yes" keeps the work with CleanUP("1")
                // and "No" cancels it with CleanUP("0"). With no scans, or on a completed TP,
                // CleanUP("0") runs directly.
                if (Data.SharedResourcePool.Instance.mSelectedShipTP.Completed == false)
                {
                    //Check if some items are scanned 
                    if (Data.SharedResourcePool.Instance.intSQty > 0)
                    {
                        DialogResult result = new DialogResult();
                        if (Data.SharedResourcePool.Instance.mJoinTransaction == true)
                        {
                            result = MessageBox.Show("Do you want to leave the operation ?", "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        }
                        else
                        {
                            result = MessageBox.Show("Do you want to save the current operation ?", "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        }
                        switch (result)
                        {

                            case System.Windows.Forms.DialogResult.No:
                                if (Data.SharedResourcePool.Instance.mJoinTransaction == true) { return; }
                                CleanUP("0");
                                break;
                            case System.Windows.Forms.DialogResult.Yes:
                                CleanUP("1");
                                break;
                        }
                    }
                    else
                    {
                        Data.SharedResourcePool.Instance.intSQty = 0;
                        CleanUP("0");

                    }
                }
                else
                {
                    CleanUP("0");
                }
                #endregion
                #endregion                
                }
            catch (Exception ex)
            {
          
            }
        }

        /// <summary>
        /// Clears the join flag and the return context in both branches. Cancel is called only when
        /// the TP was not joined and the argument is anything other than "1". Afterwards it empties
        /// the tag table, frees the reader and moves to the TP list.
        /// </summary>
        private void CleanUP(string str)
        {
            try
            {
                #region Clean Up
                if (Data.SharedResourcePool.Instance.mJoinTransaction == true)
                {
                    Data.SharedResourcePool.Instance.mJoinTransaction = false;
                    Data.SharedResourcePool.Instance.ContextReturnID = string.Empty;
                }
                else
                {
                    Data.SharedResourcePool.Instance.mJoinTransaction = false;
                    Data.SharedResourcePool.Instance.ContextReturnID = string.Empty;
                    if (str != "1")
                    {
                        ObjShipTP.Cancel(Data.SharedResourcePool.Instance.mSelectedShipTP.ID);
                    }

                }
                if (this.m_TagTable != null) { m_TagTable.Clear(); }
                this.FreeReaderEx();                
                this.NavigateToNextFrm();
                #endregion
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Public way out of the screen that goes straight to navigation, without cleanup or
        /// cancel.
        /// </summary>
        public void OnClose()
        {
            try
            {
                this.NavigateToNextFrm();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// To navigate to next form.
        /// </summary>
        private void NavigateToNextFrm()
        {
            try
            {               
            
                #region
                mAudio.Dispose();
                mAudioTimer.Dispose();
                this.Dispose();
                this.Close();
                this.Dispose();
                System.Diagnostics.Process.GetCurrentProcess().Close();
                SelectShipTP objSelectShipTP = new SelectShipTP();
                  objSelectShipTP.Show();
                #endregion
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// When the shared join flag is set, asks whether to join. "No" clears the flag and the
        /// return context and leaves the screen; "Yes" adopts the return context. It returns true
        /// unless an exception occurs.
        /// </summary>
        private bool JoinTransaction()
        {
            try
            {
                if (Data.SharedResourcePool.Instance.mJoinTransaction == true)
                {
                    DialogResult result = new DialogResult();
                    result = MessageBox.Show("This transction is started by another user.\n\nWant to join?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    switch (result)
                    {
                        case System.Windows.Forms.DialogResult.No:
                            Data.SharedResourcePool.Instance.mJoinTransaction = false;
                            Data.SharedResourcePool.Instance.ContextReturnID = string.Empty;
                            this.NavigateToNextFrm();                    
                            break;
                        case System.Windows.Forms.DialogResult.Yes:
                            this.OnJoinTransaction();
                            break;
                    }                    
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        private void OnJoinTransaction()
        {
            try
            {
                // Joining means using the context ID returned for the other user's session as this
                // session's context.
                Data.SharedResourcePool.Instance.ContextID = Data.SharedResourcePool.Instance.ContextReturnID;
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Public Methods       

        /// <summary>
        /// Public entry for refreshing the main grid; it marshals UpdateData onto the UI thread
        /// when called from another thread, such as a reader callback.
        /// </summary>
        public void UpdateDataGrid()
        {
            #region
            try
            {
                //Cross Thread Call
              
                if (this.mainGrid.InvokeRequired)
                {
                    this.mainGrid.Invoke(new UpdatedUI(UpdateData));                    
                }
                else
                {
                    UpdateData();
                }
            }
            catch (Exception ex)
            {
            }
            #endregion
        }
        #endregion

        #region Interface Implementation
        /// <summary>
        /// Required by iResetSubscription; the body is empty, so calling it has no effect.
        /// </summary>
        public void ResetSubscription()
        {
        }
        #endregion

        private System.Windows.Forms.Label lblShipMsg;
        /// <summary>
        /// Created in InitializeComponent, but laid out and added to the form only by
        /// GetLocationAndTruckNo. ResetAddShipPanel or a trigger press removes it again.
        /// </summary>
        private System.Windows.Forms.Panel panelAddShipping;
        private System.Windows.Forms.Label lblItemCode;
        private System.Windows.Forms.TextBox txtItemCode;
        private System.Windows.Forms.TextBox txtTruckNo;
        private System.Windows.Forms.Label lblTruckNo;
        private System.Windows.Forms.TextBox txtQty;
        private System.Windows.Forms.Label lblQty;
        private System.Windows.Forms.ComboBox comboBoxToLOC;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases the components container, if one exists, before the base Form disposes
            // itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblShipMsg = new System.Windows.Forms.Label();
            this.panelAddShipping = new System.Windows.Forms.Panel();
            this.lblItemCode = new System.Windows.Forms.Label();
            this.txtItemCode = new System.Windows.Forms.TextBox();
            this.txtTruckNo = new System.Windows.Forms.TextBox();
            this.lblTruckNo = new System.Windows.Forms.Label();
            this.txtQty = new System.Windows.Forms.TextBox();
            this.lblQty = new System.Windows.Forms.Label();
            this.comboBoxToLOC = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblShipMsg
            // 
            this.lblShipMsg.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblShipMsg.Location = new System.Drawing.Point(3, 31);
            this.lblShipMsg.Name = "lblShipMsg";
            this.lblShipMsg.Size = new System.Drawing.Size(314, 20);
            this.lblShipMsg.Text = "Scan barcode on shipping form";
            this.lblShipMsg.TextAlign = ContentAlignment.TopCenter;
            // 
            // panelAddShipping
            // 
            this.panelAddShipping.Location = new System.Drawing.Point(0, 0);
            this.panelAddShipping.Name = "panelAddShipping";
            this.panelAddShipping.Size = new System.Drawing.Size(100, 100);
            // 
            // lblItemCode
            // 
            this.lblItemCode.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblItemCode.Location = new System.Drawing.Point(32, 108);
            this.lblItemCode.Name = "lblItemCode";
            this.lblItemCode.Size = new System.Drawing.Size(145, 16);
            this.lblItemCode.Text = "To Location";
            // 
            // txtItemCode
            // 
            this.txtItemCode.Location = new System.Drawing.Point(32, 127);
            this.txtItemCode.Name = "txtItemCode";
            this.txtItemCode.Size = new System.Drawing.Size(145, 23);
            this.txtItemCode.TabIndex = 3;
            // 
            // txtTruckNo
            // 
            this.txtTruckNo.Location = new System.Drawing.Point(32, 178);
            this.txtTruckNo.Name = "txtTruckNo";
            this.txtTruckNo.Size = new System.Drawing.Size(145, 23);
            this.txtTruckNo.TabIndex = 4;
            // 
            // lblTruckNo
            // 
            this.lblTruckNo.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblTruckNo.Location = new System.Drawing.Point(32, 159);
            this.lblTruckNo.Name = "lblTruckNo";
            this.lblTruckNo.Size = new System.Drawing.Size(145, 16);
            this.lblTruckNo.Text = "Truck No.";
            // 
            // txtQty
            // 
            this.txtQty.Location = new System.Drawing.Point(32, 229);
            this.txtQty.Name = "txtQty";
            this.txtQty.Size = new System.Drawing.Size(145, 23);
            this.txtQty.TabIndex = 5;
            // 
            // lblQty
            // 
            this.lblQty.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblQty.Location = new System.Drawing.Point(32, 210);
            this.lblQty.Name = "lblQty";
            this.lblQty.Size = new System.Drawing.Size(145, 16);
            this.lblQty.Text = "Quantity";
            // 
            // comboBoxToLOC
            // 
            this.comboBoxToLOC.Location = new System.Drawing.Point(0, 0);
            this.comboBoxToLOC.Name = "comboBoxToLOC";
            this.comboBoxToLOC.Size = new System.Drawing.Size(100, 23);
            this.comboBoxToLOC.TabIndex = 0;
            // 
            // Ship
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 320);
            this.ControlBox = false;
            this.Controls.Add(this.lblShipMsg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Ship";
            this.Text = "ELDADEX";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }

        #endregion
    
     }
}
