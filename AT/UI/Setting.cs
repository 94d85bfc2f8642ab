/*
 * Lets the user view and change the server IP, handheld ID, location type, state and
 * show-completed flag. The constructor builds the controls and then copies current values from the
 * shared resource pool and its ConfigManager into them. Combo selection handlers write the pool at
 * once. Submit validates the IP, and SetSetting then copies every value into the pool and the
 * config, rebuilds the service URI, saves and closes. The update button starts CheckUpdate on a
 * worker thread, which reports back through UpdatingMessage; Cancel aborts that thread before
 * closing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;

using System.Threading;
using BAL;

namespace AT.UI
{
    public class Setting : Base
    {
        #region UI_Elements

        private Label lblIP;
        private TextBox txtIPaddress;     
        private Button btnCancel;    
        private TextBox txtDeviceID;
        private Label lblHandHeldID;
        private TextBox txtTimeOut;
        private Label lblLocType;
        private Label lblLease; 
        private ComboBox cmbLocation;
        private ComboBox cmbLease;
        private ComboBox cmbState;
        private Button btnSubmit;  
        private Button btnUpdate; 
        private CheckBox chkShowProcessed;
        /// <summary>
        /// Null until the update button is first pressed; each press replaces it with a new thread,
        /// and Cancel aborts only the latest one.
        /// </summary>
        private Thread checkUpdThread;
        #endregion

        #region Variables

        /// <summary>
        /// LocationHandler instance
        /// </summary>
        SAL.LocationHandler objLocationHandler;

        /// <summary>
        /// Used for validatopn
        /// </summary>
        BAL.Validation objValidation = new Validation();
        /// <summary>
        /// Pixel margin added to label x positions and widths and subtracted from some control
        /// widths.
        /// </summary>
        int leftPadding = 10;

        #endregion

        #region Delegates
        /// <summary>
        /// Delegate for Updating UI text
        /// </summary>
        /// <param name="message"></param>
        private delegate void UpdateMessageDelegate(string message);
        #endregion

        #region Constructors
        public Setting()
        {
            try
            {
                this.objHeaderPanel.HeaderText.Text = "Setting";
                // GetSettings must run after this call because it reads and writes the controls
                // created here. Any exception in the constructor is swallowed, which leaves the
                // form partly set up.
                InitializeComponent();

                objLocationHandler = new SAL.LocationHandler();
                GetSettings();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Methods

        private void GetSettings()
        {
            try
            {
                this.txtIPaddress.Text = Data.SharedResourcePool.Instance.ServerIP;
                this.txtDeviceID.Text = Data.SharedResourcePool.Instance.HandheldID;
                // Gives both data-bound combos the form's binding context before their Text is set
                // below.
                cmbLocation.BindingContext = cmbState.BindingContext = this.BindingContext;

                // The handlers are attached only after the combos were bound in
                // InitializeComponent, so that binding does not reach them, but the Text
                // assignments below may.
                cmbLocation.SelectedIndexChanged += new EventHandler(cmbLocation_SelectedIndexChanged);
                cmbState.SelectedIndexChanged += new EventHandler(cmbState_SelectedIndexChanged);

                // An empty stored value leaves the combo on its first bound item and the pool
                // value unchanged.
                if (Data.SharedResourcePool.Instance.ConfigManager.HHLocType != string.Empty)
                {
                    // The chained assignment stores the config value in the pool first and then
                    // shows it in the combo.
                    cmbLocation.Text = Data.SharedResourcePool.Instance.HHoperatingLoc =
                    Data.SharedResourcePool.Instance.ConfigManager.HHLocType;
                }

                if (Data.SharedResourcePool.Instance.ConfigManager.HHOperatingState != string.Empty)
                {
                    cmbState.Text = Data.SharedResourcePool.Instance.HHoperatingState =
                        Data.SharedResourcePool.Instance.ConfigManager.HHOperatingState;
                }

                // The flag is stored as text, and any value other than "1", including empty,
                // counts as unchecked.
                if (Data.SharedResourcePool.Instance.ConfigManager.ShowComplete == "1")
                {
                    chkShowProcessed.CheckState = CheckState.Checked;
                    Data.SharedResourcePool.Instance.ShowComplete = true;
                }
                else
                {
                    chkShowProcessed.CheckState = CheckState.Unchecked;
                    Data.SharedResourcePool.Instance.ShowComplete = false;
                }
            }
            catch(Exception)
            {

            }
        }

        private void cmbState_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The display name is mapped to a pool code, case-insensitively, for example
                // "Andhra Pradesh" becomes "ANDRA". Any other text leaves the pool unchanged.
                // SetSetting later stores the combo's display text instead.
                if (((ComboBox)sender).Text.ToUpper() == "ANDHRA PRADESH")
                {
                    Data.SharedResourcePool.Instance.HHoperatingState = "ANDRA";
                }
                else if (((ComboBox)sender).Text.ToUpper() == "TELANGANA")
                {
                    Data.SharedResourcePool.Instance.HHoperatingState = "TELANGANA";
                }
            }
            catch (Exception)
            {

            }
        }

        private void cmbLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The location name is kept as displayed, for example "DEPOT". URL builders
                // lowercase it.
                Data.SharedResourcePool.Instance.HHoperatingLoc = ((ComboBox)sender).Text;
            }
            catch (Exception)
            {

            }
        }

        private void cmbLease_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (((ComboBox)sender).Text.ToUpper() == "ANDHRA PRADESH")
                {
                    Data.SharedResourcePool.Instance.HHoperatingState = "ANDRA";
                }
                else if (((ComboBox)sender).Text.ToUpper() == "TELANGANA")
                {
                    Data.SharedResourcePool.Instance.HHoperatingState = "TELANGANA";
                }
            }
            catch (Exception)  
            {

            }
        }
        #endregion
        #region Windows_Form_Component_Designer

        /// <summary>
        /// Positions are computed from the screen size. Labels sit in one column, each half a label
        /// height below the one before, with each input at its label's right edge. On a
        /// 240-pixel-wide screen at x 0, a label is 240*40/100+10 = 106 wide at x 10, so the text
        /// box starts at 116 and is 240/2-10 = 110 wide, ending at 226. Cancel and Submit split the
        /// bottom row in half. The checkbox sits one button height above them. The location and
        /// state lists are fixed tables.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblIP = new System.Windows.Forms.Label();
            this.txtIPaddress = new System.Windows.Forms.TextBox();           
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSubmit = new System.Windows.Forms.Button();            
            this.btnUpdate = new System.Windows.Forms.Button();
            this.txtDeviceID = new System.Windows.Forms.TextBox();
            this.lblHandHeldID = new System.Windows.Forms.Label();
            this.txtTimeOut = new System.Windows.Forms.TextBox();
            this.lblLocType = new System.Windows.Forms.Label();
            this.lblLease = new System.Windows.Forms.Label();
            this.cmbLocation = new System.Windows.Forms.ComboBox();
            this.cmbLease = new System.Windows.Forms.ComboBox();
            this.cmbState = new System.Windows.Forms.ComboBox();
            this.chkShowProcessed = new System.Windows.Forms.CheckBox();
            this.SuspendLayout(); 


            // lblIP
            // 
            this.lblIP.Font = new System.Drawing.Font("Tahoma", 10f, FontStyle.Bold);
            this.lblIP.Name = "lblIP";
            this.lblIP.Text = "IP Address";

            this.lblIP.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width * 40 / 100 + leftPadding, Data.SharedResourcePool.HeightLbl);
            this.lblIP.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + leftPadding, 
                Screen.PrimaryScreen.WorkingArea.Height / 8);

            // lblHandHeldID
            // 
            this.lblHandHeldID.Font = new System.Drawing.Font("Tahoma", 10f, FontStyle.Bold);
            this.lblHandHeldID.Name = "lblHandHeldID";
            this.lblHandHeldID.Text = "Device ID";

            this.lblHandHeldID.Size = new Size(lblIP.Bounds.Width, Data.SharedResourcePool.HeightLbl);
            this.lblHandHeldID.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + leftPadding,
                lblIP.Bounds.Bottom + lblIP.Height / 2);

            

            // lblLocType
            // 
            this.lblLocType.Font = new System.Drawing.Font("Tahoma", 10f, FontStyle.Bold);
            this.lblLocType.Name = "lblLocType";
            this.lblLocType.Text = "Location Type";

            this.lblLocType.Size = new Size(lblIP.Bounds.Width, Data.SharedResourcePool.HeightLbl);
            this.lblLocType.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + leftPadding,
                lblHandHeldID.Bounds.Bottom + lblIP.Height / 2);


            // lblLease
            // 
            this.lblLease.Font = new System.Drawing.Font("Tahoma", 10f, FontStyle.Bold);
            this.lblLease.Name = "lblLease";
            this.lblLease.Text = "State";

            this.lblLease.Size = new Size(lblIP.Bounds.Width, Data.SharedResourcePool.HeightLbl);
            this.lblLease.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + leftPadding,
                lblLocType.Bounds.Bottom + lblIP.Height / 2);

            // txtIPaddress
            // 
            this.txtIPaddress.Name = "txtIPaddress";
            this.txtIPaddress.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2 - 10, 20);
            this.txtIPaddress.TabIndex = 1;
            this.txtIPaddress.Location = new System.Drawing.Point(lblIP.Bounds.Right, lblIP.Bounds.Y);
 
            // txtDeviceID
            // 
            this.txtDeviceID.Name = "txtDeviceID";
            this.txtDeviceID.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2 - 10, 20);
            this.txtDeviceID.TabIndex = 2;
            this.txtDeviceID.Location = new System.Drawing.Point(lblHandHeldID.Bounds.Right, lblHandHeldID.Bounds.Y);

            // txtTimeOut
            // 
            this.txtTimeOut.Name = "txtTimeOut";
            this.txtTimeOut.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2 - 10, 20);
            this.txtTimeOut.TabIndex = 3;
            this.txtTimeOut.Location = new System.Drawing.Point(lblLocType.Bounds.Right, lblLocType.Bounds.Y);

            // cmbLocation
            // 
            this.cmbLocation.Name = "cmbLocation";
            this.cmbLocation.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2 - 10, 20);
            this.cmbLocation.TabIndex = 3;
            this.cmbLocation.Location = new System.Drawing.Point(lblLocType.Bounds.Right, lblLocType.Bounds.Y);

            DataTable dtLocation = new DataTable();
            dtLocation.Columns.Add("ID");
            dtLocation.Columns.Add("Name");

            dtLocation.Rows.Add(1, "DISTILLERY");
            dtLocation.Rows.Add(2, "DEPOT");
            dtLocation.Rows.Add(3, "VEND");
            dtLocation.Rows.Add(4, "CENTRAL");

            this.cmbLocation.ValueMember = "ID";
            this.cmbLocation.DisplayMember = "Name";
            this.cmbLocation.DataSource = dtLocation;

            // cmbState
            // 
            this.cmbState.Name = "cmbState";
            this.cmbState.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2 - 10, 20);
            this.cmbState.TabIndex = 4;
            this.cmbState.Location = new System.Drawing.Point(lblLease.Bounds.Right, lblLease.Bounds.Y);

            DataTable dtState = new DataTable();
            dtState.Columns.Add("ID");
            dtState.Columns.Add("Name");

            dtState.Rows.Add(1, "Andhra Pradesh");
            dtState.Rows.Add(2, "Telangana");

            this.cmbState.ValueMember = "ID";
            this.cmbState.DisplayMember = "Name";
            this.cmbState.DataSource = dtState;
            
            // btnCancel
            // 
            this.btnCancel.BackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
            this.btnCancel.ForeColor = Data.SharedResourcePool.Instance.ThemeTextColor;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 10f, FontStyle.Bold);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TabIndex = 6;

           

            this.btnCancel.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, Data.SharedResourcePool.HeightBtn);
            this.btnCancel.Location = new Point(Screen.PrimaryScreen.Bounds.X,
                Screen.PrimaryScreen.WorkingArea.Height - btnCancel.Height);
            this.btnCancel.Click += new EventHandler(btnCancel_Click);

            //	btnSubmit
            // 
            this.btnSubmit.BackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
            this.btnSubmit.ForeColor = Data.SharedResourcePool.Instance.ThemeTextColor;
            this.btnSubmit.Font = new System.Drawing.Font("Tahoma", 10f, FontStyle.Bold);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.TabIndex = 7;
            this.btnSubmit.Text = "Submit";
            this.btnSubmit.Click += new EventHandler(btnSubmit_Click);

            this.btnSubmit.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, Data.SharedResourcePool.HeightBtn);
            this.btnSubmit.Location = new Point(btnSubmit.Size.Width,
                Screen.PrimaryScreen.WorkingArea.Height - btnSubmit.Height);


            // btnUpdate
            // 
            this.btnUpdate.BackColor = Data.SharedResourcePool.Instance.ThemeBackColor;
            this.btnUpdate.ForeColor = Data.SharedResourcePool.Instance.ThemeTextColor;
            this.btnUpdate.Font = new System.Drawing.Font("Tahoma", 10f, FontStyle.Bold);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.TabIndex = 4;
            this.btnUpdate.Text = "Check for update..";
            this.btnUpdate.Click += new EventHandler(btnUpdate_Click);

            this.btnUpdate.Size = new Size(this.cmbLocation.Right - leftPadding, Data.SharedResourcePool.HeightBtn);
            this.btnUpdate.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + leftPadding,
                lblLease.Bottom + lblLease.Height / 2);


           

            // chkShowProcessed
            // 
            this.chkShowProcessed.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width - leftPadding, 20);
            this.chkShowProcessed.Name = "chkShowProcessed";
            this.chkShowProcessed.TabIndex = 5;
            this.chkShowProcessed.Text = "Show completed ASN / TP.";
            this.chkShowProcessed.Font = new System.Drawing.Font("Tahoma", 10f, FontStyle.Bold);

            this.chkShowProcessed.Location = new System.Drawing.Point(leftPadding,
                Screen.PrimaryScreen.WorkingArea.Height - btnCancel.Height * 2);


            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 320);

            this.Controls.Add(this.cmbLocation);
            this.Controls.Add(this.cmbState);
            this.Controls.Add(this.lblLocType);
            this.Controls.Add(this.lblLease);
            this.Controls.Add(this.txtDeviceID);
            this.Controls.Add(this.lblHandHeldID);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.txtIPaddress);
            this.Controls.Add(this.chkShowProcessed);
            this.Controls.Add(this.lblIP);

            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "Setting";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }
        #endregion

        #region Events
        /// <summary>
        /// The update thread is aborted and joined first, so it cannot call UpdatingMessage on the
        /// disposed button. The Process object fetched afterwards is released only as an object,
        /// and the program keeps running.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                if (checkUpdThread != null)
                {
                    checkUpdThread.Abort();
                    checkUpdThread.Join();
                }
                this.Dispose();
                this.Close();
                System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();
                p.Dispose();
                p.Close();
            }
            catch (Exception)
            {

            }
        }
 
        /// <summary>
        /// Submits the changes made by the user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                // The trimmed text is what gets validated. On failure the form stays open, and
                // SetSetting stores the untrimmed text.
                if (!objValidation.ValidateIP(this.txtIPaddress.Text.Trim()))
                {
                    MessageBox.Show("Invalid IP address.", "Message", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                else
                    SetSetting();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Used for checking Update
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // Each press starts another worker thread, even while an earlier one may still be
                // running.
                CreatingNewThread();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Update Section
        
        /// <summary>
        /// Called from the worker thread. When off the UI thread, it re-invokes itself through the
        /// button's Invoke, which blocks the worker until the UI thread has run the second call,
        /// and that second call takes the else branch.
        /// </summary>
        public void UpdatingMessage(string msg)
        {
            if (btnUpdate.InvokeRequired)
            {
                btnUpdate.Invoke(new UpdateMessageDelegate(UpdatingMessage), new object[] { msg });
                return;
            }
            else
            {
                btnUpdate.Text = msg;
            }
        }
       
        private void CreatingNewThread()
        {            
            CheckUpdate CU = new CheckUpdate(this);
            // The reference is kept so that Cancel can abort the download.
            checkUpdThread = new Thread(new ThreadStart(CU.DownloadCabFile));
            checkUpdThread.Start();
        }
        #endregion
        /// <summary>
        /// Configures Settings
        /// </summary>
        private void SetSetting()
        {
            try
            {
                // The IP is checked and stored in the pool and config before the device ID is
                // checked. An empty ID therefore returns with the new IP already held in memory
                // but not saved.
                if(txtIPaddress.Text == string.Empty)
                {
                    MessageBox.Show("IP Address not configured", "Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return;
                }
                Data.SharedResourcePool.Instance.ConfigManager.IpAddress = this.txtIPaddress.Text;
                Data.SharedResourcePool.Instance.ServerIP = this.txtIPaddress.Text;
            
                if (txtDeviceID.Text == string.Empty)
                {
                    MessageBox.Show("Enter Handheld Id", "Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return;
                }
           
                Data.SharedResourcePool.Instance.HandheldID = this.txtDeviceID.Text.ToString();
                Data.SharedResourcePool.Instance.ConfigManager.PDAId = this.txtDeviceID.Text.ToString();

                // The location and state are stored as the combos' display text, in both the
                // config and the pool.
                Data.SharedResourcePool.Instance.ConfigManager.HHLocType =
                    Data.SharedResourcePool.Instance.HHoperatingLoc = this.cmbLocation.Text;

                Data.SharedResourcePool.Instance.ConfigManager.HHOperatingState =
                    Data.SharedResourcePool.Instance.HHoperatingState = this.cmbState.Text;

                if (chkShowProcessed.CheckState == CheckState.Checked)
                {
                    Data.SharedResourcePool.Instance.ConfigManager.ShowComplete = "1";
                    Data.SharedResourcePool.Instance.ShowComplete = true;
                }
                else
                {
                    Data.SharedResourcePool.Instance.ConfigManager.ShowComplete = "0";
                    Data.SharedResourcePool.Instance.ShowComplete = false;
                }

                Data.SharedResourcePool.Instance.URI_SERVICES =
                    Data.SharedResourcePool.Instance.ConfigManager.GetUriService =
                    "http://" + Data.SharedResourcePool.Instance.ConfigManager.IpAddress + "/" +
                    Data.SharedResourcePool.Instance.HHoperatingLoc.ToLower() + Data.SharedResourcePool.Instance.ConfigManager.URLPATH;

                // Persists every ConfigManager field set above, so it must stay after them. The
                // form closes only when nothing has thrown; an exception leaves it open with no
                // message.
                Data.SharedResourcePool.Instance.ConfigManager.SaveConfig();

                this.Dispose();                
                this.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
