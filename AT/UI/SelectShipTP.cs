/*
 * Shows the shipping transport permits held in SharedResourcePool.mShipTPList one page at a time
 * in a grid, and records the row the user taps as the selected permit before opening the Ship
 * form. The constructor runs Init, then DrawGrid, then asks Shipping for the list and calls
 * UpdateData; DrawGrid sizes the grid from btnBack and lblSelectTP, so Init must come first. The
 * page index lives in SharedResourcePool.mPageIndex and is shared with other code, while the page
 * size is recomputed from the grid height on each PageSize call. The cell style callbacks and the
 * tap handler turn a visible row into a list index as mPageIndex * PageSize() + row. A tap starts
 * a 500 ms timer whose tick closes this form and shows Ship.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using AT.Controls;
using Data;
using AT.SAL;
namespace AT.UI
{
    public class SelectShipTP : AT.UI.Base, iResetSubscription
    {
        #region "Declaration"

        private Button btnBack;
        private Button btnNext;
        private Button btnBackNav;
        private Button btnNextNav;
        /// <summary>
        /// Holds only the rows of the current page, in the column order tp_id, to_location,
        /// truck_no that DrawGrid creates.
        /// </summary>
        System.Data.DataTable objDataTable;
        AT.Controls.ColumnStyle myStyle;
        DataGridTableStyle objDataGridTableStyle;
        DataGrid mainGrid;
        AT.SAL.Shipping objShipTP;
        /// <summary>
        /// Delays the move to the Ship form until after a grid tap has been handled; Init creates
        /// it and a row tap enables it.
        /// </summary>
        private Timer objNavTimer;
        /// <summary>
        /// Delegate used by UpdateDataGrid to run UpdateData on the grid's UI thread.
        /// </summary>
        int countPendingIndex;
        private Label lblSelectTP;
        
        // Required designer variable.
        private System.ComponentModel.IContainer components;

        public delegate void MetodInvoker();
        /// <summary>
        /// The order matters: DrawGrid adds the columns that UpdateData fills, and
        /// Shipping.GetTPList runs before the first fill so the shared list can hold permits by
        /// then.
        /// </summary>
        public delegate void UpdatedUI();
        #endregion
        public SelectShipTP()
        {
            // This call is required by the Windows Form Designer.

            InitializeComponent();
            objDataTable = new System.Data.DataTable();
            objDataGridTableStyle = new DataGridTableStyle();
            this.Name = objHeaderPanel.HeaderText.Text = "Select TP";

            Init();

            DrawGrid();
            objShipTP = new AT.SAL.Shipping();
            objShipTP.GetTPList();
            UpdateData();
        }

        /// <summary>
        /// Copies the permits of one page from the shared list into objDataTable, starting at index
        /// intPageSize * intPageIndex and stopping at the page end or the list end. For example,
        /// page 2 with 9 rows reads indexes 18 to 26, or only 18 to 20 when the list holds 21. When
        /// the start lies past the list end, no row is added. The caller clears the table first,
        /// and any exception is swallowed and leaves the rows added so far.
        /// </summary>
        void GetDataTable(int intPageIndex, int intPageSize)
        {
            try
            {
                if (SharedResourcePool.Instance.mShipTPList.Count >= (intPageSize * (intPageIndex)))
                    for (int i = (intPageSize * intPageIndex); i < (intPageSize * (intPageIndex + 1)) && i < SharedResourcePool.Instance.mShipTPList.Count; i++)
                    {
                        // The three values must stay in the column order DrawGrid declares.
                        objDataTable.Rows.Add(SharedResourcePool.Instance.mShipTPList[i].ID, SharedResourcePool.Instance.mShipTPList[i].DestinationLocID,SharedResourcePool.Instance.mShipTPList[i].VehicleNo);
                    }
            }
            catch (System.Exception)
            { 
            }
        }
        /// <summary>
        /// Works out how many whole rows fit in the grid and stores the result in
        /// SharedResourcePool.mPageSize as well as returning it. One row height is taken off the
        /// grid height before the integer division, so a 200 px grid with 20 px rows gives (200 -
        /// 20) / 20 = 9. If the division throws, the method returns 0 and mPageSize stays 0.
        /// </summary>
        private int PageSize()
        {
            SharedResourcePool.Instance.mPageSize = 0;
            try
            {
                SharedResourcePool.Instance.mPageSize = (this.mainGrid.Height - mainGrid.PreferredRowHeight)/mainGrid.PreferredRowHeight;
                return SharedResourcePool.Instance.mPageSize;
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        #region "Methods"

        /// <summary>
        /// Builds the heading label and the bottom Back button, clears the shared selected permit
        /// and prepares the navigation timer. Exceptions are swallowed, so a failure part way
        /// leaves later controls unset.
        /// </summary>
        private void Init()
        {
            try
            {

                objHeaderPanel.Width = Screen.PrimaryScreen.WorkingArea.Width;

                this.SuspendLayout();

                btnBack = new Button();
                btnNext = new Button();
                lblSelectTP = new Label();

                lblSelectTP.Font = new System.Drawing.Font("Tahoma", 10, FontStyle.Bold);
                lblSelectTP.Name = "lblSelectTP";
                lblSelectTP.Text = "Select TP from list below.";
                lblSelectTP.TextAlign = ContentAlignment.TopRight;
                lblSelectTP.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, SharedResourcePool.HeightLbl);
                // The label's height is already HeightLbl from the line above, so the gap below
                // the header panel is half a label height.
                lblSelectTP.Location = new Point(Screen.PrimaryScreen.Bounds.X, objHeaderPanel.Bounds.Bottom + lblSelectTP.Bounds.Height / 2);

                btnBack.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnBack.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnBack.Name = "btnBack";
                btnBack.Size = new System.Drawing.Size(Screen.PrimaryScreen.WorkingArea.Width, SharedResourcePool.HeightBtn);
                btnBack.TabIndex = 5;
                // Spans the full working width at the bottom edge until NavigationButtonsAdd
                // narrows it to half and moves it between the page buttons.
                btnBack.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Location.X, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height);
                btnBack.Font = new System.Drawing.Font("Tahoma", 11, FontStyle.Bold);
                btnBack.Text = "Back";
                btnBack.Click += new System.EventHandler(this.btnBack_Click);

                btnNext.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnNext.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnNext.Name = "btnNext";
                btnNext.Size = new System.Drawing.Size(Screen.PrimaryScreen.WorkingArea.Width/2, SharedResourcePool.HeightBtn);
                btnNext.TabIndex = 4;
                btnNext.Text = "Next";
                btnNext.Font = new System.Drawing.Font("Tahoma", 11, FontStyle.Bold);
                btnNext.Click += new System.EventHandler(btnNext_Click);
                btnNext.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + btnBack.Size.Width, Screen.PrimaryScreen.WorkingArea.Height - btnNext.Height);

                this.Controls.Add(this.btnBack);
                this.Controls.Add(this.lblSelectTP);

                this.ResumeLayout();

                // A new empty permit replaces any earlier selection, so a selection made on a
                // previous visit does not carry over.
                SharedResourcePool.Instance.mSelectedShipTP = new SharedResourcePool.TransportPermit();
                objNavTimer = new Timer();
                // The timer is created without being enabled; only a row tap enables it.
                objNavTimer.Interval = 500;
                objNavTimer.Tick += new EventHandler(objNavTimer_Tick);
               
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Disabling the timer first makes each tap navigate once, not once every 500 ms.
        /// </summary>
        void objNavTimer_Tick(object sender, EventArgs e)
        {
            objNavTimer.Enabled = false;
            NavigateToNextFrm();

        }
        /// <summary>
        /// Disposes and closes this form, then creates and shows the Ship form. Any exception is
        /// swallowed, so if a step throws, the Ship form may not be shown.
        /// </summary>
        private void NavigateToNextFrm()
        {
            try
            {
                this.Dispose(true);
                this.Close();
                System.Diagnostics.Process.GetCurrentProcess().Dispose();
                System.Diagnostics.Process.GetCurrentProcess().Close();

                Ship form = new Ship();
                form.Show();
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Clears the two shared quantities and opens the Ship form with whatever permit is
        /// currently selected, which is the empty one from Init when no row was tapped.
        /// </summary>
        private void btnNext_Click(object sender, System.EventArgs e)
        {
            try
            {
                SharedResourcePool.Instance.intEQty = 0;
                SharedResourcePool.Instance.intSQty = 0;
                NavigateToNextFrm();
            }
            catch (System.Exception)
            {
                
            }
        }

        /// <summary>
        /// Resets the shared page size and index so the next list view starts again at page 0, then
        /// closes this form without opening another.
        /// </summary>
        private void btnBack_Click(object sender, System.EventArgs e)
        {
            try
            {
                SharedResourcePool.Instance.mPageSize = 0;
                SharedResourcePool.Instance.mPageIndex = 0;
                this.Dispose(true);
                this.Close();
                System.Diagnostics.Process.GetCurrentProcess().Dispose();
                System.Diagnostics.Process.GetCurrentProcess().Close();
                
            }
            catch (System.Exception)
            {
               
            }
        }
        /// <summary>
        /// Creates the grid between the label and the bottom button, adds the three columns with
        /// their styles and binds the table. Returns false if any step throws, which the
        /// constructor ignores.
        /// </summary>
        private bool DrawGrid()
        {
            try
            {
                
                this.SuspendLayout();

                mainGrid = new DataGrid();
                mainGrid.RowHeadersVisible = false;
                mainGrid.ColumnHeadersVisible = true;
                // Fills the space left between the label's bottom edge and the height of the Back
                // button.
                mainGrid.Height = Screen.PrimaryScreen.WorkingArea.Height - (btnBack.Height + lblSelectTP.Bounds.Bottom);
                mainGrid.Width = Screen.PrimaryScreen.Bounds.Width;
                mainGrid.Location = new Point(Screen.PrimaryScreen.Bounds.X, lblSelectTP.Bounds.Bottom);
                mainGrid.MouseDown += new MouseEventHandler(mainGrid_MouseDown);
                mainGrid.BackColor = Color.White;
                mainGrid.SelectionBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                this.Controls.Add(mainGrid);
               
                objDataTable.Columns.Add("tp_id");
                objDataTable.Columns.Add("to_location");
                objDataTable.Columns.Add("truck_no");

                for (int i = 0; i < (objDataTable.Columns.Count); i++)
                {
                    myStyle = new AT.Controls.ColumnStyle(i);
                    myStyle.MappingName = objDataTable.Columns[i].ColumnName;
                    if (myStyle.MappingName == "tp_id")
                    {
                        myStyle.HeaderText = "TP ID";
                        // TP ID gets 40 percent of the width and the other two columns 30 percent
                        // each; on a 240 px grid that is 240 - 144 = 96 px and 240 - 168 = 72 px,
                        // which adds up to the full 240.
                        myStyle.Width = mainGrid.Width - (mainGrid.Width * 60) / 100;
                        myStyle.NullText = "Not Found";
                        // Each column asks the same two handlers whether its cell belongs to a
                        // pending or a completed permit, passing the visible row in e.Row.
                        myStyle.CheckCellPending += new AT.Controls.CheckCellEventHandler(myStyle_CheckCellPending);
                        myStyle.CheckCellCompleted += new AT.Controls.CheckCellEventHandler(myStyle_CheckCompleted);
                    }
                    if (myStyle.MappingName == "to_location")
                    {
                        myStyle.HeaderText = "To Location";
                        myStyle.Width = mainGrid.Width - (mainGrid.Width * 70) / 100;
                        myStyle.NullText = "Not Found";
                        myStyle.CheckCellPending += new AT.Controls.CheckCellEventHandler(myStyle_CheckCellPending);
                        myStyle.CheckCellCompleted += new AT.Controls.CheckCellEventHandler(myStyle_CheckCompleted);
                    }
                    if (myStyle.MappingName == "truck_no")
                    {
                        myStyle.HeaderText = "Truck No.";
                        myStyle.Width = mainGrid.Width - (mainGrid.Width * 70) / 100;
                        myStyle.NullText = "Not Found";
                        myStyle.CheckCellPending += new AT.Controls.CheckCellEventHandler(myStyle_CheckCellPending);
                        myStyle.CheckCellCompleted += new AT.Controls.CheckCellEventHandler(myStyle_CheckCompleted);
                    }
                    objDataGridTableStyle.GridColumnStyles.Add(myStyle);
                }
                // Setting the scrollbars to zero size hides them, so the list moves only through
                // the << and >> page buttons.
                foreach (Control gridLocalControl in mainGrid.Controls)
                {
                    if (gridLocalControl.GetType() == typeof(VScrollBar))
                    {
                        gridLocalControl.Width = 0;
                    }
                    if (gridLocalControl.GetType() == typeof(HScrollBar))
                    {
                        gridLocalControl.Height = 0;
                    }
                }
                mainGrid.HeaderBackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
                mainGrid.HeaderForeColor = System.Drawing.Color.White;
                // The style takes effect only when this name matches the bound table's name, so
                // the two must stay equal.
                objDataGridTableStyle.MappingName = objDataTable.TableName.ToString();

                mainGrid.DataSource = objDataTable;
                mainGrid.TableStyles.Add(objDataGridTableStyle);
                mainGrid.Refresh();
                mainGrid.Visible = true;

                this.ResumeLayout();
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Reports whether the permit behind a visible row is completed. The row is mapped to the
        /// shared list by page offset: page 1 with 9 rows per page and row 3 reads index 12. If the
        /// index is out of range the exception is swallowed and e.MeetsCriteria keeps the value it
        /// had.
        /// </summary>
        void myStyle_CheckCompleted(object sender, DataGridEnableEventArgs e)
        {
            try
            {
                if (SharedResourcePool.Instance.mShipTPList[SharedResourcePool.Instance.mPageIndex * PageSize() + e.Row].Completed)
                {
                    e.MeetsCriteria = true;
                }
                else
                {
                    e.MeetsCriteria = false;
                }
            }
            catch (System.Exception)
            { 
            }
        }
        /// <summary>
        /// Same mapping as the completed check, but reports the permit's Pending flag instead.
        /// </summary>
        void myStyle_CheckCellPending(object sender, DataGridEnableEventArgs e)
        {
            try
            {
                if (SharedResourcePool.Instance.mShipTPList[SharedResourcePool.Instance.mPageIndex * PageSize() + e.Row].Pending)
                {
                    e.MeetsCriteria = true;
                }
                else
                {
                    e.MeetsCriteria = false;
                }
            }
            catch (System.Exception)
            { 
            }
        }
        /// <summary>
        /// Stores the tapped permit as the shared selection and starts the timer, so the Ship form
        /// opens from the timer tick after this handler has returned.
        /// </summary>
        private void mainGrid_MouseDown(object sender, MouseEventArgs e)
        {
           try
            {
                DataGrid myGrid = (DataGrid)sender;
                // HitTest gives a negative row for the header or the empty area below the rows;
                // such taps are ignored.
                if (myGrid.HitTest(e.X, e.Y).Row < 0)
                    return;

                // Turned into a 1-based number here and back to 0-based on each use below.
                int intRow = myGrid.HitTest(e.X, e.Y).Row + 1;
                SharedResourcePool.Instance.intEQty = 0;
                SharedResourcePool.Instance.intSQty = 0;
                if (SharedResourcePool.Instance.mShipTPList.Count > 0)
                {
                    // ID, destination and vehicle come from the page table row, while source
                    // location and the two flags come from the shared list at the page offset,
                    // because objDataTable has no columns for them.
                    SharedResourcePool.Instance.mSelectedShipTP.ID = objDataTable.Rows[intRow-1][0].ToString();
                    SharedResourcePool.Instance.mSelectedShipTP.SourceLocID = SharedResourcePool.Instance.mShipTPList[SharedResourcePool.Instance.mPageIndex * PageSize() + intRow - 1].SourceLocID;
                    SharedResourcePool.Instance.mSelectedShipTP.DestinationLocID = objDataTable.Rows[intRow-1][1].ToString();
                    SharedResourcePool.Instance.mSelectedShipTP.VehicleNo = objDataTable.Rows[intRow-1][2].ToString();
                    SharedResourcePool.Instance.mSelectedShipTP.Completed =SharedResourcePool.Instance.mShipTPList[SharedResourcePool.Instance.mPageIndex * PageSize() + intRow - 1].Completed;
                    SharedResourcePool.Instance.mSelectedShipTP.Pending = SharedResourcePool.Instance.mShipTPList[SharedResourcePool.Instance.mPageIndex * PageSize() + intRow - 1].Pending;
                    objNavTimer.Enabled = true;
                  

                }
            }
            catch (System.Exception)
            {
                    }
        }
        private void mainGrid_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataGrid myGrid = (DataGrid)sender;
                if (SharedResourcePool.Instance.mShipTPList.Count > 0)
                {
                    SharedResourcePool.Instance.mSelectedShipTP.ID = SharedResourcePool.Instance.mShipTPList[myGrid.CurrentRowIndex].ID;
                    SharedResourcePool.Instance.mSelectedShipTP.SourceLocID = SharedResourcePool.Instance.mShipTPList[myGrid.CurrentRowIndex].SourceLocID;
                    SharedResourcePool.Instance.mSelectedShipTP.DestinationLocID = SharedResourcePool.Instance.mShipTPList[myGrid.CurrentRowIndex].DestinationLocID;
                    SharedResourcePool.Instance.mSelectedShipTP.VehicleNo = SharedResourcePool.Instance.mShipTPList[myGrid.CurrentRowIndex].VehicleNo;
                   
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Refreshes the grid from any thread: when called off the UI thread it runs UpdateData
        /// through Invoke, and otherwise calls it directly.
        /// </summary>
        public void UpdateDataGrid()
        {
            try
            {
               
                if (this.mainGrid.InvokeRequired)
                {
                    this.mainGrid.Invoke(new UpdatedUI(this.UpdateData));
                }
                else
                {
                    this.UpdateData();
                }

            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Rebuilds the current page from mPageIndex and shows the page buttons once there may be
        /// more than one page. With 9 rows per page, 5 permits on page 0 add no buttons, but a full
        /// page of 9 does, even when no tenth permit exists.
        /// </summary>
        void UpdateData()
        {
            try
            {

                objDataTable.Rows.Clear();
                GetDataTable(SharedResourcePool.Instance.mPageIndex, PageSize());
                mainGrid.DataSource = objDataTable;
                if ((PageSize() == objDataTable.Rows.Count)||(SharedResourcePool.Instance.mPageIndex > 0) )
                {
                    NavigationButtonsAdd();
                }
            }
            catch (System.Exception)
            { 
            }
        }

        /// <summary>
        /// Adds the &lt;&lt; and &gt;&gt; buttons once; the null check stops a second set being
        /// created on later refreshes. On a 240 px screen the bottom row becomes &lt;&lt; at 60 px,
        /// Back at 120 px and &gt;&gt; at 60 px, placed left to right by each button's Right edge.
        /// </summary>
        private void NavigationButtonsAdd()
        {
            try
            {
                if (btnNextNav != null) return;
                this.SuspendLayout();

                btnBackNav = new Button();
                btnNextNav = new Button();
                
                btnBackNav.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnBackNav.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnBackNav.Name = "btnBackNav";
                btnBackNav.TabIndex = 1;
                btnBackNav.Font = new System.Drawing.Font("Tahoma", 12, FontStyle.Bold);
                btnBackNav.Text = "<<";
                btnBackNav.Click += new System.EventHandler(btnBackNav_Click);
                

                btnNextNav.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnNextNav.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnNextNav.Name = "btnNextNav";
                btnNextNav.TabIndex = 4;
                btnNextNav.Font = new System.Drawing.Font("Tahoma", 12, FontStyle.Bold);
                btnNextNav.Text = ">>";
                btnNextNav.Click += new System.EventHandler(btnNextNav_Click);

                btnBackNav.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 4, SharedResourcePool.HeightBtn);
                btnNextNav.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 4, SharedResourcePool.HeightBtn);
                btnBack.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);

                btnBackNav.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X, Screen.PrimaryScreen.WorkingArea.Height - btnBackNav.Height);
                btnBack.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + btnBackNav.Right, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height);
                btnNextNav.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + btnBack.Right, Screen.PrimaryScreen.WorkingArea.Height - btnNextNav.Height);

                this.Controls.Add(btnBackNav);
                this.Controls.Add(btnNextNav);
                this.ResumeLayout(false);
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Steps back one page, staying at page 0 when already there.
        /// </summary>
        private void btnBackNav_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (SharedResourcePool.Instance.mPageIndex >= 1 )
                {

                    SharedResourcePool.Instance.mPageIndex--;
                    UpdateData();

                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Moves forward only when the current page is full and the list holds more than
        /// (mPageIndex + 1) * PageSize() permits. With 9 rows on page 0, a list of 9 stays put,
        /// while a list of 10 moves to page 1 and shows the permit at index 9.
        /// </summary>
        private void btnNextNav_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (SharedResourcePool.Instance.mPageIndex >= 0&&PageSize()==objDataTable.Rows.Count&&SharedResourcePool.Instance.mShipTPList.Count>(SharedResourcePool.Instance.mPageIndex+1)*PageSize())
                {

                    SharedResourcePool.Instance.mPageIndex++;
                    UpdateData();

                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Takes both page buttons off the form but leaves the fields set, so NavigationButtonsAdd
        /// will not create or add them again.
        /// </summary>
        private void NavigationButtonsRemove()
        {
            try
            {
                this.Controls.Remove(btnBackNav);
                this.Controls.Remove(btnNextNav);

            }
            catch (System.Exception)
            {
            }

        }
        public void ResetSubscription()
        {
        }
        #endregion

        #region "Dispose"

        /// <summary>
        /// Disposes the designer components container when disposing is true, then lets the base
        /// form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 320);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            this.Name = "SelectShipTP";

            this.Text = "ELDADEX";

            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }
        #endregion


    }
}
