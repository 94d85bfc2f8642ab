/*
 * Shows a paged grid of receive transport permits taken from SharedResourcePool.mRecieveTPList,
 * and lets the user either tap a row to open the Receive screen or scan a barcode to receive an
 * ASN directly. The constructor builds the label, Back button and grid, binds the shared barcode
 * reader to this instance, calls GetAsnList on a new Receiving, then fills the first page. Paging
 * state (mPageIndex, mPageSize) lives in the shared pool, and PageSize recomputes the page length
 * from the grid height on every call, so mainGrid must exist before any paging or cell check runs.
 * A row tap copies that row into mSelectedReceiveTP and starts a half-second timer whose tick
 * closes this form and shows Receive. Scanned tags pass a yes/no prompt, and those Receiving
 * accepts go into m_TagTable so the same tag is ignored afterwards.
 */
namespace AT.UI
{
	#region Using Directives

	using System;
	using System.Drawing;
	using System.Collections;
	using System.Diagnostics;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using AT.SAL;
	using AT.Controls;
	using ColumnStyle = AT.Controls.ColumnStyle;
	using Data;
	
	#endregion Using Directives
	
	public class SelectReceiveASN : Base, iResetSubscription
	{
		#region Delegate Declaration
		public delegate void MetodInvoker();
		public delegate void UpdatedUI();
		#endregion
		
		#region Class Level Member Variables
		private Button btnBack;
		private Button btnNext;
		private Button btnBackNav;
		private Button btnNextNav;
		private DataTable objDataTable;
		private ColumnStyle myStyle;
		private DataGridTableStyle objDataGridTableStyle;
		private DataGrid mainGrid;
		private Receiving objGetAsnEventHandler;
		private DataTable objDataTableNew;
		private Timer objNavTimer;
		private Label lblSelectTP;
		public Hashtable m_TagTable;
		private IContainer components;
		#endregion
		
		#region Constructor
		/// <summary>
		/// Order matters: the table and table style are created first because DrawGrid adds columns
		/// and styles to them, and Init runs before DrawGrid because the grid is sized from btnBack
		/// and lblSelectTP.
		/// </summary>
		public SelectReceiveASN()
		{
			objDataTable=new DataTable();
			objDataGridTableStyle=new DataGridTableStyle();
			//
			// Required for windows form designer support
			InitializeComponent();
			//
			try
			{
				// Binding Header Text
				Name = objHeaderPanel.HeaderText.Text="Select ASN";
				//
				// Initializing Methods
				Init();
				InitReader();
				DrawGrid();
				//
				// Retrieve the ASN details and fill the grid
				objGetAsnEventHandler=new Receiving();
				objGetAsnEventHandler.GetAsnList();
				// UpdateData needs mainGrid for PageSize, so it has to run after DrawGrid and
				// after GetAsnList.
				UpdateData();
			}
			catch(Exception){}
		}
		#endregion
		
		#region Methods
		#region Menthod :GetDataTable

		/// <summary>
		/// Appends one page of the shared list to objDataTable, covering indexes intSize*intIndex
		/// up to but not including intSize*(intIndex+1), stopped early at the list count. For
		/// example, size 9, index 1 and a count of 12 add items 9, 10 and 11. A start past the
		/// count or a size of 0 adds nothing. The method only appends, so callers clear the rows
		/// first.
		/// </summary>
		private void GetDataTable(int intIndex,int intSize)
		{
			try
			{
				//
				// Filling data into DataTable
				if(SharedResourcePool.Instance.mRecieveTPList.Count>=intSize*intIndex)
				{
					for(int i=intSize*intIndex;i<intSize*(intIndex+1)&&i<SharedResourcePool.Instance.mRecieveTPList.Count;i++)
					{
						// Values go in the same order as the tp_id, from_location and truck_no
						// columns created in DrawGrid, and mainGrid_MouseDown reads them back by
						// position 0, 1 and 2.
						objDataTable.Rows.Add(new object[]{SharedResourcePool.Instance.mRecieveTPList[i].PO,SharedResourcePool.Instance.mRecieveTPList[i].DestinationLocID,SharedResourcePool.Instance.mRecieveTPList[i].VehicleNo});
					}
				}
				//
			}
			catch(Exception){}
		}

		#endregion
		
		#region Method : Init
		
		/// <summary>
		/// Creates and positions the header label and the bottom Back button, prepares the
		/// selection structure and the navigation timer, and sets up the tag table.
		/// </summary>
		private void Init()
		{
			try
			{
				//
				// Setting Width
				objHeaderPanel.Width=Screen.PrimaryScreen.WorkingArea.Width;
				//
				// Added the following line to ensure that the 
				// controls are laid out on screen properly on the emulator
				SuspendLayout();
				//
				// Initializing Controls
				btnBack=new Button();
				btnNext=new Button();
				lblSelectTP=new Label();
				//
				// Formatting Label
				//
				lblSelectTP.Font=new Font("Tahoma",10,FontStyle.Bold);
				lblSelectTP.Name="lblSelectTP";
				lblSelectTP.Text="Select ASN from list below.";
				lblSelectTP.TextAlign=ContentAlignment.MiddleCenter;
				lblSelectTP.Size=new Size(Screen.PrimaryScreen.WorkingArea.Width,SharedResourcePool.HeightLbl);
				// The label's top sits half a label height below the header panel, which leaves a
				// small gap under the header.
				lblSelectTP.Location=new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X,objHeaderPanel.Bounds.Bottom+lblSelectTP.Bounds.Height/2);
				//
				// Formatting Button
				//
				btnBack.BackColor=SharedResourcePool.Instance.ThemeBackColor;
				btnBack.ForeColor=SharedResourcePool.Instance.ThemeTextColor;

				btnBack.Name="btnBack";
				btnBack.Size=new Size(Screen.PrimaryScreen.WorkingArea.Width,SharedResourcePool.HeightBtn);
				btnBack.TabIndex=5;
				// Back spans the whole width of the bottom row until NavigationButtonsAdd narrows
				// it to half and moves it between the paging buttons.
				btnBack.Location=new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Location.X,Screen.PrimaryScreen.WorkingArea.Height-btnBack.Height);
				btnBack.Font=new System.Drawing.Font("Tahoma",11,FontStyle.Bold);
				btnBack.Text="Back";
				btnBack.Click+=new EventHandler(btnBack_Click);
				btnNext.BackColor=SharedResourcePool.Instance.ThemeBackColor;
				btnNext.ForeColor=SharedResourcePool.Instance.ThemeTextColor;
				btnNext.Name="btnNext";
				btnNext.Size=new Size(Screen.PrimaryScreen.WorkingArea.Width/2,SharedResourcePool.HeightBtn);
				btnNext.TabIndex=4;
				btnNext.Text="Next";
				btnNext.Font=new System.Drawing.Font("Tahoma",11,FontStyle.Bold);
				btnNext.Click+=new EventHandler(btnNext_Click);
				btnNext.Location=new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X+btnBack.Size.Width,Screen.PrimaryScreen.WorkingArea.Height-btnNext.Height);
				//
				//Addings Controls 
				Controls.Add(lblSelectTP);
				// Only the label and Back are placed on the form here; btnNext is configured but
				// not added to Controls.
				Controls.Add(btnBack);
				//
				// After the controls have been added
				// Call ResumeLayout() method
				ResumeLayout();
				//
				// Initializing structure
				Data.SharedResourcePool.Instance.mSelectedReceiveTP=new Data.SharedResourcePool.TransportPermit();
				//
				// Initializing Timer
				objNavTimer=new Timer();
				// Delays navigation by 500 ms after a row tap. The tick handler disables the
				// timer, so it fires only once per tap.
				objNavTimer.Interval=500;
				objNavTimer.Tick+=new EventHandler(objNavTimer_Tick);
				//
				if(m_TagTable==null)
				{
					// On a new instance the field is still null, so the table is created here; the
					// Clear branch runs only if Init is called again on the same instance.
					m_TagTable=new Hashtable();
				}
				else
				{
					m_TagTable.Clear();
				}

			}
			catch(Exception){}
		}

		#endregion
		
		#region Menthod :PageSize

		/// <summary>
		/// Counts how many whole rows fit in the grid after one row height is reserved for the
		/// column header, and stores the result in the shared mPageSize. With a height of 200 and a
		/// row height of 20, (200-20)/20 gives 9. If anything throws, for example because mainGrid
		/// is still null, mPageSize stays 0 and the method returns 0.
		/// </summary>
		private int PageSize()
		{
			//
			Data.SharedResourcePool.Instance.mPageSize=0;
			//
			try
			{
				Data.SharedResourcePool.Instance.mPageSize=(mainGrid.Height-mainGrid.PreferredRowHeight)/mainGrid.PreferredRowHeight;
				return Data.SharedResourcePool.Instance.mPageSize;
			}
			catch(Exception){return 0;}
		}

		#endregion
		
		#region Menthod :objNavTimer_Tick

		private void objNavTimer_Tick(object sender,EventArgs e)
		{
			// The timer is stopped before navigating so a second tick cannot start another
			// navigation while the form is closing.
			objNavTimer.Enabled=false;
			NavigateToNextFrm();
		}
		
		#endregion
		
		#region Menthod :CloseFrm

		private void CloseFrm()
		{
			//
			try
			{
				this.Dispose(true);
				this.Close();
				// GetCurrentProcess returns a new Process component on each call, so these calls
				// release that component only and leave the running process alone.
				Process.GetCurrentProcess().Dispose();
				Process.GetCurrentProcess().Close();
				//
			}
			catch(Exception){}
		}
		#endregion
		
		#region Method : NavigateToNextFrm 
		
		/// <summary>
		/// Disposes and closes this form first, then builds the Receive frame from objDataTableNew
		/// and shows it.
		/// </summary>
		private void NavigateToNextFrm()
		{
			//
			try
			{
				//
				// Dispose off current screen
				Dispose(true);
				//
				// Close current main frame
				Close();
				//
				Process.GetCurrentProcess().Dispose();
				Process.GetCurrentProcess().Close();
				//
				// Create the Receive frame
				Receive objReceive=new Receive(objDataTableNew);
				//
				// Show the Receive frame
				objReceive.Show();
			}
			catch(Exception){} 
		}
		
		#endregion
		
		#region Event :btnNext_Click 
		
		private void btnNext_Click(object sender,EventArgs e)
		{
			//
			try
			{
				// Clears the shared quantity counters before leaving, as a row tap also does.
				Data.SharedResourcePool.Instance.intEQty = 0;
				Data.SharedResourcePool.Instance.intSQty = 0;
				NavigateToNextFrm();
			}
			catch(Exception){} 
		}
		
		#endregion
		
		#region Event :btbBack_Click 
		
		private void btnBack_Click(object sender,EventArgs e)
		{
			//
			try
			{
				//
				Data.SharedResourcePool.Instance.mPageSize =0;
				// Resets the shared paging state so the next time the list is opened it starts at
				// page 0 with a freshly computed size.
				Data.SharedResourcePool.Instance.mPageIndex = 0;
				//
				// Formating form on hard close
				this.Dispose(true);
				this.Close();
				Process.GetCurrentProcess().Dispose();
				Process.GetCurrentProcess().Close();
				//
			}
			catch(Exception){} 
		}
		
		#endregion
		
		#region Method : DrawGrid 
		
		/// <summary>
		/// Builds the DataGrid so it fills the space between the label's bottom edge and the Back
		/// button, then binds it to objDataTable with custom column styles. With a working height
		/// of 300, a Back height of 30 and a label bottom at 60, the grid is 300-(30+60) = 210
		/// high. Returns true on success and false if any step throws.
		/// </summary>
		private bool DrawGrid()
		{
			bool blnResult=false;
			//
			try
			{
				SuspendLayout();
				//
				// Initialising mainGrid
				mainGrid=new DataGrid();
				//
				// Setting RowHeadersVisible falseto make sure that the row headers are hidden
				// on the colums in the grid
				mainGrid.RowHeadersVisible=false;
				mainGrid.ColumnHeadersVisible=true;
				//
				// Formatting
				mainGrid.Height=Screen.PrimaryScreen.WorkingArea.Height-(btnBack.Height+lblSelectTP.Bounds.Bottom);
				mainGrid.Width=Screen.PrimaryScreen.Bounds.Width;
				mainGrid.Location=new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X,lblSelectTP.Bounds.Bottom);
				mainGrid.MouseDown+=new MouseEventHandler(mainGrid_MouseDown);
				//
				// Addings mainGrid to the current form
				Controls.Add(mainGrid);
				//
				mainGrid.BackColor=Color.White;
				mainGrid.SelectionBackColor=Data.SharedResourcePool.Instance.ThemeBackColor;
				//
				// Cerating columns foe the grid
				objDataTable.Columns.Add("tp_id");
				objDataTable.Columns.Add("from_location");
				objDataTable.Columns.Add("truck_no");
			
				for(int i=0; i<objDataTable.Columns.Count; i++)
				{
					//
					// Created new column style
					myStyle=new ColumnStyle(i);
					//
					// Setting its Mapping Name
					myStyle.MappingName=objDataTable.Columns[i].ColumnName;
					if(myStyle.MappingName=="tp_id")
					{
						myStyle.HeaderText="ASN ID";
						// Width minus 60% leaves 40% for the ID column. The other two columns get
						// 30% each, so on a 240-pixel grid the widths are 96, 72 and 72, which
						// adds up to the full width.
						myStyle.Width=mainGrid.Width-(mainGrid.Width*60)/100;
						myStyle.NullText="N/A";
						// Each column asks the same two handlers, per cell, whether its row is
						// pending or completed, and they answer through e.MeetsCriteria.
						myStyle.CheckCellPending+= new CheckCellEventHandler(myStyle_CheckCellPending);
						myStyle.CheckCellCompleted+= new CheckCellEventHandler(myStyle_CheckCompleted);
					}
					if(myStyle.MappingName=="from_location")
					{
						myStyle.HeaderText="From Location";
						myStyle.Width=mainGrid.Width-(mainGrid.Width*70)/100;
						myStyle.NullText="N/A";
						myStyle.CheckCellPending+= new CheckCellEventHandler(myStyle_CheckCellPending);
						myStyle.CheckCellCompleted+= new CheckCellEventHandler(myStyle_CheckCompleted);
					}
					if(myStyle.MappingName=="truck_no")
					{
						myStyle.HeaderText="Truck No.";
						myStyle.Width=mainGrid.Width-(mainGrid.Width*70)/100;
						myStyle.NullText="N/A";
						myStyle.CheckCellPending+= new CheckCellEventHandler(myStyle_CheckCellPending);
						myStyle.CheckCellCompleted+= new CheckCellEventHandler(myStyle_CheckCompleted);
					}
					//
					// Adding ColumnStyle instance to GridColumnStylesCollection
					objDataGridTableStyle.GridColumnStyles.Add(myStyle);
				}
				//
				foreach (Control ctrlMember in mainGrid.Controls)
				{
					//
					// Initializing Items
					if (ctrlMember.GetType()==typeof(VScrollBar))
					{
						//
						ctrlMember.Width=0;
						//
					}
					//
					// Initializing Items
					if (ctrlMember.GetType()==typeof(HScrollBar))
					{
						//
						ctrlMember.Height=0;
						//
					}
					//
				}
				//
				// Setting mainGrid.HeaderBackColor
				mainGrid.HeaderBackColor=Data.SharedResourcePool.Instance.ThemeBackColor;
				mainGrid.HeaderForeColor=Color.White;
				//
				objDataGridTableStyle.MappingName=objDataTable.TableName;
				mainGrid.DataSource=objDataTable;
				//
				mainGrid.TableStyles.Add(objDataGridTableStyle);
				mainGrid.Refresh();
				mainGrid.Visible=true;
				//
				ResumeLayout();
				//
				blnResult=true;
				//
			}
			catch(Exception){blnResult=false;}
			//
			return blnResult;
		}
		
		#endregion
		
		#region Method : myStyle_CheckCompleted 
		
		/// <summary>
		/// Maps the visible row to its place in the shared list as mPageIndex*PageSize()+e.Row; for
		/// example, page 2 with size 9 and row 3 gives item 21. An index out of range throws, the
		/// exception is swallowed, and MeetsCriteria keeps its previous value.
		/// </summary>
		private void myStyle_CheckCompleted(object sender, DataGridEnableEventArgs e)
		{
			//
			try
			{
				if(Data.SharedResourcePool.Instance.mRecieveTPList[Data.SharedResourcePool.Instance.mPageIndex*PageSize()+e.Row].Completed)
				{
					e.MeetsCriteria=true;
				}
				else
				{
					e.MeetsCriteria=false;
				}
			}
			catch(Exception){}
		}
		
		#endregion
		
		#region Method : myStyle_CheckPending 
		
		/// <summary>
		/// Same row mapping as myStyle_CheckCompleted, but it reports the Pending flag instead.
		/// </summary>
		private void myStyle_CheckCellPending(object sender, DataGridEnableEventArgs e)
		{
			//
			try
			{
				//
				if(Data.SharedResourcePool.Instance.mRecieveTPList[Data.SharedResourcePool.Instance.mPageIndex*PageSize()+e.Row].Pending)
				{
					e.MeetsCriteria=true;
				}
				else
				{
					e.MeetsCriteria=false;
				}
				//
			}
			catch(Exception){}
		}
		
		#endregion
		
		#region Method : mainGrid_MouseDown 
		
		/// <summary>
		/// Turns a tap into a selection. A hit row below 0 means the header or empty grid area, so
		/// the tap is ignored.
		/// </summary>
		private void mainGrid_MouseDown(object sender,MouseEventArgs e)
		{
			//
			try
			{
				//
				// Get the grid from the sender object
				DataGrid dg=(DataGrid)sender;
				//
				DataGrid.HitTestInfo hti=dg.HitTest(e.X,e.Y);
				if(hti.Row<0)
				{
					return;
				}
				// Calculate the current row selected
				int intRow=hti.Row+1;
				Data.SharedResourcePool.Instance.intEQty = 0;
				Data.SharedResourcePool.Instance.intSQty = 0;
				if(Data.SharedResourcePool.Instance.mRecieveTPList.Count>0)
				{
					// Assign the selected Trasnsport Permit to mSelectedTp
					Data.SharedResourcePool.Instance.mSelectedReceiveTP.ID=objDataTable.Rows[intRow-1][0].ToString();
					Data.SharedResourcePool.Instance.mSelectedReceiveTP.DestinationLocID=objDataTable.Rows[intRow-1][1].ToString();
					Data.SharedResourcePool.Instance.mSelectedReceiveTP.VehicleNo=objDataTable.Rows[intRow-1][2].ToString();
					// ID, location and vehicle are read from the visible table, while Pending and
					// Completed come from the shared list using the page offset, so the list and
					// the displayed page must stay in step.
					Data.SharedResourcePool.Instance.mSelectedReceiveTP.Pending=Data.SharedResourcePool.Instance.mRecieveTPList[Data.SharedResourcePool.Instance.mPageIndex*PageSize()+intRow-1].Pending;
					Data.SharedResourcePool.Instance.mSelectedReceiveTP.Completed=Data.SharedResourcePool.Instance.mRecieveTPList[Data.SharedResourcePool.Instance.mPageIndex*PageSize()+intRow-1].Completed;
					//
					objNavTimer.Enabled=true;
					//
				}
				//
			}
			catch(Exception){}
		}
		
		#endregion
		
		#region Method : UpdateDataGrid 
		
		/// <summary>
		/// Marshals the refresh to the grid's thread with Invoke when called from another thread;
		/// otherwise it refreshes directly.
		/// </summary>
		public void UpdateDataGrid()
		{
			//
			try
			{
				//
				if(mainGrid.InvokeRequired)
				{
					mainGrid.Invoke(new UpdatedUI(UpdateData));
				}
				else
				{
					UpdateData();
				}
				//
			}
			catch(Exception){}
		}
		

		
		#endregion
		
		#region Method : UpdateData 
		
		/// <summary>
		/// Rebuilds the current page: clears the rows, refills them from mPageIndex and a freshly
		/// computed page size, and rebinds the grid.
		/// </summary>
		private void UpdateData()
		{
			//
			try
			{
				//
				objDataTable.Rows.Clear();
				//
				// Get Datatable
				GetDataTable(Data.SharedResourcePool.Instance.mPageIndex,PageSize());
				//
				// Rebind the new datatable
				mainGrid.DataSource=objDataTable;
				//
				//
				if(PageSize()==objDataTable.Rows.Count||Data.SharedResourcePool.Instance.mPageIndex>0)
				{
					NavigationButtonsAdd();
				}
				//
			}
			catch(Exception){}
		}
		
		#endregion
		
		#region Method : NavigationButtonsAdd 
		
		private void NavigationButtonsAdd()
		{
			//
			try
			{
				//
				// Added the following line to ensure that the controls are laid out on 
				// screen properly on the emulator
				if(btnNextNav!=null) return;
				SuspendLayout();
				//
				// Initializing Controls
				btnBackNav=new Button();
				btnNextNav=new Button();
				//
				// Formatting Buttons
				btnBackNav.BackColor=SharedResourcePool.Instance.ThemeBackColor;
				btnBackNav.ForeColor=SharedResourcePool.Instance.ThemeTextColor;
				btnBackNav.Name="btnBackNav";
				btnBackNav.TabIndex=1;
				btnBackNav.Font=new System.Drawing.Font("Tahoma",12,FontStyle.Bold);
				btnBackNav.Text="<<";
				btnBackNav.Click+=new EventHandler(btnBackNav_Click);
				btnNextNav.BackColor=SharedResourcePool.Instance.ThemeBackColor;
				btnNextNav.ForeColor=SharedResourcePool.Instance.ThemeTextColor;
				btnNextNav.Name="btnNextNav";
				btnNextNav.TabIndex=4;
				btnNextNav.Font=new System.Drawing.Font("Tahoma",12,FontStyle.Bold);
				btnNextNav.Text=">>";
				btnNextNav.Click+=new EventHandler(btnNextNav_Click);
				//
				btnBackNav.Size=new Size(Screen.PrimaryScreen.WorkingArea.Width/4,SharedResourcePool.HeightBtn);
				btnNextNav.Size=new Size(Screen.PrimaryScreen.WorkingArea.Width/4,SharedResourcePool.HeightBtn);
				btnBack.Size=new Size(Screen.PrimaryScreen.WorkingArea.Width/2,SharedResourcePool.HeightBtn);
				// The bottom row is split into << (a quarter), Back (a half) and >> (a quarter).
				// On a 240-pixel screen they span 0–60, 60–180 and 180–240.
				btnBackNav.Location=new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X,Screen.PrimaryScreen.WorkingArea.Height-btnBackNav.Height);
				btnBack.Location=new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X+btnBackNav.Right,Screen.PrimaryScreen.WorkingArea.Height-btnBack.Height);
				btnNextNav.Location=new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X+btnBack.Right,Screen.PrimaryScreen.WorkingArea.Height-btnNextNav.Height);
				//
				//Addings Controls 
				Controls.Add(btnBackNav);
				Controls.Add(btnNextNav);
				//
				// After the controls have been added
				// Call ResumeLayout() method
				ResumeLayout(false);
			}
			catch(Exception){}
		}
		
		#endregion
		
		#region Method : btnBackNav_Click 
		
		private void btnBackNav_Click(object sender,EventArgs e)
		{
			//
			try
			{
				//
				if(Data.SharedResourcePool.Instance.mPageIndex>=1)
				{
					//
					Data.SharedResourcePool.Instance.mPageIndex--;
					//
					UpdateData();
					//
				}
			}
			catch(Exception){}
		}
		#endregion
		
		#region Method : btnNextNav_Click 
		
		private void btnNextNav_Click(object sender,EventArgs e)
		{
			//
			try
			{
				//
				if(Data.SharedResourcePool.Instance.mPageIndex>=0&&PageSize()==objDataTable.Rows.Count&&SharedResourcePool.Instance.mRecieveTPList.Count>(Data.SharedResourcePool.Instance.mPageIndex+1)*PageSize())
				{
					//
					Data.SharedResourcePool.Instance.mPageIndex++;
					//
					UpdateData();
					//
				}
			}
			catch(Exception){}
		}
		#endregion
		
		#region Method : NavigationButtonsRemove 
		
		/// <summary>
		/// Takes both paging buttons off the form. The fields still reference them, so a later
		/// NavigationButtonsAdd call would return early without adding them again.
		/// </summary>
		private void NavigationButtonsRemove()
		{
			//
			try
			{
				//
				Controls.Remove(btnBackNav);
				Controls.Remove(btnNextNav);
			}
			catch(Exception){}
		}
		#endregion
		
		#endregion

		#region IResettable Members

		/// <summary>
		/// The interface member is empty, so this screen has nothing to reset.
		/// </summary>
		public void ResetSubscription()
		{
		}

		#endregion

		#region Function: InitReader

		/// <summary>
		/// The shared reader is created, opened and started only the first time. Every call then
		/// sets the attenuation from the configuration and rebinds the tag and trigger callbacks to
		/// this instance, so scans reach the form that called it most recently. If the attenuation
		/// value cannot be converted, the exception is swallowed and the callbacks are not rebound.
		/// </summary>
		private void InitReader()
		{
			try
			{
				if(SharedResourcePool.Instance.mBarCodeReader==null)
				{
					SharedResourcePool.Instance.mBarCodeReader=new DorroTix.TelbenoSymbolBarcodeReader();
					SharedResourcePool.Instance.mBarCodeReader.Open();  //open the reader connection
					SharedResourcePool.Instance.mBarCodeReader.DoScan=true;
					SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
				}

				//if the user chnage parameters, this should be changed accordingly.
				SharedResourcePool.Instance.mBarCodeReader.Attenuation=Convert.ToInt32(SharedResourcePool.Instance.ConfigManager.ReadAttenuation);
				SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(new DorroTix.Reader.CallbackFunc(this.OnBarcodeScanned)); //event that hold scanned barcode
				SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(new DorroTix.TelbenoSymbolBarcodeReader.TriggerStateCallbackFunc(this.OnTriggerPressed));  //event that hold the Trigger 
			}
			catch(Exception){}
		}

		#endregion
		#region Function:OnTriggerPressed()

		/// <summary>
		/// Only the one trigger state value tested here reopens the scanner and starts a scan; all
		/// other states are ignored.
		/// </summary>
		private void OnTriggerPressed(int intTriggerState)
		{
			try
			{
				if(intTriggerState == 0xFF00)
				{
					//c# .net compact framework version trigger implementation
					SharedResourcePool.Instance.mBarCodeReader.OpenScanner();
					SharedResourcePool.Instance.mBarCodeReader.DoScan=true;
					SharedResourcePool.Instance.mBarCodeReader.StartScan();
				}
			}
			catch(Exception){}
		}

		#endregion
		#region Function:FreeReaderEX()

		/// <summary>
		/// Detaches the tag callback and turns scanning off. The trigger callback is set back to
		/// this instance's OnTriggerPressed rather than being removed.
		/// </summary>
		public void FreeReaderEX()
		{
			try
			{
				// these source gets rid of the onbarcode event before unloading the page.
				SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(null);
				SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(new DorroTix.TelbenoSymbolBarcodeReader.TriggerStateCallbackFunc(this.OnTriggerPressed));
				SharedResourcePool.Instance.mBarCodeReader.DoScan=false;
			}
			catch(Exception){}
		}

		#endregion
		#region Function: OnBarcodeScanned
		
		/// <summary>
		/// Only the first tag in the array is used. An empty array throws, and the exception is
		/// swallowed.
		/// </summary>
		private void OnBarcodeScanned(string[] tags)
		{
			try
			{
				SharedResourcePool.Instance.RawTag = tags[0];
				//
				// First lets check if the TAG ID is in the Scanned map/collection
				// if it is in the train NOT process the same TAG ID again.
				//
				if(IsTagInMap(SharedResourcePool.Instance.RawTag))
				{
					//
					// process only if the tag is NOT in the list (ie) for the first time
					//
					return;
				}
				//
				// Call the method OnASNscanned()
				//
				OnASNscanned(SharedResourcePool.Instance.RawTag);
			}
			catch(Exception){}
		}
		
		#endregion
		#region Function: OnASNscanned()

		/// <summary>
		/// The prompt defaults to No (Button2). A tag is recorded in m_TagTable only after Yes and
		/// a successful AsnReceive, so declined or failed scans are processed again the next time
		/// they are scanned.
		/// </summary>
		private void OnASNscanned(string strASN)
		{

			try
			{
				DialogResult result = new DialogResult();
				result=MessageBox.Show("You have scanned an ASN.\n\nDo you want to receive the order ?","Message",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
				bool flg=false;
				switch (result)
				{
					case DialogResult.Yes :
						flg=objGetAsnEventHandler.AsnReceive(strASN);
						if(flg) m_TagTable.Add(strASN,null);
						if(flg)
							MessageBox.Show("You have successfully received the order.","Message",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
						else
							MessageBox.Show("Failed to received the order.","Message",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
					break;
					case DialogResult.No :
						
						break;
				}
			}
			catch(Exception){}


		}

		#endregion
		#region Function :IsTagInMap

		/// <summary>
		/// Looks up the tag under the table's SyncRoot lock and returns true when it is present.
		/// Because Hashtable.ContainsKey throws on a null key, a null tag lands in the catch and
		/// returns false.
		/// </summary>
		private bool IsTagInMap(string strTagID)
		{
			try
			{
				//
				// Lock
				lock(m_TagTable.SyncRoot)
				{
					if(!m_TagTable.ContainsKey(strTagID))
					{
						//
						return false;
						//
					}
				}
				//
				// Unlock
				//
				// Return that the item was found
				return true;
				//
			}
			catch(Exception)
			{
				return false;
			}
		}

		#endregion

		#region Method : Dispose

		/// <summary>
		/// Releases the designer container's components before the base form disposes itself.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing&&components!=null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Makes the form borderless, with no control box, and scaled for 96 DPI. The Name set here
		/// is replaced in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			AutoScaleDimensions=new SizeF(96F,96F);
			AutoScaleMode=AutoScaleMode.Dpi;
			AutoScroll=true;
			ClientSize=new Size(320,320);
			ControlBox=false;
			FormBorderStyle=FormBorderStyle.None;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="SelectTP";
			Text="ELDADEX";
			ResumeLayout(false);
		}

		#endregion
	}
}
