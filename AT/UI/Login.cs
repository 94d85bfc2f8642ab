/*
 * Runs the handheld's login screen. The constructor first loads Config.xml from the program folder
 * into the shared ConfigManager. It then builds the controls and copies the config values into the
 * SharedResourcePool singleton, building the service URI when none is stored. The OK handler
 * checks the device settings and input, calls AT.SAL.LogIn.Authenticate, saves the config and
 * opens MainEx. Each activation reloads the header image from the operating state. Every method
 * catches and discards all exceptions, so failures leave the form or shared state partly set with
 * no message.
 */
using System;
using System.Data;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using AT.SAL;
using Data;

namespace AT.UI
{
public class Login : AT.UI.Base
{
        #region ""Variables""
        private System.Windows.Forms.PictureBox pBoxHeaderImage;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtUserID;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.Label lblUserName;
        #endregion
         /// <summary>
         /// Created in the constructor and used by btnSubmit_Click to check the entered
         /// credentials.
         /// </summary>
         AT.SAL.LogIn objLogIn;

        public Login()
        {
            try
            {
                // This order matters: InitializeComponent reads ConfigManager.HHOperatingState, so
                // the config has to be loaded first. GetConfig writes into txtUserID and moves
                // focus, so it has to run after the controls exist. An exception anywhere here is
                // swallowed and leaves the form partly built.
                this.LoadConfig();
                this.objHeaderPanel.HeaderText.Text = "Login";
                InitializeComponent();
                this.GetConfig();
                this.objLogIn = new AT.SAL.LogIn();

            }
            catch ( Exception )
            {
            }
        }
        /// <summary>
        /// Looks for Config.xml in the folder that holds the running assembly. For example, an
        /// assembly at \Program Files\AT\AT.exe gives \Program Files\AT\Config.xml.
        /// </summary>
        private void LoadConfig()
        {
            try
            {
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string appPath = System.IO.Path.GetDirectoryName(codeBase);
                string path = System.IO.Path.Combine(appPath, "Config.xml");
                // If this throws, the exception is swallowed and ConfigManager keeps its earlier
                // value, which later config reads then use.
                SharedResourcePool.Instance.ConfigManager = new ConfigManager(path);
            }
            catch ( Exception )
            {
            }
        }
        /// <summary>
        /// Copies the screen size and the config values into the shared pool, prefills the user ID
        /// and picks the focused box. It then derives the service URI and saves the config.
        /// </summary>
        private void GetConfig()
        {
            try
            {
                SharedResourcePool.Instance.mScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
                SharedResourcePool.Instance.mScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
                SharedResourcePool.Instance.ServerIP = SharedResourcePool.Instance.ConfigManager.IpAddress;
                SharedResourcePool.Instance.HandheldID = SharedResourcePool.Instance.ConfigManager.PDAId;
                // This chained assignment sets the text box first, then the shared UserID, from
                // the stored config value.
                SharedResourcePool.Instance.UserID = this.txtUserID.Text = SharedResourcePool.Instance.ConfigManager.UserID;

                // Only the exact string "1" turns ShowComplete on. Any other value, such as "true"
                // or "", turns it off.
                if ( SharedResourcePool.Instance.ConfigManager.ShowComplete == "1" )
                {
                    SharedResourcePool.Instance.ShowComplete = true;
                }
                else
                {
                    SharedResourcePool.Instance.ShowComplete = false;
                }

                // With a stored user ID, focus goes straight to the password box.
                if ( this.txtUserID.Text.Equals("") )
                    this.txtUserID.Focus();
                else
                    this.txtPassword.Focus();
                SharedResourcePool.Instance.HHoperatingLoc = SharedResourcePool.Instance.ConfigManager.HHLocType.ToLower();
                SharedResourcePool.Instance.URI_SERVICES = SharedResourcePool.Instance.ConfigManager.GetUriService;
                // The device counts as unconfigured only when both the server IP and the handheld
                // ID are empty. In that case the URI building, the versioned header text and the
                // save are all skipped. btnSubmit_Click tests the same condition.
                if ( SharedResourcePool.Instance.ServerIP == string.Empty && SharedResourcePool.Instance.HandheldID == string.Empty )
                {
                    return;
                }
                if ( SharedResourcePool.Instance.ConfigManager.GetUriService == string.Empty )
                {
                    SharedResourcePool.Instance.URI_SERVICES = SharedResourcePool.Instance.ConfigManager.GetUriService = "http://" + SharedResourcePool.Instance.ConfigManager.IpAddress + "/" + SharedResourcePool.Instance.HHoperatingLoc.ToLower() + SharedResourcePool.Instance.ConfigManager.URLPATH;
                }
                this.objHeaderPanel.HeaderText.Text = "Login [" + SharedResourcePool.Instance.Version + "]";
                SharedResourcePool.Instance.ConfigManager.SaveConfig();

            }
            catch ( Exception )
            {
            }

        }

        /// <summary>
        /// To initialize Control
        /// </summary>
        private void InitializeComponent()
        {
            try
            {
                int xPadding = 10;

                lblUserName = new System.Windows.Forms.Label();
                pBoxHeaderImage = new System.Windows.Forms.PictureBox();
                lblPassword = new System.Windows.Forms.Label();
                txtUserID = new System.Windows.Forms.TextBox();
                txtPassword = new System.Windows.Forms.TextBox();
                btnCancel = new System.Windows.Forms.Button();
                btnSetting = new System.Windows.Forms.Button();
                btnSubmit = new System.Windows.Forms.Button();
                this.SuspendLayout();

                this.Activated += new EventHandler(Login_Activated);
                //switch operating state
                SharedResourcePool.Instance.HHoperatingState = SharedResourcePool.Instance.ConfigManager.HHOperatingState.ToUpper();
                Stream Login_headerimage = new MemoryStream();
                if ( SharedResourcePool.Instance.HHoperatingState == "ANDHRA" )
                {
                    Login_headerimage = Assembly.GetExecutingAssembly().GetManifestResourceStream("AT.UI.Images.ANDHRA_240_100.png");
                }
                else if ( SharedResourcePool.Instance.HHoperatingState == "TELANGANA" )
                {
                    Login_headerimage = Assembly.GetExecutingAssembly().GetManifestResourceStream("AT.UI.Images.TELANGANA_240_100.png");
                }
                else
                {
                    Login_headerimage = Assembly.GetExecutingAssembly().GetManifestResourceStream("AT.UI.Images.ANDHRA_240_100.png");
                }
                pBoxHeaderImage.Image = new Bitmap(Login_headerimage);


                this.pBoxHeaderImage.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.Location.X, this.objHeaderPanel.Height);
                this.pBoxHeaderImage.Name = "pBoxHeaderImage";
                this.pBoxHeaderImage.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width, pBoxHeaderImage.Image.Height);
                // lblUserName
                this.lblUserName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
                this.lblUserName.Name = "lblUserName";
                this.lblUserName.Text = "User ID";
                this.lblUserName.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + xPadding, pBoxHeaderImage.Bounds.Bottom + lblUserName.Bounds.Height / 2);
                // lblPassword

                this.lblPassword.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
                this.lblPassword.Name = "lblPassword";
                this.lblPassword.Text = "Password";
                this.lblPassword.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + xPadding, lblUserName.Bounds.Bottom + lblPassword.Bounds.Height / 2);
                // txtUserID

                this.txtUserID.Name = "txtUserID";
                this.txtUserID.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2 - 10, 20);
                this.txtUserID.TabIndex = 1;
                this.txtUserID.Location = new System.Drawing.Point(lblUserName.Bounds.Right, lblUserName.Bounds.Y);
                // txtPassword

                this.txtPassword.Name = "txtPassword";
                this.txtPassword.PasswordChar = '*';
                this.txtPassword.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2 - 10, 20);
                this.txtPassword.TabIndex = 2;
                this.txtPassword.Location = new System.Drawing.Point(lblPassword.Bounds.Right, lblPassword.Bounds.Y);
                // btnSubmit

                this.btnSubmit.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                this.btnSubmit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
                this.btnSubmit.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                this.btnSubmit.Name = "btnSubmit";
                this.btnSubmit.Size = new System.Drawing.Size(70, txtPassword.Bounds.Bottom - txtUserID.Bounds.Top);
                this.btnSubmit.TabIndex = 3;
                this.btnSubmit.Text = "OK";
                this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
                this.btnSubmit.Location = new System.Drawing.Point(txtPassword.Bounds.Left, txtPassword.Bounds.Bottom + txtPassword.Bounds.Height / 2);
                // btnCancel

                this.btnCancel.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                this.btnCancel.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
                this.btnCancel.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                this.btnCancel.Name = "btnCancel";
                this.btnCancel.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                this.btnCancel.TabIndex = 4;
                this.btnCancel.Text = "Exit";
                this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
                this.btnCancel.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X, Screen.PrimaryScreen.WorkingArea.Height - this.btnCancel.Height);
                // btnSetting

                this.btnSetting.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                this.btnSetting.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
                this.btnSetting.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                this.btnSetting.Name = "btnSetting";
                this.btnSetting.Size = new System.Drawing.Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                this.btnSetting.TabIndex = 5;
                this.btnSetting.Text = "Setting";
                this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
                this.btnSetting.Location = new System.Drawing.Point(Screen.PrimaryScreen.Bounds.X + btnCancel.Size.Width, Screen.PrimaryScreen.WorkingArea.Height - this.btnSetting.Height);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
                this.ClientSize = new System.Drawing.Size(320, 320);
                this.Controls.Add(this.btnSubmit);
                this.Controls.Add(this.btnSetting);
                this.Controls.Add(this.btnCancel);
                this.Controls.Add(this.txtPassword);
                this.Controls.Add(this.txtUserID);
                this.Controls.Add(this.lblPassword);
                this.Controls.Add(this.pBoxHeaderImage);
                this.Controls.Add(this.lblUserName);
                this.Location = new System.Drawing.Point(0, 0);
                this.Name = "Login";
                this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                this.ResumeLayout(false);
                Login_headerimage.Close();
                Login_headerimage.Dispose();
            }
            catch ( Exception )
            {
            }
        }


        /// <summary>
        /// Reloads the header image each time the form becomes active. This way any change to
        /// HHOperatingState made while the form was inactive shows up when the user returns. Any
        /// state other than ANDHRA or TELANGANA uses the ANDHRA image.
        /// </summary>
        private void Login_Activated(Object sender, EventArgs e)
        {
            try
            {
                SharedResourcePool.Instance.HHoperatingState = SharedResourcePool.Instance.ConfigManager.HHOperatingState.ToUpper();
                Stream headerImage = new MemoryStream();
                if ( SharedResourcePool.Instance.HHoperatingState == "ANDHRA" )
                {
                    headerImage = Assembly.GetExecutingAssembly().GetManifestResourceStream("AT.UI.Images.ANDHRA_240_100.png");
                }
                else if ( SharedResourcePool.Instance.HHoperatingState == "TELANGANA" )
                {
                    headerImage = Assembly.GetExecutingAssembly().GetManifestResourceStream("AT.UI.Images.TELANGANA_240_100.png");
                }
                else
                {
                    headerImage = Assembly.GetExecutingAssembly().GetManifestResourceStream("AT.UI.Images.ANDHRA_240_100.png");
                }
                // The new bitmap is assigned before the old one is disposed, so the picture box
                // never holds a disposed image.
                Image oldImage = pBoxHeaderImage.Image;
                pBoxHeaderImage.Image = new Bitmap(headerImage);
                if ( oldImage != null )
                    oldImage.Dispose();
                // The Bitmap has already been built from the stream, and here the stream itself is
                // released.
                headerImage.Close();
                headerImage.Dispose();
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// To create LogIn
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                // Settings are checked before credentials, so an unconfigured device gets the
                // settings message even when both boxes are filled.
                if ( SharedResourcePool.Instance.ServerIP == string.Empty && SharedResourcePool.Instance.HandheldID == string.Empty )
                {
                    MessageBox.Show("Device not configured." + "\n" + "Please check the settings.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                // This empty test uses the untrimmed text, while the values stored below are
                // trimmed.
                if ( this.txtUserID.Text == string.Empty || this.txtPassword.Text == string.Empty )
                {
                    MessageBox.Show("Please enter the valid UserID / Password.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                // The trimmed user ID goes into both the shared pool and ConfigManager. The config
                // is written to disk only after a successful Authenticate.
                SharedResourcePool.Instance.UserID = SharedResourcePool.Instance.ConfigManager.UserID = this.txtUserID.Text.Trim();
                SharedResourcePool.Instance.UserPassword = this.txtPassword.Text.Trim();
                if( this.objLogIn.Authenticate(SharedResourcePool.Instance.UserID,SharedResourcePool.Instance.UserPassword))
                {
                    SharedResourcePool.Instance.ConfigManager.SaveConfig();
                    // MainEx is opened with Show, and this handler does not close the Login form.
                    MainEx obj = new MainEx();
                    obj.Show();
                }
                else
                {
                    // A failed Authenticate shows the same message as empty input, so the user
                    // cannot tell the two cases apart.
                    MessageBox.Show("Please enter the valid UserID / Password.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// Queries GetRoles.php under URI_SERVICES with the upper-cased user ID. For example, user
        /// "op1" gives "...&amp;ROLE=OP1".
        /// </summary>
        private bool SwitchOnRoles()
        {
            try
            {
                AT.SAL.LogIn Lobj = new AT.SAL.LogIn();
                string dt = Lobj.GetRoles(SharedResourcePool.Instance.URI_SERVICES + "GetRoles.php?format%20=json&ROLE=" + SharedResourcePool.Instance.UserID.ToUpper());
                // Any non-null reply counts as success, and the content is not examined. An
                // exception returns false.
                if ( dt != null )
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch ( Exception )
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the shared operation list if it is null, or empties it, then fills it with four
        /// fixed operations.
        /// </summary>
        private bool GetCentralStub()
        {
            try
            {
                // A single objTemp is reused: ID and DisplayName are reassigned before each Add.
                SharedResourcePool.Operation objTemp;
                objTemp = new SharedResourcePool.Operation();
                    if ( SharedResourcePool.Instance.mOperationList == null )
                    {
                        SharedResourcePool.Instance.mOperationList = new List<SharedResourcePool.Operation>();
                    }
                    else
                    {
                        SharedResourcePool.Instance.mOperationList.Clear();
                    }
                    objTemp.ID = "EventPermit";
                    objTemp.DisplayName = "Event Permit";
                    SharedResourcePool.Instance.mOperationList.Add(objTemp);
                    objTemp.ID = "CaseBarcode";
                    objTemp.DisplayName = "Case Barcode";
                    SharedResourcePool.Instance.mOperationList.Add(objTemp);
                    objTemp.ID = "BottleBarcode";
                    objTemp.DisplayName = "Bottle Barcode";
                    SharedResourcePool.Instance.mOperationList.Add(objTemp);
                    objTemp.ID = "Miscelleneous";
                    objTemp.DisplayName = "Miscelleneous";
                    SharedResourcePool.Instance.mOperationList.Add(objTemp);
                // The method returns true once all four Add calls complete, and false only if an
                // exception is thrown.
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }
        /// <summary>
        /// Works like GetCentralStub but loads eight fixed operations, from SHIP through SHORTAGE,
        /// replacing whatever the shared list held.
        /// </summary>
        private bool GetStub()
        {
            try
            {
                SharedResourcePool.Operation objTemp;
                objTemp = new SharedResourcePool.Operation();
                if ( SharedResourcePool.Instance.mOperationList == null )
                {
                    SharedResourcePool.Instance.mOperationList = new List<SharedResourcePool.Operation>();
                }
                else
                {
                    SharedResourcePool.Instance.mOperationList.Clear();
                }
                objTemp.ID = "SHIP";
                objTemp.DisplayName = "SHIP";
                SharedResourcePool.Instance.mOperationList.Add(objTemp);
                objTemp.ID = "RECEIVE";
                objTemp.DisplayName = "RECEIVE";
                SharedResourcePool.Instance.mOperationList.Add(objTemp);
                objTemp.ID = "VERIFY";
                objTemp.DisplayName = "VERIFY";
                SharedResourcePool.Instance.mOperationList.Add(objTemp);
                objTemp.ID = "DAMAGE";
                objTemp.DisplayName = "DAMAGE";
                SharedResourcePool.Instance.mOperationList.Add(objTemp);
                objTemp.ID = "REPACK";
                objTemp.DisplayName = "REPACK";
                SharedResourcePool.Instance.mOperationList.Add(objTemp);
                objTemp.ID = "REPLACE";
                objTemp.DisplayName = "REPLACE";
                SharedResourcePool.Instance.mOperationList.Add(objTemp);
                objTemp.ID = "REGISTER";
                objTemp.DisplayName = "REGISTER";
                SharedResourcePool.Instance.mOperationList.Add(objTemp);
                objTemp.ID = "SHORTAGE";
                objTemp.DisplayName = "SHORTAGE";
                SharedResourcePool.Instance.mOperationList.Add(objTemp);
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }
        /// <summary>
        /// For Setting Form
        /// </summary>
        private void btnSetting_Click(object sender, EventArgs e)
        {
            try
            {
                // The Setting form is opened without a dialog, so Login stays open beneath it.
                Setting objSetting = new Setting();
                objSetting.Show();
            }
            catch ( Exception )
            {
            }
        }


        /// <summary>
        /// Close the Current Dialog
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Exit disposes and closes this form, then ends the message loop with
            // Application.Exit. Exceptions along the way are swallowed.
            try
            {
                this.Dispose(true);
                this.Close();
                System.Diagnostics.Process.GetCurrentProcess().Dispose();
                System.Diagnostics.Process.GetCurrentProcess().Close();
                Application.Exit();
            }
            catch ( Exception )
            {
            }
        }
}
}
