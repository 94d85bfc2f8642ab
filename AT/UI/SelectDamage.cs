/*
 * A full-screen form where the user chooses whether a damage record is for a case or an item, and
 * can mark it as transit damage tied to a scanned reference. Construction builds every control in
 * code, sizing each from the primary screen. It clears the shared transit-damage ASN and points
 * the shared barcode reader at this form's scan and trigger handlers. A scan is routed by its
 * prefix into the text box and SharedResourcePool.mTransitDamageASN. Case or Item stores the ASN
 * and damage type in SharedResourcePool, unhooks the reader, opens Damage and closes; Back clears
 * the ASN, unhooks the reader and closes.
 */
using DorroTix;
using System;
using System.Drawing;
using System.Windows.Forms;
using BAL;
using Data;
using AT.SAL;

namespace AT.UI
{
    /// <summary>
    /// This frm is used for damages
    /// </summary>
    public class SelectDamage : Base, iResetSubscription
    {

        #region Variable Declaration
        private Button btnCase;
        private Button btnItem;
        private Button btnBack;
        private Panel panelDamageType;
        private Label lblDamgeType;
        private TextBox txtASN;
        private CheckBox chkBoxDamageType;
        private System.ComponentModel.IContainer components;

        #endregion

        /// <summary>
        /// Constructor for the SelectDamage class.
        /// </summary>
        /// 
        public SelectDamage()
        {
            // InitializeComponent only sets form-level properties. Init must run before
            // InitReader, because the scan handlers write to txtASN and focus btnBack, which Init
            // creates.
            InitializeComponent();
            objHeaderPanel.HeaderText.Text = "Select Damaged type";
            Init();
            InitReader();
        }

        private void Init()
        {
            try
            {
                objHeaderPanel.Width = Screen.PrimaryScreen.WorkingArea.Width;
                // Controls are created here rather than in the designer method, so their sizes and
                // positions can follow the device's screen size at run time.
                btnCase = new Button();
                btnItem = new Button();
                btnBack = new Button();
                panelDamageType = new Panel();
                chkBoxDamageType = new CheckBox();
                txtASN = new TextBox();
                lblDamgeType = new Label();
                panelDamageType.SuspendLayout();
                SuspendLayout();
                // 
                // btnCase
                btnCase.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnCase.Font = new Font("Tahoma", 11F, FontStyle.Bold);
                btnCase.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnCase.Name = "btnCase";
                // Worked example for a 240-pixel-wide screen: btnCase is 80 wide at x = 30, so its
                // right edge is at 110. The y value uses btnBack.Height as it stands at this
                // point, before btnBack is sized further down.
                btnCase.Size = new System.Drawing.Size((Screen.PrimaryScreen.Bounds.Width / 3), 64);
                btnCase.Location = new Point((Screen.PrimaryScreen.Bounds.Width/8),(((Screen.PrimaryScreen.WorkingArea.Height
                                           - btnBack.Height)/3) - btnCase.Height/2));
                btnCase.TabIndex = 0;
                btnCase.Text = "CASE";
                btnCase.Click += new EventHandler(btnCase_Click);
                // 
                // btnItem
                btnItem.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnItem.Font = new Font("Tahoma", 11F, FontStyle.Bold);
                btnItem.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnItem.Name = "btnItem";
                btnItem.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width / 3, 64);
                // On the same 240-pixel screen, btnItem starts at 240 * 9 / 16 = 135 and is 80
                // wide, ending at 215. That leaves a 25-pixel gap to the right of btnCase.
                btnItem.Location = new Point(Screen.PrimaryScreen.WorkingArea.Width * 9 / 16,
                                                (((Screen.PrimaryScreen.WorkingArea.Height
                                                - btnBack.Height) / 3) - btnItem.Height / 2));
                btnItem.TabIndex = 1;
                btnItem.Text = "ITEM";
                btnItem.Click += new EventHandler(btnItem_Click);
                // 
                // btnBack
                btnBack.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnBack.Font = new Font("Tahoma", 11F, FontStyle.Bold);
                btnBack.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnBack.Name = "btnBack";
                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                btnBack.TabIndex = 3;
                btnBack.Text = "Back";
                // btnBack spans the full width and sits flush with the bottom of the working area.
                // The panel's position further down is computed from this button's top edge, so
                // btnBack must be sized and placed first.
                btnBack.Location = new Point(Screen.PrimaryScreen.Bounds.Left,Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height);
                btnBack.Click += new EventHandler(btnBack_Click);
                // 
                // panelDamageType
                // 

                panelDamageType.BackColor = SharedResourcePool.Instance.ThemeFormColor;
                panelDamageType.Controls.Add(txtASN);
                panelDamageType.Controls.Add(chkBoxDamageType);
                panelDamageType.Name = "panelDamageType";
                panelDamageType.Size = new Size(Screen.PrimaryScreen.Bounds.Width, btnItem.Height);
                // The panel is placed 20 pixels above the top of btnBack and is as tall as
                // btnItem.
                panelDamageType.Location = new Point(Screen.PrimaryScreen.Bounds.X, (btnBack.Bounds.Top - (panelDamageType.Height + 20)));
                // 
                // chkBoxDamageType
                chkBoxDamageType.Font = new Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
                chkBoxDamageType.Name = "chkBoxDamageType";
                chkBoxDamageType.TabIndex = 1;
                chkBoxDamageType.Text = "Transit Damage";
                chkBoxDamageType.Size = new Size(Screen.PrimaryScreen.Bounds.Width - 40, 20);
                // The checkbox is left-aligned with btnCase and placed a tenth of the panel height
                // down, for example 6 pixels for a 64-pixel panel.
                chkBoxDamageType.Location = new Point(btnCase.Bounds.X, panelDamageType.Bounds.Height/10);
                chkBoxDamageType.CheckStateChanged += new EventHandler(chkBoxDamageType_CheckStateChanged);
                // txtASN
                txtASN.Name = "txtASN";
                txtASN.TabIndex = 1;
                txtASN.Visible = false;
                txtASN.Size = new Size((btnItem.Bounds.Right - btnCase.Bounds.Left), 20);
                // The text box spans from btnCase's left edge to btnItem's right edge, which is
                // 215 - 30 = 185 pixels in the 240-wide example. It sits just below the checkbox
                // and stays hidden until the checkbox is ticked.
                txtASN.Location = new Point(btnCase.Bounds.X, chkBoxDamageType.Bottom + chkBoxDamageType.Height/3);
                //
                // lblDamgeType
                lblDamgeType.Font = new Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
                lblDamgeType.Name = "lblDamgeType";
                lblDamgeType.Text = "Transit Damage";
                lblDamgeType.Size = new Size(212, 20);
                lblDamgeType.Location = new System.Drawing.Point(19, 7);
                //
                // Base
                // 
                AutoScaleMode = AutoScaleMode.Inherit;
                ClientSize = new System.Drawing.Size(320, 320);
                Controls.Add(btnBack);
                Controls.Add(btnCase);
                Controls.Add(btnItem);
                Controls.Add(panelDamageType);
                Name = "Select Damage";
                WindowState = FormWindowState.Maximized;
                FormBorderStyle = FormBorderStyle.None;
                // The panel and the form both resume layout without an immediate relayout, because
                // every position has already been set explicitly.
                panelDamageType.ResumeLayout(false);
                ResumeLayout(false);
                //
                // Clear the Transit Damage ASN value
                SharedResourcePool.Instance.mTransitDamageASN = string.Empty;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The reader lives in SharedResourcePool and is created, opened and started only when none
        /// exists yet. Later forms reuse the same reader and only replace its handlers. If the
        /// attenuation setting cannot be converted to an integer, the exception skips both handler
        /// registrations below.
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
                SharedResourcePool.Instance.mBarCodeReader.Attenuation = Convert.ToInt32(SharedResourcePool.Instance.ConfigManager.ReadAttenuation);
                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(OnBarcodeScanned);
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(OnTriggerPressed);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only the first tag of the array is used; an empty array throws, and the exception is
        /// swallowed. The text box is cleared first, so a tag that matches none of the three
        /// prefixes leaves txtASN empty and mTransitDamageASN unchanged. Prefixes are compared
        /// case-insensitively.
        /// </summary>
        private void OnBarcodeScanned(string[] tags)
        {
            try
            {
                SharedResourcePool.Instance.RawTag = tags[0];
                txtASN.Text = string.Empty;
                //Set the back button as the control focus to validate the latest text pressent in the txtASN.
                btnBack.Focus();
                #region Scanners

                if (SharedResourcePool.Instance.RawTag.ToLower().StartsWith(SharedResourcePool.MATCHCHARTP.ToLower()))
                {
                    OnTPScanned(SharedResourcePool.Instance.RawTag);
                }

                else if (SharedResourcePool.Instance.RawTag.ToLower().StartsWith(SharedResourcePool.MATCHCHARIMPORTPERMIT.ToLower()))
                {
                    OnIPScanned(SharedResourcePool.Instance.RawTag);

                }
                else if (SharedResourcePool.Instance.RawTag.ToLower().StartsWith(SharedResourcePool.MATCHCHARINTERDEPOT.ToLower()))
                {
                    OnIDTScanned(SharedResourcePool.Instance.RawTag);
                }
                #endregion
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The parameter is not read; the method works on SharedResourcePool.RawTag directly.
        /// MATCHCHARASN is prepended before the value is stored in both the shared ASN and the text
        /// box.
        /// </summary>
        private void OnTPScanned(string p)
        {
            try
            {
                SharedResourcePool.Instance.RawTag = SharedResourcePool.MATCHCHARASN + SharedResourcePool.Instance.RawTag;
                SharedResourcePool.Instance.mTransitDamageASN = txtASN.Text = SharedResourcePool.Instance.RawTag;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike the TP and inter-depot cases, import-permit tags are stored exactly as scanned,
        /// with no prefix added.
        /// </summary>
        private void OnIPScanned(string p)
        {
            try
            {
                SharedResourcePool.Instance.mTransitDamageASN = txtASN.Text = SharedResourcePool.Instance.RawTag;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handled the same way as a TP scan: MATCHCHARASN is prepended to the raw tag before it is
        /// stored.
        /// </summary>
        private void OnIDTScanned(string p)
        {
            try
            {
                SharedResourcePool.Instance.RawTag = SharedResourcePool.MATCHCHARASN + SharedResourcePool.Instance.RawTag;
                SharedResourcePool.Instance.mTransitDamageASN = txtASN.Text = SharedResourcePool.Instance.RawTag;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Acts only when the trigger state is 0xFF00; every other state is ignored. It clears the
        /// previous value, reopens the scanner and starts a new scan, whose result arrives through
        /// OnBarcodeScanned.
        /// </summary>
        private void OnTriggerPressed(int intTriggerState)
        {
            try
            {
                if (intTriggerState == 0xFF00)
                {
                    txtASN.Text = string.Empty;
                    btnBack.Focus();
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
        /// Both branches clear the text box, so switching the checkbox either way discards any
        /// previously scanned value.
        /// </summary>
        private void chkBoxDamageType_CheckStateChanged(object sender, System.EventArgs e)
        {
            try
            {
                CheckBox objCheckBox = (CheckBox)sender;

                if (objCheckBox.CheckState == CheckState.Checked)
                {
                    OnChecked();
                }
                else if (objCheckBox.CheckState == CheckState.Unchecked)
                {
                    OnUnChecked();
                }
            }
            catch (Exception)
            {
            }
        }

        private void OnUnChecked()
        {
            try
            {
                txtASN.Text = string.Empty;
                txtASN.Visible = false;
            }
            catch (Exception)
            {
            }
        }

        private void OnChecked()
        {
            try
            {
                txtASN.Text = string.Empty;
                txtASN.Visible = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// While transit damage is ticked, an empty text box blocks navigation. When unticked, the
        /// text box is still copied, so a value scanned while it was hidden is carried forward.
        /// </summary>
        private void btnItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (chkBoxDamageType.Checked && txtASN.Text == string.Empty)
                {
                    return;
                }
                SharedResourcePool.Instance.mTransitDamageASN = txtASN.Text;
                // BOTTLE is the damage-type value this form uses for the Item choice.
                SharedResourcePool.Instance.mDamageType = (int)SharedResourcePool.DamageType.BOTTLE; //Item
                NavigateToNextFrm();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows the same gate and hand-off as btnItem_Click, but records DamageType.CASE.
        /// </summary>
        private void btnCase_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (chkBoxDamageType.Checked && txtASN.Text == string.Empty)
                {
                    return;
                }
                SharedResourcePool.Instance.mTransitDamageASN = txtASN.Text;
                SharedResourcePool.Instance.mDamageType = (int)SharedResourcePool.DamageType.CASE; //Case
                NavigateToNextFrm();
            }
            catch (Exception)
            {
            }
        }

        private void btnBack_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The ASN is cleared so that forms opened later do not see a value scanned here.
                SharedResourcePool.Instance.mTransitDamageASN = string.Empty;
                FreeReaderEX();
                Dispose();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Detaches this form's handlers and stops scanning, but leaves the shared reader open for
        /// reuse. If no reader exists, the null reference is caught.
        /// </summary>
        public void FreeReaderEX()
        {
            try
            {
                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(null);
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(null);
                SharedResourcePool.Instance.mBarCodeReader.DoScan = false;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The reader is released before Damage is shown, so this form's handlers no longer receive
        /// scans once it is disposed. The damage type and ASN reach Damage only through
        /// SharedResourcePool.
        /// </summary>
        private void NavigateToNextFrm()
        {
            try
            {
                FreeReaderEX();
                // Cretae the instance for the Damage Class.
                Damage objDamage = new Damage();
                // Show the Damageclass and navigate to the Damage UI
                objDamage.Show();
                Dispose();
                this.Close();
            }
            catch (Exception)
            {
            }
        }

        #region iResetSubscription Members

        public void ResetSubscription()
        {
        }



        #endregion

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base form release
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (null != components))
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
            this.SuspendLayout();
            // 
            // SelectDamagetype
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(318, 295);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectDamage";
            this.Text = "ELDADEX";
            this.ResumeLayout(false);

        }
        #endregion

    }
}
