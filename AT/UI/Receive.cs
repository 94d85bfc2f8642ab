/*
 * Runs a receiving screen that shows the expected and scanned quantities of the selected receipt
 * in a grid, accepts barcode scans from a reader held in SharedResourcePool, and completes, saves
 * or cancels the receipt. A scan passes from the reader callback through duplicate and limit
 * checks to validation by the Receiving object. After that, UpdateData rebuilds the grid rows and
 * the shared expected and scanned totals from SharedResourcePool's receive list. Tapping rows
 * drills down into case and item grids, and the Back button walks back up those levels before
 * leaving. Init must run before DrawGrid, and the two bottom buttons swap their Click handlers
 * while the location and truck panel is shown.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;

using DorroTix;

using Data;
using AT.SAL;
using AT.Controls;
using ColumnStyle = AT.Controls.ColumnStyle;
using System.Threading;

namespace AT.UI
{
    /// <summary>
    /// Form for one receipt. It implements iResetSubscription, but ResetSubscription and the
    /// private RemoveAllSubscription are empty here, so calls to them have no effect.
    /// </summary>
    public class Receive : Base, iResetSubscription
    {
        /// <summary>
        /// One row of the case grid: a case identifier with its item code and pack size.
        /// UpdateDataEx puts only CaseID and PackSize into the grid.
        /// </summary>
        public struct ReceiveCaseLevel
        {
            public string CaseID;
            public string ItemCode;
            public string PackSize;
        }

        /// <summary>
        /// Parameterless callback used to marshal UpdateData, UpdateDataEx and UpdateDataItemInCase
        /// onto the thread that created the grids, through Control.Invoke.
        /// </summary>
        public delegate void UpdatedUI();

        private Button btnBack;
        private Button btnReceive;
        private Label lblScannedTag;

        /// <summary>
        /// Used as scratch variables. Each draw loop assigns a fresh ColumnStyle per column, so
        /// after drawing these hold only the last column created.
        /// </summary>
        private ColumnStyle myStyle;
        private ColumnStyle myStyleEx;
        private ColumnStyle myStyleItemInCase;

        /// <summary>
        /// The three grids occupy the same area below the header label, and only one is visible at
        /// a time. Row taps and btnBack_Click switch between them.
        /// </summary>
        private DataGrid mainGrid;
        private DataGrid mainGridCase;
        private DataGrid mainGridItem;

        /// <summary>
        /// Emptied or created at the end of DrawGrid.
        /// </summary>
        private List<Data.SharedResourcePool.ShipData> listShipData;

        /// <summary>
        /// The timer delays the error beep. OnError enables it, and its first tick disables it
        /// again before playing the beep.
        /// </summary>
        private DorroTix.Audio mAudio;
        private System.Windows.Forms.Timer mAudioTimer;

        /// <summary>
        /// Used here to load the detail table, validate scanned tags, and complete or cancel the
        /// selected receipt.
        /// </summary>
        private Receiving ObjReceiveASN;

        /// <summary>
        /// Maps each receive entry's trimmed ID to its index in SharedResourcePool's
        /// mReceiveDataList. UpdateData fills it and keeps the first index when IDs repeat;
        /// OnReceivingIDScanned reads it to find the entry to increment.
        /// </summary>
        public Hashtable mMapItemCodeCaseID;

        /// <summary>
        /// Set of raw barcodes already accepted on this form, stored with null values. IsTagInMap
        /// rejects any tag already present, so the same barcode is counted once.
        /// </summary>
        public Hashtable m_TagTable;
        /// <summary>
        /// Source rows for the case grid. mainGrid_MouseUp empties or creates it before
        /// UpdateDataEx copies it into objDataTableCase.
        /// </summary>
        public List<ReceiveCaseLevel> mReceiveCaseLevelList;
        /// <summary>
        /// Barcodes shown in the item grid and copied by GetCaseWithTPAssociation.
        /// OnReceivingIDScanned appends each tag it accepts.
        /// </summary>
        public List<string> mItemInCaseList;

        private System.ComponentModel.IContainer components = null;
        private Label lblShipMsg;
        private Panel panelAddShipping;
        private Label lblItemCode;
        private TextBox txtItemCode;
        private TextBox txtTruckNo;
        private Label lblTruckNo;
        private TextBox txtQty;
        private Label lblQty;
        private ComboBox comboBoxToLOC;

        /// <summary>
        /// Backing tables for the three grids. DrawGrid, DrawGridCase and DrawGridItemsInCase add
        /// the columns, and a second Columns.Add of the same name would throw, so each drawing
        /// method must run only once per table.
        /// </summary>
        DataTable objDataTable = new DataTable();
        DataTable objDataTableCase = new DataTable();
        DataTable objDataTableItemInCase = new DataTable();

        //  A DataGridTableStyle established the column headers 
        //  of the actual DataGrid and formats the data.
        readonly DataGridTableStyle objDataGridTableStyle = new DataGridTableStyle();
        /// <summary>
        /// Table styles for the case and item grids. They get one column style per matching column
        /// when those grids are first drawn.
        /// </summary>
        readonly DataGridTableStyle objDataGridTableStyleCase = new DataGridTableStyle();
        readonly DataGridTableStyle objDataGridTableStyleItem = new DataGridTableStyle();

        /// <summary>
        /// constructor initializes components and draws grids
        /// </summary>
        /// <param name="objDataTableNew"></param>
        public Receive(DataTable objDataTableNew)
            : base()
        {
            // The designer controls, including lblShipMsg, must exist before Init sizes and places
            // them.
            InitializeComponent();

            // Forces the client area to 320 by 320 after designer setup. The grids and buttons are
            // sized from the primary screen's working area instead.
            ClientSize = new Size(320, 320);

            objHeaderPanel.HeaderText.Text = "Receiving";

            // Order matters. Init creates btnBack and places lblShipMsg, and DrawGrid computes the
            // grid height and top from both. Calling DrawGrid first would throw inside its try
            // block and return false without finishing the grid.
            Init();
            // Registers this form's scan and trigger callbacks on the shared reader, creating and
            // opening the reader only if none exists yet.
            InitReader();
            DrawGrid();

            // Must exist before GetAsnDetail below, which calls it.
            ObjReceiveASN = new Receiving();

            //
            //  If null then load the ASN details.
            //
            if (objDataTableNew != null)
            {
                // A supplied table replaces the one DrawGrid bound. UpdateData rebinds mainGrid to
                // objDataTable on every refresh, so the grid follows this swap.
                objDataTable = objDataTableNew;     // Re-Establish objDataTable
            }
            else
            {
                // No table was supplied, so details are fetched for the selected receipt. If that
                // fails, objDataTable stays the table DrawGrid built.
                GetAsnDetail();
            }

            // Fills the rows and totals from the shared receive list, marshalled to the UI thread
            // if needed.
            UpdateDataGrid();
        }


        /// <summary>
        /// Replaces objDataTable with the details fetched for SharedResourcePool's selected receipt
        /// ID. Any exception, including one from a null selection, is swallowed and leaves the
        /// current table in place.
        /// </summary>
        private void GetAsnDetail()
        {
            try
            {
                //Re-Populate the data table
                objDataTable = ObjReceiveASN.GetASNDetail(Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID);
            }
            catch (Exception)
            {
            }
        }

        #region "Location and Truck No."
        /// <summary>
        /// Fills the destination combo with one DictionaryEntry per shared location: the name for
        /// display and the ID as value. An empty location list leaves the combo empty, so
        /// GetSelectedLocation later returns "0".
        /// </summary>
        private void LoadLocation()
        {
            try
            {
                comboBoxToLOC.Items.Clear();
                for (Int32 i = 0; i < Data.SharedResourcePool.Instance.mLocationList.Count; i++)
                {
                    // DisplayMember and ValueMember point at DictionaryEntry's Key and Value
                    // properties. Setting them on every pass has the same effect as setting them
                    // once.
                    comboBoxToLOC.DisplayMember = "Key";
                    comboBoxToLOC.ValueMember = "Value";
                    comboBoxToLOC.Items.Add(new DictionaryEntry(Data.SharedResourcePool.Instance.mLocationList[i].Name, Data.SharedResourcePool.Instance.mLocationList[i].ID));
                }                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the selected location's ID as text. With nothing selected, SelectedItem is null
        /// and unboxing it to DictionaryEntry throws, so the catch returns "0".
        /// </summary>
        private String GetSelectedLocation()
        {
            try
            {
                return ((System.Collections.DictionaryEntry)(comboBoxToLOC.SelectedItem)).Value.ToString();
            }
            catch (Exception)
            {
                return "0";
            }
        }
        #endregion

        /// <summary>
        /// Initializes data grid with required styles
        /// </summary>
        /// <returns>success status</returns>
        private bool DrawGrid()
        {
            try
            {
                int i;
                // Layout is suspended while the grid, its columns and its styles are built, so the
                // form is not re-laid out after each property change.
                SuspendLayout();

                //  Create a new DataGrid.
                mainGrid = new DataGrid();

                //  Set the DataGrid control's display properties--only only portions of
                //  the table will appear in the control, the user will have to scroll
                //  through the grid to view the rest of the data.
                mainGrid.RowHeadersVisible = false;
                mainGrid.ColumnHeadersVisible = true;

                // Example: with a 294-pixel working area, a 40-pixel btnBack and lblShipMsg ending
                // at 70, the grid is 294 - (40 + 70) = 184 pixels tall. It starts half a label
                // height below the label.
                mainGrid.Height = (Screen.PrimaryScreen.WorkingArea.Height) - (btnBack.Height + (lblShipMsg.Bounds.Bottom));
                mainGrid.Width = Screen.PrimaryScreen.Bounds.Width;

                mainGrid.Location = new Point(Screen.PrimaryScreen.Bounds.X, lblShipMsg.Bounds.Bottom + lblShipMsg.Bounds.Height / 2);
                this.Controls.Add(mainGrid);

                // UpdateData adds row values by position (item code, name, expected quantity,
                // scanned quantity), so this column order and those row arrays must stay aligned.
                objDataTable.Columns.Add("item_code");
                objDataTable.Columns.Add("name");
                objDataTable.Columns.Add("exp_qty");
                objDataTable.Columns.Add("scanned_qty");

                // Widths: item code gets W minus 60% of W, which is 40%, and the other three get
                // 20% each, totalling the full width. For W = 240 that is 96 + 48 + 48 + 48 = 240;
                // integer division truncates odd widths.
                for (i = 0; i < objDataTable.Columns.Count; i++)
                {
                    //  Create a new DataGridTextBoxnew 
                    //  ColumnStyle object.
                    myStyle = new ColumnStyle(i);
                    myStyle.MappingName = objDataTable.Columns[i].ColumnName;

                    if (myStyle.MappingName == "item_code")
                    {
                        myStyle.HeaderText = "Item Code";
                        myStyle.Width = mainGrid.Width - ((mainGrid.Width * 60) / 100);             // ADJUST WIDTH        
                        myStyle.NullText = "N/A";
                        // Every column subscribes the same handler, which decides per row from the
                        // shared receive list whether the row is a case.
                        myStyle.CheckCellContains += new CheckCellEventHandler(myStyle_CheckContains);
                    }

                    if (myStyle.MappingName == "name")
                    {
                        myStyle.HeaderText = "Name";
                        myStyle.Width = mainGrid.Width - ((mainGrid.Width * 80) / 100);             // ADJUST WIDTH        
                        myStyle.NullText = "N/A";
                        myStyle.CheckCellContains += new CheckCellEventHandler(myStyle_CheckContains);
                    }

                    if (myStyle.MappingName == "exp_qty")
                    {
                        myStyle.HeaderText = "EQty";
                        myStyle.Width = mainGrid.Width - ((mainGrid.Width * 80) / 100);             // ADJUST WIDTH        
                        myStyle.NullText = "0";
                        myStyle.CheckCellContains += new CheckCellEventHandler(myStyle_CheckContains);
                    }

                    if (myStyle.MappingName == "scanned_qty")
                    {
                        myStyle.HeaderText = "SQty";
                        myStyle.Width = mainGrid.Width - ((mainGrid.Width * 80) / 100);             // ADJUST WIDTH        
                        myStyle.NullText = "0";
                        myStyle.CheckCellContains += new CheckCellEventHandler(myStyle_CheckContains);
                    }
                    //Add the DataGridTableStyle instance to the GridColumnStyles.
                    objDataGridTableStyle.GridColumnStyles.Add(myStyle);
                }

                //  Remove all scrollbars from the main grid.
                foreach (Control objControl in mainGrid.Controls)
                {
                    if (objControl.GetType() == typeof(VScrollBar))
                    {
                        objControl.Width = 0;
                    }
                    if (objControl.GetType() == typeof(HScrollBar))
                    {
                        objControl.Height = 0;
                    }
                }

                mainGrid.HeaderBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                mainGrid.HeaderForeColor = Color.White;

                //  Bind the data table to the grid.
                mainGrid.DataSource = objDataTable;
                mainGrid.TableStyles.Add(objDataGridTableStyle);

                mainGrid.Refresh();
                mainGrid.Visible = true;

                //  Set up grids click event.
                mainGrid.MouseUp += new MouseEventHandler(mainGrid_MouseUp);

                ResumeLayout();

                //  Init the listShipData
                if (listShipData != null)
                {
                    listShipData.Clear();
                }
                else
                {
                    listShipData = new List<Data.SharedResourcePool.ShipData>();
                }

                // Returns false if any step threw. The constructor does not check the result.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Marks a row as meeting the style's criteria when the shared receive entry at the same
        /// index is not a case, relying on UpdateData having added rows in list order. An index
        /// past the list's end throws and is swallowed, leaving e.MeetsCriteria unchanged.
        /// </summary>
        private void myStyle_CheckContains(System.Object sender, DataGridEnableEventArgs e)
        {
            try
            {
                if (Data.SharedResourcePool.Instance.mReceiveDataList[e.Row].IsCase == false)
                {
                    e.MeetsCriteria = true;
                }
                else
                {
                    e.MeetsCriteria = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the case grid: reuses an existing control, adds the case and pack size columns at
        /// 75% and 25% of the width, binds objDataTableCase, and wires the tap handler.
        /// ExpandItemCode calls it only while mainGridCase is null, so the column additions and the
        /// MouseUp subscription happen once.
        /// </summary>
        private bool DrawGridCase()
        {
            try
            {
                Int32 i;
                SuspendLayout();

                //  Create a new DataGrid.
                if (mainGridCase == null)
                {
                    mainGridCase = new DataGrid();
                }

                //  Set the DataGrid control's display properties--only only portions of
                //  the table will appear in the control, the user will have to scroll
                //  through the grid to view the rest of the data.
                mainGridCase.RowHeadersVisible = false;
                mainGridCase.ColumnHeadersVisible = true;

                // The top is the label bottom plus half the label height, and the height is the
                // working height minus the button height minus that top. The grid therefore ends
                // exactly where the bottom buttons begin.
                mainGridCase.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, (Screen.PrimaryScreen.WorkingArea.Height) - btnBack.Height - (lblShipMsg.Bounds.Bottom + (lblShipMsg.Bounds.Height / 2)));
                mainGridCase.Location = new Point(Screen.PrimaryScreen.Bounds.X, lblShipMsg.Bounds.Bottom + (lblShipMsg.Bounds.Height / 2));
                this.Controls.Add(mainGridCase);

                objDataTableCase.Columns.Add("case");
                objDataTableCase.Columns.Add("pack_size");

                mainGridCase.DataSource = objDataTableCase;

                for (i = 0; i < objDataTableCase.Columns.Count; i++)
                {
                    //  Create a new DataGridTextBoxnew 
                    //  ColumnStyle object.
                    myStyleEx = new ColumnStyle(i);
                    myStyleEx.MappingName = objDataTableCase.Columns[i].ColumnName;

                    if (myStyleEx.MappingName == "case")
                    {
                        myStyleEx.HeaderText = "Case ID";
                        // For a 240-pixel grid: case 180 pixels, pack size 60.
                        myStyleEx.Width = (mainGridCase.Width * 75) / 100;         // ADJUST WIDTH    
                        myStyleEx.NullText = "Not Found";
                        objDataGridTableStyleCase.GridColumnStyles.Add(myStyleEx);
                    }

                    if (myStyleEx.MappingName == "pack_size")
                    {
                        myStyleEx.HeaderText = "Pack Size";
                        myStyleEx.Width = (mainGridCase.Width * 25) / 100;         // ADJUST WIDTH        
                        myStyleEx.NullText = "Not Found";
                        objDataGridTableStyleCase.GridColumnStyles.Add(myStyleEx);
                    }
                }

                //  Adjust the scrollbars of the case grid.
                foreach (Control objControl in mainGridCase.Controls)
                {
                    // Unlike mainGrid, this grid keeps a 10-pixel vertical scroll bar so long case
                    // lists can be scrolled; the horizontal bar is hidden.
                    if (objControl.GetType() == typeof(VScrollBar))
                    {
                        objControl.Width = 10;
                    }
                    if (objControl.GetType() == typeof(HScrollBar))
                    {
                        objControl.Height = 0;
                    }
                }

                mainGridCase.HeaderBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                mainGridCase.HeaderForeColor = Color.White;

                //  Bind the data table to the grid.
                mainGridCase.DataSource = objDataTableCase;
                mainGridCase.TableStyles.Add(objDataGridTableStyleCase);

                mainGridCase.Refresh();
                mainGridCase.Visible = true;

                //  Set up grids click event.
                mainGridCase.MouseUp += new MouseEventHandler(mainGridCase_MouseUp);

                ResumeLayout();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the single-column item grid the first time a case is opened, following
        /// DrawGridCase's pattern. Its column width comes from mainGridCase, which ExpandItemCode
        /// has already created before any case row can be tapped.
        /// </summary>
        private void DrawGridItemsInCase()
        {
            try
            {
                SuspendLayout();

                //  Create a new DataGrid.
                if (mainGridItem == null)
                {
                    mainGridItem = new DataGrid();
                }

                //  Set the DataGrid control's display properties--only only portions of
                //  the table will appear in the control, the user will have to scroll
                //  through the grid to view the rest of the data.
                mainGridItem.RowHeadersVisible = false;
                mainGridItem.ColumnHeadersVisible = true;

                mainGridItem.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, (Screen.PrimaryScreen.WorkingArea.Height) - btnBack.Height - (lblShipMsg.Bounds.Bottom + (lblShipMsg.Bounds.Height / 2)));
                mainGridItem.Location = new Point(Screen.PrimaryScreen.Bounds.X, lblShipMsg.Bounds.Bottom + (lblShipMsg.Bounds.Height / 2));
                this.Controls.Add(mainGridItem);

                objDataTableItemInCase.Columns.Add("item");

                mainGridItem.DataSource = objDataTableItemInCase;

                Int32 i;
                for (i = 0; i < objDataTableItemInCase.Columns.Count; i++)
                {
                    //  Create a new DataGridTextBoxnew 
                    //  ColumnStyle object.
                    myStyleItemInCase = new ColumnStyle(i);
                    myStyleItemInCase.MappingName = objDataTableItemInCase.Columns[i].ColumnName;

                    if (myStyleItemInCase.MappingName == "item")
                    {
                        myStyleItemInCase.HeaderText = "Item ID";
                        myStyleItemInCase.Width = (mainGridCase.Width * 100) / 100;         // ADJUST WIDTH    
                        myStyleItemInCase.NullText = "Not Found";
                        objDataGridTableStyleItem.GridColumnStyles.Add(myStyleItemInCase);
                    }
                }

                //  Adjust the scrollbars of the item grid.
                foreach (Control objControl in mainGridItem.Controls)
                {
                    // Vertical bar 10 pixels wide, horizontal bar 20 pixels high.
                    if (objControl.GetType() == typeof(VScrollBar))
                    {
                        objControl.Width = 10;
                    }
                    if (objControl.GetType() == typeof(HScrollBar))
                    {
                        objControl.Height = 20;
                    }
                }

                mainGridItem.HeaderBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                mainGridItem.HeaderForeColor = Color.White;

                mainGridItem.TableStyles.Add(objDataGridTableStyleItem);

                mainGridItem.Refresh();
                mainGridItem.Visible = true;

                ResumeLayout();
            }
            catch (Exception)
            {
            }
        }

        #region "Data grid mouse event"

        /// <summary>
        /// Opens the case level for a tapped receive entry. HitTest returns a negative row for taps
        /// on headers or empty space, and those are ignored. The entry is taken at the grid's
        /// CurrentRowIndex, and entries without an item code are skipped.
        /// </summary>
        private void mainGrid_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                DataGrid objDataGrid = (DataGrid)sender;

                if (objDataGrid.HitTest(e.X, e.Y).Row < 0)
                {
                    return;
                }

                Int32 rowPos = 0;
                rowPos = e.Y / this.mainGrid.PreferredRowHeight;

                if (Data.SharedResourcePool.Instance.mReceiveDataList[objDataGrid.CurrentRowIndex].ItemCode == null)
                {
                    return;
                }

                // Resets the case list before the case grid is shown, so UpdateDataEx does not
                // list cases from a previously opened row.
                if (mReceiveCaseLevelList != null)
                {
                    mReceiveCaseLevelList.Clear();
                }
                else
                {
                    mReceiveCaseLevelList = new List<ReceiveCaseLevel>();
                }

                // While drilled in, btnBack spans the full width and Complete is hidden.
                // btnBack_Click restores both when returning to mainGrid.
                btnBack.Width = Screen.PrimaryScreen.WorkingArea.Width;
                this.btnReceive.Visible = false;

                ExpandItemCode(Data.SharedResourcePool.Instance.mReceiveDataList[objDataGrid.CurrentRowIndex].ItemCode);
                // The header shows the entry's name while its cases are listed.
                lblShipMsg.Text = Data.SharedResourcePool.Instance.mReceiveDataList[objDataGrid.CurrentRowIndex].Name;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern one level down. A tapped case row clears the item list, hides Complete,
        /// shows the item grid and puts the case ID in the header in a 9-point regular font, which
        /// btnBack_Click restores to 10-point bold.
        /// </summary>
        private void mainGridCase_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                DataGrid objDataGrid = (DataGrid)sender;
                if (objDataGrid.HitTest(e.X, e.Y).Row < 0)
                {
                    return;
                }
                Int32 rowPos = 0;
                rowPos = e.Y / this.mainGrid.PreferredRowHeight;
                // The index comes from CurrentRowIndex into mReceiveCaseLevelList. An empty list
                // or an out-of-range index throws, and the catch ignores the tap.
                if (mReceiveCaseLevelList[objDataGrid.CurrentRowIndex].CaseID == null)
                {
                    return;
                }
                //  If this sub list is not null then empty it.
                if (mItemInCaseList != null)
                {
                    mItemInCaseList.Clear();
                }
                //  If null then initalize the list.
                else
                {
                    mItemInCaseList = new List<string>();
                }
                btnBack.Width = Screen.PrimaryScreen.WorkingArea.Width;
                this.btnReceive.Visible = false;
                ExpandCaseID(mReceiveCaseLevelList[objDataGrid.CurrentRowIndex].CaseID);
                lblShipMsg.Text = mReceiveCaseLevelList[objDataGrid.CurrentRowIndex].CaseID;
                lblShipMsg.Font = new Font("Tahoma", 9f, FontStyle.Regular);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Swaps mainGrid for the case grid, drawing it on first use, then refills its rows from
        /// mReceiveCaseLevelList.
        /// </summary>
        private void ExpandItemCode(string str)
        {
            try
            {
                //  Hide main grid
                this.mainGrid.Visible = false;
                //Init Case Grid
                if (mainGridCase == null)
                {
                    DrawGridCase(); // Re-establish Case Grid View
                }
                //  Show case grid control
                this.mainGridCase.Visible = true;

                this.UpdateDataGridCase();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hides both upper grids and shows the item grid, creating it on first use, then fills it
        /// from mItemInCaseList.
        /// </summary>
        private void ExpandCaseID(string strCaseID)
        {
            try
            {
                //  Hide main grid.
                this.mainGrid.Visible = false;

                //  Hide case grid.
                this.mainGridCase.Visible = false;

                if (mainGridItem == null)
                {
                    DrawGridItemsInCase();
                }

                //  Show item grid
                this.mainGridItem.Visible = true;

                //  Update Data Grid View
                this.UpdateDataGridItem();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refreshes the case grid on the thread that owns it. Control.Invoke blocks the caller
        /// until UpdateDataEx has run there.
        /// </summary>
        public void UpdateDataGridCase()
        {
            try
            {
                //  The DataGrid controls can't be updated from any thread but the one which was used to build them.
                if (this.mainGridCase.InvokeRequired)
                {
                    //  So ask the grid control to invoke another delegate to achieve that.
                    //  Invoke() method goes through the window to cause the set properties
                    //  and update the values back in the grid in the text field.
                    this.mainGridCase.Invoke((UpdatedUI)UpdateDataEx);
                }
                else
                {
                    UpdateDataEx();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same as UpdateDataGridCase, for the item grid and UpdateDataItemInCase.
        /// </summary>
        public void UpdateDataGridItem()
        {
            try
            {
                //  The DataGrid controls can't be updated from any thread but the one which was used to build them.
                if (this.mainGridItem.InvokeRequired)
                {
                    //  So ask the grid control to invoke another delegate to achieve that.
                    //  Invoke() method goes through the window to cause the set properties
                    //  and update the values back in the grid in the text field.
                    this.mainGridItem.Invoke((UpdatedUI)UpdateDataItemInCase);
                }
                else
                {
                    UpdateDataItemInCase();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds objDataTableCase from scratch, one row per ReceiveCaseLevel with CaseID and
        /// PackSize in column order. A null list throws after the clear and leaves the table empty.
        /// </summary>
        private void UpdateDataEx()
        {
            try
            {
                objDataTableCase.Rows.Clear();

                mainGridCase.DataSource = objDataTableCase;

                Int32 i;
                for (i = 0; i < mReceiveCaseLevelList.Count; i++)
                {
                    objDataTableCase.Rows.Add(new Object[] { (mReceiveCaseLevelList[i].CaseID), (mReceiveCaseLevelList[i].PackSize) });
                }

                mainGridCase.Refresh();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the item table with one row per barcode in mItemInCaseList, in list order.
        /// </summary>
        private void UpdateDataItemInCase()
        {
            try
            {
                objDataTableItemInCase.Rows.Clear();

                mainGridItem.DataSource = objDataTableItemInCase;

                Int32 i;
                for (i = 0; i < mItemInCaseList.Count; i++)
                {
                    objDataTableItemInCase.Rows.Add(new Object[] { mItemInCaseList[i] });
                }

                mainGridItem.Refresh();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Recomputes rows, both ID-to-index maps and the shared totals from SharedResourcePool's
        /// mReceiveDataList. Totals restart at zero, so they reflect the list rather than earlier
        /// increments. Example: entries with EQty "5" and "3" and SQty "2" and "0" give intEQty 8
        /// and intSQty 2. A quantity that is not an integer makes Int32.Parse throw, which stops
        /// the loop with totals covering only earlier entries.
        /// </summary>
        private void UpdateData()
        {
            try
            {
                objDataTable.Rows.Clear();

                // Rebinds on every refresh, because the constructor may have replaced objDataTable
                // after DrawGrid first bound it.
                mainGrid.DataSource = objDataTable;

                Data.SharedResourcePool.Instance.intEQty = 0;
                Data.SharedResourcePool.Instance.intSQty = 0;

                // The scan prompt is restored only for an open receipt; for a completed one, Init
                // left the receipt ID in the header.
                if (!Data.SharedResourcePool.Instance.mSelectedReceiveTP.Completed)
                {
                    ResetHeaderMsg();
                }

                for (Int32 i = 0; i < Data.SharedResourcePool.Instance.mReceiveDataList.Count; i++)
                {
                    objDataTable.Rows.Add(new Object[] { (Data.SharedResourcePool.Instance.mReceiveDataList[i].ItemCode), (Data.SharedResourcePool.Instance.mReceiveDataList[i].Name), (Data.SharedResourcePool.Instance.mReceiveDataList[i].EQty), (Data.SharedResourcePool.Instance.mReceiveDataList[i].SQty) });

                    //  Don't add duplicate items.
                    if (!mMapItemCodeCaseID.Contains(Data.SharedResourcePool.Instance.mReceiveDataList[i].ID.Trim()))
                    {
                        mMapItemCodeCaseID.Add(Data.SharedResourcePool.Instance.mReceiveDataList[i].ID.Trim(), i);
                    }

                    // The shared objTable gets the same entries but is not cleared here, so an ID
                    // already present keeps the index it was first stored with.
                    if (!Data.SharedResourcePool.Instance.objTable.Contains(Data.SharedResourcePool.Instance.mReceiveDataList[i].ID.Trim()))
                    {
                        Data.SharedResourcePool.Instance.objTable.Add(Data.SharedResourcePool.Instance.mReceiveDataList[i].ID.Trim(), i);
                    }
                    // Quantities are stored as strings and parsed into the running totals that
                    // OnBarcodeScanned and btnReceive_Click compare.
                    Data.SharedResourcePool.Instance.intSQty = Data.SharedResourcePool.Instance.intSQty + Int32.Parse(Data.SharedResourcePool.Instance.mReceiveDataList[i].SQty);
                    Data.SharedResourcePool.Instance.intEQty = Data.SharedResourcePool.Instance.intEQty + Int32.Parse(Data.SharedResourcePool.Instance.mReceiveDataList[i].EQty);
                }
                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shows the panel that asks for destination location and truck number over mainGrid, and
        /// repurposes the bottom buttons: btnBack becomes OK and btnReceive becomes Cancel.
        /// Removing a handler with a new delegate works because delegates for the same method on
        /// the same instance compare equal. ResetAddShipPanel performs the reverse swap.
        /// </summary>
        private void GetLocationAndTruckNo()
        {
            try
            {
                SuspendLayout();

                // The panel starts one grid row below the grid's top, so the header row stays
                // visible, and is one row shorter than the grid.
                this.panelAddShipping.Location = new Point(Screen.PrimaryScreen.Bounds.X, this.mainGrid.Bounds.Y + this.mainGrid.PreferredRowHeight);
                this.panelAddShipping.Name = "panelAddShipping";
                this.panelAddShipping.Size = new System.Drawing.Size(Screen.PrimaryScreen.WorkingArea.Width, this.mainGrid.Height - this.mainGrid.PreferredRowHeight);
                this.panelAddShipping.BackColor = Color.Beige;

                // 
                // comboBoxToLOC
                // 
                this.comboBoxToLOC.Width = this.txtItemCode.Width;
                panelAddShipping.Controls.Add(this.comboBoxToLOC);

                // 
                // txtTruckNo
                // 
                this.panelAddShipping.Controls.Add(this.txtTruckNo);

                //
                // lblTruckNo
                //
                this.panelAddShipping.Controls.Add(this.lblTruckNo);

                // 
                // lblItemCode
                // 
                this.panelAddShipping.Controls.Add(this.lblItemCode);

                // Controls are stacked at panel left + 30, each placed a third of the previous
                // control's height below it. Example: with lblItemCode 16 high at y = 16, its
                // bottom is 32 and the combo goes to 32 + 16/3 = 37.
                this.lblItemCode.Location = new Point(this.panelAddShipping.Bounds.Left + 30, lblItemCode.Height);
                this.comboBoxToLOC.Location = new Point(this.panelAddShipping.Bounds.Left + 30, lblItemCode.Bounds.Bottom + lblItemCode.Bounds.Height / 3);

                this.lblTruckNo.Location = new Point(this.panelAddShipping.Bounds.Left + 30, comboBoxToLOC.Bounds.Bottom + comboBoxToLOC.Bounds.Height / 3);
                this.txtTruckNo.Location = new Point(this.panelAddShipping.Bounds.Left + 30, lblTruckNo.Bounds.Bottom + lblTruckNo.Bounds.Height / 3);
                

                // Until ResetAddShipPanel runs, btnBack acts as OK and btnReceive acts as Cancel.
                this.btnBack.Text = "OK";
                this.btnBack.Click -= new System.EventHandler(this.btnBack_Click);
                this.btnBack.Click += new System.EventHandler(this.btnOK_Click);

                this.btnReceive.Text = "Cancel";
                this.btnReceive.Click -= new System.EventHandler(this.btnReceive_Click);
                this.btnReceive.Click += new System.EventHandler(this.btnCancel_Click);

                // Added to Controls each time it is shown. ResetAddShipPanel and OnTriggerPressed
                // remove it again.
                this.Controls.Add(this.panelAddShipping);
                this.panelAddShipping.BringToFront();
                this.panelAddShipping.Show();

                ResumeLayout();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Builds the bottom buttons and the scanned-tag label in code, sizes the header label, and
        /// prepares the tracking collections. A completed receipt or a joined transaction gets a
        /// full-width btnBack and no Complete button; otherwise the two buttons split the width.
        /// InitList runs last and creates mMapItemCodeCaseID, which UpdateData needs.
        /// </summary>
        private void Init()
        {
            try
            {
                objHeaderPanel.Width = Screen.PrimaryScreen.WorkingArea.Width;

                SuspendLayout();

                this.mAudio = new DorroTix.Audio();
                this.mAudioTimer = new System.Windows.Forms.Timer();

                btnBack = new Button();
                btnReceive = new Button();
                lblScannedTag = new Label();

                // The header is reset first, then replaced by the receipt ID if the receipt is
                // completed.
                ResetHeaderMsg();

                if (Data.SharedResourcePool.Instance.mSelectedReceiveTP.Completed)
                {
                    lblShipMsg.Text = Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID;
                }

                lblShipMsg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
                lblShipMsg.Size = new System.Drawing.Size(Screen.PrimaryScreen.WorkingArea.Width, Data.SharedResourcePool.HeightLbl);
                lblShipMsg.Location = new Point(Screen.PrimaryScreen.Bounds.X, objHeaderPanel.Bounds.Bottom + lblShipMsg.Bounds.Height / 2);

                btnBack.BackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                btnBack.ForeColor = Data.SharedResourcePool.Instance.ThemeTextColor;
                btnBack.Name = "btnBack";
                if ((Data.SharedResourcePool.Instance.mSelectedReceiveTP.Completed) || (Data.SharedResourcePool.Instance.mJoinTransaction))
                {
                    btnBack.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, Data.SharedResourcePool.HeightBtn);
                }
                else
                {
                    btnBack.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width / 2, Data.SharedResourcePool.HeightBtn);
                }
                btnBack.TabIndex = 5;
                // Both buttons sit on the working area's bottom edge. btnReceive starts where
                // btnBack ends, e.g. x = 160 for a 320-wide working area.
                btnBack.Location = new Point(Screen.PrimaryScreen.Bounds.Location.X, (Screen.PrimaryScreen.WorkingArea.Height) - btnBack.Height);
                btnBack.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
                btnBack.Text = "Cancel";
                btnBack.Click += new EventHandler(btnBack_Click);

                btnReceive.BackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                btnReceive.ForeColor = Data.SharedResourcePool.Instance.ThemeTextColor;
                btnReceive.Name = "btnSubmit";
                btnReceive.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width / 2, Data.SharedResourcePool.HeightBtn);
                btnReceive.TabIndex = 4;
                btnReceive.Text = "Complete";
                btnReceive.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
                btnReceive.Click += new EventHandler(btnReceive_Click);
                btnReceive.Location = new Point(Screen.PrimaryScreen.Bounds.X + this.btnBack.Size.Width, (Screen.PrimaryScreen.WorkingArea.Height) - btnReceive.Height);


                lblScannedTag.Font = new Font("Tahoma", 13F, FontStyle.Bold);
                lblScannedTag.ForeColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                lblScannedTag.Name = "lblScannedTag";
                lblScannedTag.Size = new Size(240, Data.SharedResourcePool.HeightLbl);
                lblScannedTag.Text = string.Empty;
                lblScannedTag.TextAlign = System.Drawing.ContentAlignment.TopCenter;



                this.Controls.Add(lblShipMsg);
                this.Controls.Add(btnBack);
                // Same condition as the half-width btnBack, so the two buttons either share the
                // bottom row or btnBack fills it alone.
                if ((!Data.SharedResourcePool.Instance.mSelectedReceiveTP.Completed) && (!Data.SharedResourcePool.Instance.mJoinTransaction))
                {
                    this.Controls.Add(btnReceive);
                }

                ResumeLayout();

                InitList();
            }
            catch (Exception)
            { 
            }
        }

        /// <summary>
        /// Restores the scan prompt in 10-point bold. UpdateData calls it on every refresh of an
        /// open receipt, which overwrites any drill-down text in the header.
        /// </summary>
        private void ResetHeaderMsg()
        {
            try
            {
                lblShipMsg.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
                lblShipMsg.Text = "Scan Barcode of Container.";
            }
            catch (Exception)
            { 
            }
        }
        /// <summary>
        /// Empties the three collections when they exist and creates them otherwise, so later code
        /// can use them without null checks. Unlike most methods here, it has no try block.
        /// </summary>
        private void InitList()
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
        /// Creates, opens and starts the shared reader only when none exists; otherwise the
        /// existing reader is reused. Attenuation and both callbacks are set on every call, which
        /// is how OnReceivingIDScannedEx restores the callbacks after OnError cleared them. If the
        /// configured attenuation is not an integer, Convert.ToInt32 throws and the callbacks are
        /// not registered.
        /// </summary>
        private void InitReader()
        {
            try
            {
                if (Data.SharedResourcePool.Instance.mBarCodeReader == null)
                {
                    Data.SharedResourcePool.Instance.mBarCodeReader = new TelbenoSymbolBarcodeReader();
                    Data.SharedResourcePool.Instance.mBarCodeReader.Open();
                    Data.SharedResourcePool.Instance.mBarCodeReader.DoScan = true;
                    Data.SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
                }

                //  Set Attenuation.
                Data.SharedResourcePool.Instance.mBarCodeReader.Attenuation = Convert.ToInt32(Data.SharedResourcePool.Instance.ConfigManager.ReadAttenuation);

                //  Use this CallbackFunc for returning tags scanned.
                Data.SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(new Reader.CallbackFunc(this.OnBarcodeScanned));           // Barcode information

                //  Use OnTriggerPressed for Start reading and success.
                Data.SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(OnTriggerPressed);                                      // Trigger event

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Detaches this form's callbacks and stops scanning without closing or releasing the
        /// shared reader, so InitReader can reuse it. OnTriggerPressed sets DoScan back to true.
        /// </summary>
        public void FreeReaderEx()
        {
            try
            {
                Data.SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(null);
                Data.SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(null);
                Data.SharedResourcePool.Instance.mBarCodeReader.DoScan = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Triggered when barcode has been read.
        /// </summary>
        /// <param name="tags"></param>
        private void OnBarcodeScanned(string[] tags)
        {
            try
            {
                // Only the first tag is used, and it is stored in SharedResourcePool.RawTag. An
                // empty array throws, and the scan is ignored.
                Data.SharedResourcePool.Instance.RawTag = tags[0];

                // A completed receipt ignores scans silently; a barcode this form already accepted
                // is rejected with a message from IsTagInMap.
                if (this.IsTagInMap(Data.SharedResourcePool.Instance.RawTag) || Data.SharedResourcePool.Instance.mSelectedReceiveTP.Completed)
                {
                    return;
                }

                if (Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID != null)
                {
                    // Limit check on the shared totals. Example: with 10 expected and 10 scanned,
                    // a further scan shows the limit message and is never validated.
                    if (Data.SharedResourcePool.Instance.intSQty == Data.SharedResourcePool.Instance.intEQty)
                    {
                        MessageBox.Show("You have reached the expected limit.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        return;
                    }
                }
                this.OnReceivingIDScannedEx(Data.SharedResourcePool.Instance.RawTag);
                                
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Checks membership under the table's SyncRoot lock. The message box is shown after the
        /// lock is released, so the lock is not held while the dialog waits. A null table throws
        /// and the tag counts as not scanned.
        /// </summary>
        private bool IsTagInMap(String strTagID)
        {
            try
            {
                lock (m_TagTable.SyncRoot)
                {
                    if (m_TagTable.ContainsKey(strTagID) == false)
                    {
                        return false;
                    }
                }
                MessageBox.Show("Item already scanned!\n\nPlease scan diffrent item.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Validates a raw barcode through getTagDataEx. On success, the grid and totals are
        /// rebuilt and the barcode is recorded so repeats are rejected. On failure, the error beep
        /// is queued, the callbacks are detached, the shared error text or a generic prompt is
        /// shown, and InitReader re-registers the callbacks.
        /// </summary>
        private void OnReceivingIDScannedEx(String strRawTag)
        {
            try
            {
                //  Validate tags
                if (ObjReceiveASN.getTagDataEx(strRawTag) == true)
                {
                    UpdateData();
                    // Recorded after UpdateData. UpdateData swallows its own exceptions, so this
                    // line still runs if the refresh fails.
                    m_TagTable.Add(strRawTag, null);
                }
                else
                {
                    OnError();
                    //  Show error and wait for retry.
                    if (!string.IsNullOrEmpty(Data.SharedResourcePool.Instance.Error))                         //  If the cloud is not configured or something went wrong..
                    {
                        MessageBox.Show(Data.SharedResourcePool.Instance.Error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        MessageBox.Show("Please scan valid barcode");                               //  No need to relate it to RFID...this is barcode scan project.
                    }

                    // Scanning stays off, because FreeReaderEx set DoScan to false and InitReader
                    // enables it only when creating a new reader. The next trigger press turns it
                    // back on.
                    this.InitReader();                                                              //  Call Initreader to keep it up and running
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts the one-shot beep timer and detaches the reader. Removing the tick handler before
        /// adding it keeps a single subscription however many errors occur.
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

        /// <summary>
        /// The tick disables the timer before beeping, so each OnError leads to one PlayBeepEx
        /// call.
        /// </summary>
        private void mAudioTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                mAudioTimer.Enabled = false;
                mAudio.PlayBeepEx(3, 2000, 4000);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Counts one unit per validated tag. The entry's index is looked up by mSelectedShipType
        /// in mMapItemCodeCaseID, and its SQty is incremented unless it already equals EQty.
        /// Example: EQty "5" and SQty "3" become SQty "4", and the tag is appended to
        /// mItemInCaseList and recorded in m_TagTable. A key missing from the map does nothing.
        /// </summary>
        private void OnReceivingIDScanned(String strRawTag)
        {
            try
            {
                //  Validate tags
                if (ObjReceiveASN.getTagData(strRawTag) == true)
                {
                    //If the item code is scanned and is in the mMapItemCodeCaseID add it.
                    if (mMapItemCodeCaseID.Contains(Data.SharedResourcePool.Instance.mSelectedShipType))
                    {
                        Int32 intIndex = Int32.Parse(mMapItemCodeCaseID[Data.SharedResourcePool.Instance.mSelectedShipType].ToString());

                        Data.SharedResourcePool.ShipData data = Data.SharedResourcePool.Instance.mReceiveDataList[intIndex];

                        Int32 intSQty = Int32.Parse(data.SQty);
                        // Compares the quantity strings, not parsed numbers.
                        if (data.EQty != data.SQty)
                        {
                            intSQty = intSQty + 1;

                            data.SQty = intSQty.ToString();

                            Data.SharedResourcePool.Instance.mReceiveDataList[intIndex] = data;

                            // UpdateData below resets and re-sums the totals from the list, so the
                            // entry stored back at intIndex is what the new total reflects.
                            Data.SharedResourcePool.Instance.intSQty++;
                            //update the datagrid
                            UpdateData();
                            //update the item In cases mItemInCaseList
                            mItemInCaseList.Add(strRawTag);

                            // Save the tag in Hashtable.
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
                    //  Show error and wait for retry.
                    if (Data.SharedResourcePool.Instance.Error != string.Empty)                                 //  If the cloud is not configured or something went wrong..
                    {
                        MessageBox.Show(Data.SharedResourcePool.Instance.Error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        MessageBox.Show("Please scan valid barcode");                               //  No need to relate it to RFID...this is barcode scan project.
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For trigger state 0xFF00, removes the location panel if it is shown, then reopens and
        /// restarts the scanner, which turns DoScan back on after FreeReaderEx. Other states are
        /// ignored.
        /// </summary>
        private void OnTriggerPressed(int intTriggerState)
        {
            try
            {
                if (intTriggerState == 0xFF00)
                {
                    this.Controls.Remove(this.panelAddShipping);

                    Data.SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
                    Data.SharedResourcePool.Instance.mBarCodeReader.DoScan = true;
                    Data.SharedResourcePool.Instance.mBarCodeReader.StartScan();
                }
            }
            catch (Exception)
            {
            }
        }

        #region "Build list of items for this case"

        /// <summary>
        /// Builds a request table with the receipt ID, the shared expected total as casecount, and
        /// an ArrayList copy of the scanned barcodes. Because it is a copy, later changes to
        /// mItemInCaseList do not alter the returned table.
        /// </summary>
        private Hashtable GetCaseWithTPAssociation()
        {
            try
            {
                ArrayList arrlist = new ArrayList();
                for (int i = 0; i < mItemInCaseList.Count; i++)
                {
                    arrlist.Add(mItemInCaseList[i]);
                }

                Hashtable dicreqdetail = new Hashtable();
                dicreqdetail.Add("asnid", Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID);
                dicreqdetail.Add("casecount", Data.SharedResourcePool.Instance.intEQty);
                dicreqdetail.Add("casebarcodes", arrlist);

                return dicreqdetail;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Completes the receipt in stages. An empty receive list stops with a warning. A mismatch
        /// asks for confirmation showing expected minus scanned, e.g. 12 expected and 9 scanned
        /// shows (3), with No as the default. If the destination or vehicle number is still null,
        /// the location panel is shown and the button must be pressed again after OK; otherwise
        /// CompleteEx runs, and on success the totals are cleared and the form navigates away.
        /// </summary>
        private void btnReceive_Click(object sender, EventArgs e)
        {
            try
            {
                if (Data.SharedResourcePool.Instance.mReceiveDataList.Count <= 0)
                {
                    MessageBox.Show("No items to receive.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return;
                }

                if (Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID != null)
                {
                    if (Data.SharedResourcePool.Instance.intSQty != Data.SharedResourcePool.Instance.intEQty)
                    {
                        DialogResult result = MessageBox.Show("Quantity mismatch! (" + (Data.SharedResourcePool.Instance.intEQty - Data.SharedResourcePool.Instance.intSQty).ToString() + ")" + "\n" + "\n" + "Are you sure you want to complete..", "Message",
                                               MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (result == DialogResult.No)
                        {
                            return;
                        }
                    }
                }

                if (Data.SharedResourcePool.Instance.mSelectedReceiveTP.DestinationLocID == null || Data.SharedResourcePool.Instance.mSelectedReceiveTP.VehicleNo == null)
                {
                    LoadLocation();
                    GetLocationAndTruckNo();
                }
                else
                {
                    // The receipt ID is sent with every occurrence of MATCHCHARASN removed.
                    if (ObjReceiveASN.CompleteEx(Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID.Replace(Data.SharedResourcePool.MATCHCHARASN, "")) == false)
                    {
                        MessageBox.Show("Current transaction faied.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        Data.SharedResourcePool.Instance.intSQty = 0;
                        Data.SharedResourcePool.Instance.intEQty = 0;

                        this.RemoveAllSubscription();
                        this.FreeReaderEx();

                        this.NavigateToNextFrm();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Accepts the panel only when the truck number box is not empty. The trimmed text and the
        /// selected location ID, or "0" when none is chosen, are stored on the selected receipt
        /// before the panel closes.
        /// </summary>
        private void btnOK_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (this.txtTruckNo.Text != string.Empty)
                {
                    Data.SharedResourcePool.Instance.mSelectedReceiveTP.VehicleNo = this.txtTruckNo.Text.Trim();

                    Data.SharedResourcePool.Instance.mSelectedReceiveTP.DestinationLocID = GetSelectedLocation();
                    ResetAddShipPanel();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the panel inputs, removes the panel and restores the button roles under the
        /// labels Back and Submit. The handler removal mirrors GetLocationAndTruckNo, so each
        /// button keeps a single Click handler.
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

                this.btnReceive.Text = "Submit";
                this.btnReceive.Click -= new System.EventHandler(this.btnCancel_Click);
                this.btnReceive.Click += new System.EventHandler(this.btnReceive_Click);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Closes the panel without storing location or truck. The totals are zeroed first, then
        /// UpdateData recomputes them from the receive list.
        /// </summary>
        private void btnCancel_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                Data.SharedResourcePool.Instance.intSQty = 0;
                Data.SharedResourcePool.Instance.intEQty = 0;

                ResetAddShipPanel();
                UpdateData();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Navigates to the receipt list without btnBack_Click's save or cancel prompts.
        /// </summary>
        public void OnClose()
        {
            try
            {
                this.RemoveAllSubscription();
                NavigateToNextFrm();
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Dispose all before showing next form
        /// </summary>
        private void NavigateToNextFrm()
        {
            try
            {
                // Releases the audio player and timer, disposes and closes this form, then opens
                // SelectReceiveASN. An exception stops the sequence at the failing step.
                mAudio.Dispose();
                mAudioTimer.Dispose();
                base.Dispose(true);
                base.Close();
                Process.GetCurrentProcess().Dispose();
                Process.GetCurrentProcess().Close();

                //  Go to SelectReceiveASN
                SelectReceiveASN objSelectReceiveASN = new SelectReceiveASN();
                objSelectReceiveASN.Show();
            }
            catch (Exception)
            {
            }
            return;
        }

        /// <summary>
        /// Works as a three-level back button. From the item grid it returns to the case grid; from
        /// the case grid it returns to mainGrid with the Complete button restored; from mainGrid it
        /// leaves the form. Leaving an open receipt with scans asks whether to save, or whether to
        /// leave when joined. No on the join prompt stays on the form, No otherwise cancels through
        /// CleanUP("0"), and Yes keeps the work through CleanUP("1").
        /// </summary>
        private void btnBack_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (mainGridItem != null && mainGridItem.Visible == true)
                {
                    mainGridItem.Visible = false;

                    this.lblShipMsg.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
                    this.lblShipMsg.Text = "Select item to see details.";

                    mainGridCase.Enabled = true;
                    mainGridCase.Visible = true;
                    return;
                }
                else if (mainGridCase != null && mainGridCase.Visible == true)
                {
                    mainGridCase.Visible = false;

                    lblShipMsg.Text = "Select item to see details.";

                    if (!Data.SharedResourcePool.Instance.mSelectedReceiveTP.Completed)
                    {
                        // Half width only for an open receipt, matching Init's layout.
                        btnBack.Width = Screen.PrimaryScreen.WorkingArea.Width / 2;
                    }
                    this.btnReceive.Visible = true;

                    mainGrid.Enabled = true;
                    mainGrid.Visible = true;
                    return;
                }

                if (Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID != null)
                {
                    if (!Data.SharedResourcePool.Instance.mSelectedReceiveTP.Completed)
                    {
                        if (Data.SharedResourcePool.Instance.intSQty > 0)
                        {
                            DialogResult result = new DialogResult();
                            if (Data.SharedResourcePool.Instance.mJoinTransaction)
                            {
                                result = MessageBox.Show("Do you want to leave the operation ?", "Message",
                                                 MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                            }
                            else
                            {
                                result = MessageBox.Show("Do you want to save the operation ?", "Message",
                                                  MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                            }

                            switch (result)
                            {
                                case DialogResult.No:

                                    if (Data.SharedResourcePool.Instance.mJoinTransaction)
                                    {
                                        return;
                                    }
                                    CleanUP("0");

                                    break;

                                case DialogResult.Yes:

                                    CleanUP("1");

                                    break;
                            }
                        }
                        else
                        {
                            // beign here : clean up for update mSqty loop.
                            Data.SharedResourcePool.Instance.intSQty = 0;
                            // No prompt is shown when nothing has been scanned; the receipt is
                            // cancelled directly.
                            CleanUP("0");
                            // end here : clean up for update mSqty loop.
                        }
                    }
                    else
                    {
                        CleanUP("0");
                    }
                }
                else
                {
                    CleanUP("0");
                }
            }
            catch (Exception)
            {
            }
            return;
        }

        /// <summary>
        /// Ends the join state in both branches. Only a non-joined session whose flag is not "1"
        /// cancels the receipt. The reader callbacks are then detached and the form navigates away.
        /// Example: CleanUP("1") keeps the receipt, while CleanUP("0") cancels it unless the
        /// session was joined.
        /// </summary>
        private void CleanUP(string str)
        {
            try
            {
                if (Data.SharedResourcePool.Instance.mJoinTransaction)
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
                        //  Remove TP and Shipping which is in progress.
                        ObjReceiveASN.Cancel(Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID);
                    }
                }

                // Free reader.
                FreeReaderEx();

                NavigateToNextFrm();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When the session is joined, asks whether to join. No clears the join state and navigates
        /// away; Yes copies ContextReturnID into ContextID. Returns true unless an exception
        /// escapes the prompt handling, including when no join is pending.
        /// </summary>
        private bool JoinTransaction()
        {
            try
            {
                if (Data.SharedResourcePool.Instance.mJoinTransaction)
                {
                    DialogResult result = new DialogResult();
                    result = MessageBox.Show("This transction is started by another user.\n\nWant to join?", "Confirm",
                                          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                    switch (result)
                    {
                        case DialogResult.No:
                            Data.SharedResourcePool.Instance.mJoinTransaction = false;
                            Data.SharedResourcePool.Instance.ContextReturnID = string.Empty;

                            NavigateToNextFrm();

                            break;

                        case DialogResult.Yes:

                            OnJoinTransaction();

                            break;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Joins the transaction
        /// </summary>
        private void OnJoinTransaction()
        {
            try
            {
                Data.SharedResourcePool.Instance.ContextID = Data.SharedResourcePool.Instance.ContextReturnID;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Updates data grid
        /// </summary>
        public void UpdateDataGrid()
        {
            // Runs UpdateData on the thread that created mainGrid. Callers on other threads use
            // this rather than UpdateData directly.
            try
            {
                //  The DataGrid controls can't be updated from any thread but the one which was used to build them.
                if (this.mainGrid.InvokeRequired)
                {   
                    //  So ask the grid control to invoke another delegate to achieve that.
                    //  Invoke() method goes through the window to cause the set properties
                    //  and update the values back in the grid in the text field.
                    this.mainGrid.Invoke(new UpdatedUI(UpdateData));
                }
                else
                {
                    UpdateData();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Empty, so the calls from btnReceive_Click, OnClose and the success path of completion
        /// have no effect.
        /// </summary>
        private void RemoveAllSubscription()
        {

        }

        /// <summary>
        /// Empty implementation of the interface member.
        /// </summary>
        public void ResetSubscription()
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container when disposing; the base form then disposes its
            // child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup for the header label and the location and truck panel controls. The
        /// panel's 100 by 100 size at the origin is overwritten by GetLocationAndTruckNo. Only
        /// lblShipMsg is added to the form here; the other controls are added to the panel later.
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
            this.lblShipMsg.Name = "lblShipCode";
            this.lblShipMsg.Size = new System.Drawing.Size(314, 20);
            this.lblShipMsg.Text = "Scan barcode on shipping form";
            this.lblShipMsg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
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
            this.lblItemCode.Text = "From Location";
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
            this.lblTruckNo.Name = "lblVolume";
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
            // Receive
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
    }
}
