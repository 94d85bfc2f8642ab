/*
 * Runs a full-screen barcode verification form: it reads a code typed into a text box or delivered
 * by the shared scanner, sends it to a verification handler under a type code chosen from the
 * code's prefix or length, and then shows either a tracking grid or a red "invalid" panel. The
 * scanner, the operation ID, the last raw tag, the track list and the current verification result
 * all live in SharedResourcePool, so this form and the handlers it calls exchange data through
 * that singleton rather than through arguments. Construction must run Init before DrawGrid because
 * the grid's size depends on the Back and Verify buttons. The Track/Complete button either sends
 * an inward or outward movement for IN/OUT operations or, for other operations, resets the form
 * for the next scan. Leaving the form clears the operation ID and detaches the scanner callbacks
 * before disposing.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DorroTix;
using System.Data;
using System.Data.SqlClient;

using AT.SAL;

using AT.Controls;
using ColumnStyle = AT.Controls.ColumnStyle;

using Data;

namespace AT.UI
{
    /// <summary>
    /// Summary description for Verification.
    /// </summary>
    public class Verification : AT.UI.Base, iResetSubscription
    {
        /// <summary>
        /// Parameterless callback type used with Control.Invoke so UpdateData, DrawPanel and
        /// DrawInvalidPanel can run on the thread that owns the target control.
        /// </summary>
        public delegate void UpdatedUI();

        /// <summary>
        /// Left margin in pixels for the barcode text box, measured from the screen's left edge.
        /// </summary>
        private const int PADDINGX = 20;
        /// <summary>
        /// Trigger-state value that OnTriggerPressed compares against; only this exact value
        /// restarts scanning, and every other state is ignored.
        /// </summary>
        private const int TRIGGERSTATE_ON = 65280;

        private System.ComponentModel.IContainer components;
        private Label lblShipMsg;
        private Panel panelVerification;
        private Label lblItemCode;
        private Label lblStatusRes;
        private Label lblQuantityRes;
        private Label lblVolumeRes;
        private Label lblNameRes;
        private Label lblStatus;
        private Label lblQuantity;
        private Label lblVolume;
        private Label lblName;
        private Button btnBack;
        private Button btnTrack;
        private Button btnVerify;
        private TextBox txtBarCode;
        private Label lblScannedTag;
        private Label lblErrorMsg;
        private ColumnStyle myStyle;
        /// <summary>
        /// Created once by DrawGrid and reused afterwards; DrawGrid returns early when it is
        /// already set, so its columns are never added twice.
        /// </summary>
        private DataGrid mainGrid;
        /// <summary>
        /// Public and not assigned anywhere in this class, so it stays null unless another class
        /// sets it.
        /// </summary>
        public Hashtable mMapItemCodeCaseID;
        /// <summary>
        /// Created on the first InitObjects call and cleared on later calls; IsTagInMap locks its
        /// SyncRoot before reading it.
        /// </summary>
        public Hashtable m_TagTable;
        /// <summary>
        /// Performs the actual lookup for each scanned code; every On...Scanned method depends on
        /// it being created in InitObjects first.
        /// </summary>
        private VerificationHandler objEventVerification;
        /// <summary>
        /// Only created for IN and OUT operations, which are also the only cases where
        /// btnTrack_Click calls SendInWard or SendOutWard to use it.
        /// </summary>
        private InOut objInOutHandler;
        /// <summary>
        /// Chooses between the item and product track events in btnTrack_Click; OnBarcodeScanned
        /// sets it back to false after each scan it finishes.
        /// </summary>
        public bool IsItem;

        /// <summary>
        /// Backing table for mainGrid; DrawGrid adds its two columns and UpdateData refills its
        /// rows after each successful verification.
        /// </summary>
        private DataTable objDataTable = new DataTable();
        private DataGridTableStyle objDataGridTableStyle = new DataGridTableStyle();

        /// <summary>
        /// The call order matters: Init creates the buttons and text box that InitObjects,
        /// InitReader and DrawGrid use, and DrawGrid sizes the grid from btnBack and btnVerify.
        /// </summary>
        public Verification()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Header text is set after InitializeComponent, because objHeaderPanel comes from the
            // base class and the designer code here does not touch it.
            objHeaderPanel.HeaderText.Text = "Verification";

            Init();
            InitObjects();
            InitReader();
            DrawGrid();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; the controls created in Init belong to
            // Controls and are released through base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Creates the result labels and the panel with fixed placeholder positions. DrawPanel and
        /// DrawInvalidPanel later move and resize them to fit the screen, and only lblShipMsg is
        /// added to the form here.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblShipMsg = new System.Windows.Forms.Label();
            this.panelVerification = new System.Windows.Forms.Panel();
            this.lblItemCode = new System.Windows.Forms.Label();
            this.lblStatusRes = new System.Windows.Forms.Label();
            this.lblQuantityRes = new System.Windows.Forms.Label();
            this.lblVolumeRes = new System.Windows.Forms.Label();
            this.lblNameRes = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblQuantity = new System.Windows.Forms.Label();
            this.lblVolume = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblShipMsg
            // 
            this.lblShipMsg.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblShipMsg.Location = new System.Drawing.Point(3, 31);
            this.lblShipMsg.Name = "lblShipMsg";
            this.lblShipMsg.Size = new System.Drawing.Size(314, 20);
            this.lblShipMsg.Text = "Scan barcode on shipping form";
            this.lblShipMsg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // panelVerification
            // 
            this.panelVerification.Location = new System.Drawing.Point(0, 0);
            this.panelVerification.Name = "panelVerification";
            this.panelVerification.Size = new System.Drawing.Size(100, 100);
            // 
            // lblItemCode
            // 
            this.lblItemCode.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblItemCode.Location = new System.Drawing.Point(32, 108);
            this.lblItemCode.Name = "lblItemCode";
            this.lblItemCode.Size = new System.Drawing.Size(145, 16);
            this.lblItemCode.Text = "To Location";
            // 
            // lblStatusRes
            // 
            this.lblStatusRes.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblStatusRes.Location = new System.Drawing.Point(144, 142);
            this.lblStatusRes.Name = "lblStatusRes";
            this.lblStatusRes.Size = new System.Drawing.Size(160, 20);
            this.lblStatusRes.Text = string.Empty;
            // 
            // lblQuantityRes
            // 
            this.lblQuantityRes.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblQuantityRes.Location = new System.Drawing.Point(144, 97);
            this.lblQuantityRes.Name = "lblQuantityRes";
            this.lblQuantityRes.Size = new System.Drawing.Size(160, 20);
            this.lblQuantityRes.Text = string.Empty;
            // 
            // lblVolumeRes
            // 
            this.lblVolumeRes.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblVolumeRes.Location = new System.Drawing.Point(143, 54);
            this.lblVolumeRes.Name = "lblVolumeRes";
            this.lblVolumeRes.Size = new System.Drawing.Size(160, 20);
            this.lblVolumeRes.Text = string.Empty;
            // 
            // lblNameRes
            // 
            this.lblNameRes.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblNameRes.Location = new System.Drawing.Point(144, 18);
            this.lblNameRes.Name = "lblNameRes";
            this.lblNameRes.Size = new System.Drawing.Size(160, 20);
            this.lblNameRes.Text = string.Empty;
            // 
            // lblStatus
            // 
            this.lblStatus.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblStatus.Location = new System.Drawing.Point(4, 140);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(80, 20);
            this.lblStatus.Text = "Status";
            // 
            // lblQuantity
            // 
            this.lblQuantity.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblQuantity.Location = new System.Drawing.Point(4, 95);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.Size = new System.Drawing.Size(80, 20);
            this.lblQuantity.Text = "Quantity";
            // 
            // lblVolume
            // 
            this.lblVolume.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblVolume.Location = new System.Drawing.Point(3, 52);
            this.lblVolume.Name = "lblVolume";
            this.lblVolume.Size = new System.Drawing.Size(80, 20);
            this.lblVolume.Text = "Volume";
            // 
            // lblName
            // 
            this.lblName.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblName.Location = new System.Drawing.Point(4, 16);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(80, 20);
            this.lblName.Text = "Name";
            // 
            // Verification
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
            this.Name = "Verification";
            this.Text = "ELDADEX";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Prepares per-form state. It creates the verification handler, creates the in/out handler
        /// only for IN and OUT operations, and empties the shared track list and the tag table so
        /// results from an earlier form do not show in the grid.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                objEventVerification = new VerificationHandler();
                //Only for in & out operations
                if (SharedResourcePool.Instance.strOperationID == "IN" ||
                    SharedResourcePool.Instance.strOperationID == "OUT")
                {
                    // For any other operation ID objInOutHandler stays null, which is why only the
                    // IN and OUT branches of btnTrack_Click use it.
                    objInOutHandler = new InOut();
                }
                //Subscribe the Verify event handler.
                SubscribeVerifyEventHandler();
                SubscribeTrackEventHandler();
                // Reuses an existing table instead of replacing it, so any reference already held
                // to m_TagTable keeps pointing at the live, now empty, table.
                if (m_TagTable == null)
                {
                    m_TagTable = new Hashtable();
                }
                else
                {
                    m_TagTable.Clear();
                }
                // UpdateData reads mTrackList without a null check, so making sure it exists here
                // keeps the grid refresh from failing on the first scan.
                if (SharedResourcePool.Instance.mTrackList != null)
                {
                    SharedResourcePool.Instance.mTrackList.Clear();
                }
                else
                {
                    SharedResourcePool.Instance.mTrackList = new System.Collections.Generic.List<SharedResourcePool.Track>();
                }

            }
            catch (Exception)
            {
            }
        }

        private void SubscribeVerifyEventHandler()
        {
        }
        private void SubscribeTrackEventHandler()
        {
        }

        /// <summary>
        /// Builds the controls that are created in code rather than by the designer and lays them
        /// out relative to the screen size. Because it runs before DrawGrid, btnBack and btnVerify
        /// already have their final bounds when the grid is sized.
        /// </summary>
        private void Init()
        {
            try
            {
                objHeaderPanel.Width = Screen.PrimaryScreen.WorkingArea.Width;
                SuspendLayout();
                btnBack = new Button();
                btnTrack = new Button();
                lblScannedTag = new Label();
                lblErrorMsg = new Label();
                txtBarCode = new TextBox();
                btnVerify = new Button();
                lblShipMsg.Text = "Scan Barcode of item to verify.";
                lblShipMsg.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightLbl);
                // Places the prompt half its own height below the header panel; the X coordinate
                // is taken from the screen's Top value.
                lblShipMsg.Location = new Point(Screen.PrimaryScreen.Bounds.Top, objHeaderPanel.Bounds.Bottom + lblShipMsg.Bounds.Height / 2);
                // The text box takes 65% of the screen width; for example, a 240 px screen gives
                // 240 - 240*35/100 = 240 - 84 = 156 px.
                txtBarCode.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 35 / 100, 20);
                txtBarCode.Location = new Point(Screen.PrimaryScreen.Bounds.Location.X + PADDINGX, lblShipMsg.Bounds.Bottom + 4);
                // The Verify button takes 20% of the width: 240 - 240*80/100 = 48 px on a 240 px
                // screen, placed 10 px to the right of the text box.
                btnVerify.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 80 / 100, 26);
                btnVerify.Location = new Point(txtBarCode.Right + 10, lblShipMsg.Bounds.Bottom + 4);
                btnVerify.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnVerify.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnVerify.Text = "Verify";
                btnVerify.Font = new Font("Tahoma", 11, FontStyle.Bold);
                btnVerify.Click += new EventHandler(btnVerify_Click);



                btnBack.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnBack.ForeColor = SharedResourcePool.Instance.ThemeTextColor;

                // Track starts hidden, so the branch below gives Back the full screen width until
                // a successful scan calls RenderTrackButton.
                btnTrack.Visible = false;

                btnTrack.BackColor = SharedResourcePool.Instance.ThemeBackColor;
                btnTrack.ForeColor = SharedResourcePool.Instance.ThemeTextColor;
                btnTrack.Name = "btnTrack";
                btnTrack.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                btnTrack.TabIndex = 4;
                // The same button either completes an IN or OUT movement or starts tracking for
                // other operations, and btnTrack_Click branches on the same operation ID.
                if (SharedResourcePool.Instance.strOperationID == "IN" ||
                    SharedResourcePool.Instance.strOperationID == "OUT")
                {
                    btnTrack.Text = "Complete";
                }
                else
                {
                    btnTrack.Text = "Track";
                }
                btnTrack.Font = new Font("Tahoma", 11, FontStyle.Bold);
                // This X position is computed from btnBack's width before btnBack is sized below;
                // RenderTrackButton later sets the final position when Track is shown.
                btnTrack.Location = new Point(Screen.PrimaryScreen.Bounds.X + btnBack.Size.Width, Screen.PrimaryScreen.WorkingArea.Height - btnTrack.Height);
                btnTrack.Click += new EventHandler(btnTrack_Click);

                btnBack.Name = "btnBack";
                if (!btnTrack.Visible)
                {
                    btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                }
                else
                {
                    btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                }
                btnBack.TabIndex = 5;
                // Back is anchored to the bottom of the working area, so its top equals the
                // working-area height minus the button height.
                btnBack.Location = new Point(Screen.PrimaryScreen.Bounds.Location.X, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height);
                btnBack.Font = new Font("Tahoma", 11, FontStyle.Bold);
                btnBack.Text = "Back";
                btnBack.Click += new EventHandler(btnBack_Click);

                

                // lblScannedTag is configured but never added to Controls in this method.
                lblScannedTag.Font = new Font("Tahoma", 13, FontStyle.Bold);
                lblScannedTag.ForeColor = SharedResourcePool.Instance.ThemeBackColor;
                lblScannedTag.Location = new Point(3, 55);
                lblScannedTag.Name = "lblScannedTag";
                lblScannedTag.Size = new Size(240, SharedResourcePool.HeightLbl);
                lblScannedTag.Text = string.Empty;
                lblScannedTag.TextAlign = ContentAlignment.TopCenter;


                Controls.Add(lblShipMsg);
                Controls.Add(btnBack);
                Controls.Add(btnTrack);
                Controls.Add(txtBarCode);
                Controls.Add(btnVerify);
                ResumeLayout();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Manual entry path: the trimmed text is wrapped in a one-element array so it goes through
        /// the same OnBarcodeScanned dispatch as a scanner callback. Text that is empty or only
        /// whitespace is ignored.
        /// </summary>
        private void btnVerify_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtBarCode.Text.Trim() != string.Empty || txtBarCode.Text.Trim() != "")
                {
                    string[] tags = new string[] { txtBarCode.Text.Trim() };
                    OnBarcodeScanned(tags);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends an inward movement for SharedResourcePool.Instance.RawTag, the last scanned code,
        /// rather than strParm. On failure, Inward's error text is shown and the form stays open
        /// for another try; on success the form is closed through NavigateToNextFrm.
        /// </summary>
        private void SendInWard(string strParm)
        {
            try
            {
                string strError = string.Empty;
                if (!objInOutHandler.Inward(SharedResourcePool.Instance.RawTag, ref strError))
                {
                    MessageBox.Show(strError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }

                NavigateToNextFrm();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirror of SendInWard for OUT operations: Outward receives the last raw tag, a false
        /// result shows the returned error and keeps the form open, and success leaves the form.
        /// </summary>
        private void SendOutWard(string strParm)
        {
            try
            {
                string strError = string.Empty;
                if (!objInOutHandler.Outward(SharedResourcePool.Instance.RawTag, ref strError))
                {
                    MessageBox.Show(strError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    return;
                }
                NavigateToNextFrm();
            }
            catch (Exception)
            {
            }
        }

        public void SendTracProductEvent()
        {
        }

        public void SendTracItemEvent()
        {
        }

        /// <summary>
        /// Returns the bottom row to the single full-width Back button. Back's X position is
        /// already at the left edge, so only its width changes.
        /// </summary>
        public void ResetButtons()
        {
            try
            {
                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                btnTrack.Visible = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For IN and OUT, the Complete action sends the movement and leaves the form on success.
        /// For other operations it sends the product or item track event chosen by IsItem, then
        /// clears the result panel, makes sure the grid exists, refreshes its rows and collapses
        /// the buttons, ready for the next scan.
        /// </summary>
        private void btnTrack_Click(object sender, EventArgs e)
        {
            try
            {
                // Disabling the prompt label greys it out while the action runs; nothing in this
                // method enables it again.
                lblShipMsg.Enabled = false;
                //In for In Operation
                if (SharedResourcePool.Instance.strOperationID == "IN")
                {
                    SendInWard(SharedResourcePool.Instance.RawTag);
                }

                //Out for Out Operation
                else if (SharedResourcePool.Instance.strOperationID == "OUT")
                {
                    SendOutWard(SharedResourcePool.Instance.RawTag);
                }
                else
                {
                    if (!this.IsItem)
                    {
                        SendTracProductEvent();
                    }
                    else
                    {
                        SendTracItemEvent();
                    }
                    ResetAddShipPanel();
                    // DrawGrid returns at once when the grid already exists, so this call only
                    // builds it if earlier construction failed.
                    DrawGrid();
                    UpdateDataGrid();
                    ResetButtons();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Splits the bottom row evenly between Back and Track; on a 240 px screen Back covers x 0
        /// to 119 and Track starts at x = 0 + 120.
        /// </summary>
        public void RenderTrackButton()
        {
            try
            {
                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                btnBack.Location = new Point(Screen.PrimaryScreen.Bounds.Location.X, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height);
                btnTrack.Visible = true;

                btnTrack.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                btnTrack.Location = new Point(Screen.PrimaryScreen.Bounds.X + btnBack.Size.Width, Screen.PrimaryScreen.WorkingArea.Height - btnTrack.Height);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The barcode reader is created and opened only once and then kept in SharedResourcePool,
        /// so later forms reuse it. The callbacks are registered again on every call so that scans
        /// and trigger presses are delivered to this form instance.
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
                // Convert.ToInt32 throws if the configured attenuation is not numeric; the catch
                // then skips the two handler registrations below, and scans would not reach this
                // form.
                SharedResourcePool.Instance.mBarCodeReader.Attenuation = Convert.ToInt32(SharedResourcePool.Instance.ConfigManager.ReadAttenuation);

                //Set function that will be called as soon as a tag is scanned
                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(new Reader.CallbackFunc(OnBarcodeScanned));

                //Set function that will be calld as soon as the trigger on the reader is toggled
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(new TelbenoSymbolBarcodeReader.TriggerStateCallbackFunc(OnTriggerPressed));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Detaches both callbacks from the shared reader and stops scanning, so the reader no
        /// longer calls into this form once NavigateToNextFrm disposes it.
        /// </summary>
        public void FreeReaderEX()
        {
            try
            {
                //Free the functions that were called as soon as a tag is scanned
                SharedResourcePool.Instance.mBarCodeReader.SetTagIdEventHandler(null);

                //Free the functions that were called as soon as the trigger is toggled
                SharedResourcePool.Instance.mBarCodeReader.SetTriggerEventHandler(null);

                // Only scanning is turned off; the reader object stays in SharedResourcePool for
                // the next form's InitReader to reuse.
                SharedResourcePool.Instance.mBarCodeReader.DoScan = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Search if a Tag exists in the current TagsScannedTable.
        /// </summary>
        /// <param name="strTagID"></param>
        /// <returns></returns>
        private bool IsTagInMap(string strTagID)
        {
            // Reads under the table's SyncRoot lock because m_TagTable is a shared public field.
            // Any exception, such as a null key or a null table, is reported as "not present".
            try
            {
                lock (m_TagTable.SyncRoot)
                {
                    if (!m_TagTable.ContainsKey(strTagID))
                        return false;
                    else return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Entry point for every code, whether it comes from the scanner callback or the Verify
        /// button. Only tags[0] is used. The raw value is stored in SharedResourcePool for the
        /// later Track/Complete action and for UpdatePanel and DrawPanel, then the code is routed
        /// by an ordered test. The case prefix wins first, then an exact length of 17, then each
        /// other prefix in turn, and anything unmatched is treated as TP.
        /// </summary>
        private void OnBarcodeScanned(string[] tags)
        {
            try
            {
                // An empty array makes tags[0] throw; the catch then ends the method without
                // changing RawTag or IsItem.
                SharedResourcePool.Instance.RawTag = tags[0];

                txtBarCode.Text = SharedResourcePool.Instance.RawTag;
                // Moving focus to Back takes it off the text box, so the value just written there
                // is not edited by further key input.
                btnBack.Focus();
                // Order decides overlaps: a 17-character code that starts with the case prefix is
                // handled as a case, and a 17-character code with another prefix is handled as an
                // item before that prefix is checked.
                if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARCASE))
                    OnCaseIDScanned(SharedResourcePool.Instance.RawTag);
                else if (SharedResourcePool.Instance.RawTag.Length == 17)
                    OnItemIDScanned(SharedResourcePool.Instance.RawTag);
                else if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARIMPORTPERMIT))
                    OnIMScanned(SharedResourcePool.Instance.RawTag);
                else if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHAREP))
                    OnEPScanned(SharedResourcePool.Instance.RawTag);
                else if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARCSD))
                    OnCSDPScanned(SharedResourcePool.Instance.RawTag);
                else if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARNW))
                    OnNWScanned(SharedResourcePool.Instance.RawTag);
                else if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARINTERDEPOT))
                    OnInterDepotIDScanned(SharedResourcePool.Instance.RawTag);
                else if (SharedResourcePool.Instance.RawTag.StartsWith(SharedResourcePool.MATCHCHARDEPOTRANSFER))
                    OnDepotTransferIDScanned(SharedResourcePool.Instance.RawTag);
                else
                    OnTPScanned(SharedResourcePool.Instance.RawTag);
                // Runs after whichever handler was chosen, so btnTrack_Click sends the product
                // event for the next Track press unless IsItem is set again afterwards.
                this.IsItem = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Verifies a code under the "CP" type. On success it refills the grid from the track list,
        /// shows the grid and offers the Track button; otherwise it shows the invalid-scan panel.
        /// </summary>
        private void OnCSDPScanned(string srtParm)
        {
            try
            {
                if (objEventVerification.GetVerifyCase(srtParm, "CP"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    RenderTrackButton();
                }
                else
                {
                    UpdateInvalidPanel();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same verify-then-display flow as the other scan handlers, using the "IM" type code for
        /// codes with the import-permit prefix.
        /// </summary>
        private void OnIMScanned(string srtParm)
        {
            try
            {
                if (objEventVerification.GetVerifyCase(srtParm, "IM"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    RenderTrackButton();
                }
                else
                {
                    UpdateInvalidPanel();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the inter-depot prefix with the "ID" type code; a true result refreshes the grid
        /// and shows Track, and false shows the invalid panel.
        /// </summary>
        private void OnInterDepotIDScanned(string srtParm)
        {
            try
            {
                if (objEventVerification.GetVerifyCase(srtParm, "ID"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    RenderTrackButton();
                }
                else
                {
                    UpdateInvalidPanel();
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Handles the depot-transfer prefix with the "OFIDT" type code through the same success
        /// and failure paths.
        /// </summary>
        private void OnDepotTransferIDScanned(string srtParm)
        {
            try
            {
                if (objEventVerification.GetVerifyCase(srtParm, "OFIDT"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    RenderTrackButton();
                }
                else
                {
                    UpdateInvalidPanel();
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Handles the NW prefix with the "NW" type code; the handler's result alone chooses
        /// between the grid and the invalid panel.
        /// </summary>
        private void OnNWScanned(string srtParm)
        {
            try
            {
                if (objEventVerification.GetVerifyCase(srtParm, "NW"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    RenderTrackButton();
                }
                else
                {
                    UpdateInvalidPanel();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the EP prefix with the "EP" type code, following the same success and failure
        /// display as the other handlers.
        /// </summary>
        private void OnEPScanned(string srtParm)
        {
            try
            {
                if (objEventVerification.GetVerifyCase(srtParm, "EP"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    RenderTrackButton();
                }
                else
                {
                    UpdateInvalidPanel();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Fallback for any code that matched no earlier test in OnBarcodeScanned, so every
        /// unrecognised format is sent for verification as "TP".
        /// </summary>
        private void OnTPScanned(string srtParm)
        {
            try
            {
                if (objEventVerification.GetVerifyCase(srtParm, "TP"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    RenderTrackButton();
                }
                else
                {
                    UpdateInvalidPanel();
                }
            }
            catch (Exception)
            {
            }
        }
        private void OnASNScanned(string srtParm)
        {
        }
        /// <summary>
        /// Reached for codes that are exactly 17 characters long and lack the case prefix; they are
        /// verified under the "product" type.
        /// </summary>
        private void OnItemIDScanned(string strRawTag)
        {
            try
            {
                if (objEventVerification.GetVerifyCase(strRawTag, "product"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    RenderTrackButton();
                }
                else
                {
                    UpdateInvalidPanel();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reached first for any code that starts with the case prefix, whatever its length, and
        /// verified under the "case" type.
        /// </summary>
        private void OnCaseIDScanned(string strRawTag)
        {
            try
            {
                if (objEventVerification.GetVerifyCase(strRawTag, "case"))
                {
                    UpdateData();
                    mainGrid.Visible = true;
                    RenderTrackButton();
                }
                else
                {
                    UpdateInvalidPanel();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called by the shared reader when the trigger changes state. On the "on" state it clears
        /// the previous result and re-arms the scanner, so each trigger press starts a fresh scan;
        /// the next code arrives through OnBarcodeScanned.
        /// </summary>
        private void OnTriggerPressed(int intTriggerState)
        {
            try
            {
                if (intTriggerState == TRIGGERSTATE_ON)
                {
                    ResetAddShipPanel();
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
        /// Builds the two-column grid that sits between the Verify button and the Back button. It
        /// returns true at once when the grid already exists, and returns false only if an
        /// exception stops the build part way.
        /// </summary>
        private bool DrawGrid()
        {
            bool bIsSuccess = false;
            try
            {
                if (mainGrid != null)
                    return true;
                this.SuspendLayout();
                mainGrid = new DataGrid();
                mainGrid.RowHeadersVisible = false;
                mainGrid.ColumnHeadersVisible = false;
                // Grid height is the screen height minus the Back button and the area above the
                // grid, which ends 4 px below the Verify button.
                mainGrid.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - btnBack.Height - (btnVerify.Bounds.Bottom + 4));
                mainGrid.Location = new Point(Screen.PrimaryScreen.Bounds.X, btnVerify.Bounds.Bottom + 4);
                this.Controls.Add(mainGrid);
                //Add Datatable Columns.
                objDataTable.Columns.Add("date");
                objDataTable.Columns.Add("location");

                //Set up the look and feel of the datatable columns here.
                for (int index = 0; index < objDataTable.Columns.Count; index++)
                {
                    // myStyle is replaced for each column; the previous style stays alive only
                    // through the table style it was added to.
                    myStyle = new ColumnStyle(index);
                    myStyle.MappingName = objDataTable.Columns[index].ColumnName;
                    if (myStyle.MappingName == "date")
                    {
                        myStyle.HeaderText = "Attribute";
                        // The first column gets 40% of the grid width and the second 60%: with a
                        // 240 px grid, 240 - 144 = 96 px and 240 - 96 = 144 px, which add up to
                        // the full width.
                        myStyle.Width =  mainGrid.Width - mainGrid.Width*60/100;
                        myStyle.NullText = "Not Found";
                    }
                    if (myStyle.MappingName == "location")
                    {
                        myStyle.HeaderText = "Value";
                        myStyle.Width = mainGrid.Width - mainGrid.Width * 40 / 100;
                        myStyle.NullText = "Not Found";
                    }
                    objDataGridTableStyle.GridColumnStyles.Add(myStyle);
                }//end for 
                // Setting any horizontal scroll bar child to zero height hides it, since both
                // columns together already fill the width.
                foreach (Control ctrl in mainGrid.Controls)
                {
                    if (ctrl.GetType() == typeof(System.Windows.Forms.HScrollBar))
                    {
                        ctrl.Height = 0;
                    }
                }
                mainGrid.HeaderBackColor = SharedResourcePool.Instance.ThemeBackColor;
                mainGrid.HeaderForeColor = Color.White;
                // Rows are matched to the columns by position, so UpdateData's first value goes to
                // "date" and its second to "location".
                mainGrid.DataSource = objDataTable;
                mainGrid.TableStyles.Add(objDataGridTableStyle);
                mainGrid.Refresh();
                mainGrid.Visible = true;
                this.ResumeLayout();
                bIsSuccess = true;
            }
            catch (Exception)
            {
                bIsSuccess = false;
            }
            return bIsSuccess;
        }

        /// <summary>
        /// This kind of function is important. The main processing thread which gets the events 
        /// does not go ahead with its execution until this method returns so we cannot make 
        /// changes to the whole panel here. But we can successfuly return immediately after forwarding 
        /// our call to the main GUI thread for processing.
        /// </summary>
        public void UpdateDataGrid()
        {
            try
            {
                {
                    // When the call arrives on a thread other than the grid's owner, Invoke runs
                    // UpdateData on the owner thread and waits for it; on the UI thread it is
                    // called directly.
                    if (mainGrid.InvokeRequired)
                    {
                        mainGrid.Invoke(new UpdatedUI(UpdateData));
                    }
                    else
                    {
                        UpdateData();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// This kind of function is important. The main processing thread which gets the events 
        /// does not go ahead with its execution until this method returns so we cannot make 
        /// changes to the whole panel here. But we can successfuly return immediately after forwarding 
        /// our call to the main GUI thread for processing.
        /// </summary>
        public void UpdateInvalidPanel()
        {
            try
            {
                {
                    // Uses panelVerification to pick the thread, because DrawInvalidPanel changes
                    // that panel and the form's controls.
                    if (panelVerification.InvokeRequired)
                    {
                        panelVerification.Invoke(new UpdatedUI(DrawInvalidPanel));
                    }
                    else
                    {
                        DrawInvalidPanel();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Fills the result labels and forwards the drawing of the panel to the main GUI thread.
        /// </summary>
        public void UpdatePanel()
        {
            // Shows Track next to a half-width Back button. It then fills the four value labels
            // from SharedResourcePool.Instance.CurrentVerify, using transport fields for TP and
            // ASN codes and item fields for all others, and lays the panel out through DrawPanel.
            try
            {
                this.SuspendLayout();
                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                btnTrack.Location = new Point(Screen.PrimaryScreen.Bounds.X + btnBack.Size.Width, Screen.PrimaryScreen.Bounds.Height - btnTrack.Height);
                btnTrack.Visible = true;
                this.ResumeLayout();
                // The comparison lowercases both the raw tag and the prefixes, so a prefix in any
                // letter case selects the transport layout.
                if (SharedResourcePool.Instance.RawTag.ToLower().StartsWith(SharedResourcePool.MATCHCHARTP.ToLower()) ||
                    SharedResourcePool.Instance.RawTag.ToLower().StartsWith(SharedResourcePool.MATCHCHARASN.ToLower()))
                {

                    // Only the transport branch renames the captions; the other branch keeps
                    // whatever caption text the labels already have.
                    lblName.Text = "To Location";
                    lblVolume.Text = "From Location";
                    lblQuantity.Text = "Vehicle";
                    lblStatus.Text = "Total Qty";

                    lblNameRes.Text = SharedResourcePool.Instance.CurrentVerify.ToLocation;
                    lblVolumeRes.Text = SharedResourcePool.Instance.CurrentVerify.FromLocation;
                    lblQuantityRes.Text = SharedResourcePool.Instance.CurrentVerify.VehicleNo;
                    lblStatusRes.Text = SharedResourcePool.Instance.CurrentVerify.TotalQty;


                }
                else
                {
                    lblNameRes.Text = SharedResourcePool.Instance.CurrentVerify.Name;
                    lblVolumeRes.Text = SharedResourcePool.Instance.CurrentVerify.Volume;
                    lblQuantityRes.Text = SharedResourcePool.Instance.CurrentVerify.Qty;
                    lblStatusRes.Text = SharedResourcePool.Instance.CurrentVerify.Status;
                }


                if (panelVerification.InvokeRequired)
                {
                    panelVerification.Invoke(new UpdatedUI(DrawPanel));
                }
                else
                {
                    DrawPanel();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Refreshes the grid from the shared track list. The detail or error panel is hidden first
        /// so the grid shows, then the old rows are cleared and one row is added per track entry.
        /// An empty list leaves the grid with no rows.
        /// </summary>
        private void UpdateData()
        {
            try
            {
                panelVerification.Visible = false;
                objDataTable.Rows.Clear();

                //If operation is in or out then display track button.
                if (SharedResourcePool.Instance.strOperationID == "IN" ||
                    SharedResourcePool.Instance.strOperationID == "OUT")
                {
                    // IN and OUT operations always get the Complete button here, even though each
                    // scan handler also calls RenderTrackButton after a successful verification.
                    RenderTrackButton();
                }
                mainGrid.DataSource = objDataTable;
                for (int iTrackIndex = 0; iTrackIndex < SharedResourcePool.Instance.mTrackList.Count; iTrackIndex++)
                {
                    objDataTable.Rows.Add(
                        new object[] 
                        { 
                            SharedResourcePool.Instance.mTrackList[iTrackIndex].Location,
                            SharedResourcePool.Instance.mTrackList[iTrackIndex].Operaton 
                        }
                     );
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Shows the red "Invalid Item Scanned !" message in a beige panel that fills the space
        /// between the Verify button and the Back row. It hides all eight detail labels and Track
        /// and gives Back the full width, so only Back is left to press.
        /// </summary>
        private void DrawInvalidPanel()
        {
            try
            {
                this.SuspendLayout();
                lblName.Visible = false;
                lblQuantity.Visible = false;
                lblVolume.Visible = false;
                lblStatus.Visible = false;
                lblNameRes.Visible = false;
                lblQuantityRes.Visible = false;
                lblVolumeRes.Visible = false;
                lblStatusRes.Visible = false;

                // The panel height is the working-area height minus the Back button and the space
                // above the panel, so it ends exactly where the Back row begins.
                panelVerification.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.WorkingArea.Height - btnBack.Height - (btnVerify.Bounds.Bottom + 4));
                panelVerification.Location = new Point(Screen.PrimaryScreen.Bounds.X, btnVerify.Bounds.Bottom + 4);
                panelVerification.BackColor = Color.Beige;
                panelVerification.Name = "panelVerification";

                btnTrack.Visible = false;

                btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);

                btnTrack.Location = new Point(Screen.PrimaryScreen.Bounds.X + btnBack.Size.Width, Screen.PrimaryScreen.WorkingArea.Height - btnTrack.Height);



                lblErrorMsg.Font = new Font("Tahoma", 15, FontStyle.Bold);
                lblErrorMsg.Text = "Invalid Item Scanned !";
                lblErrorMsg.ForeColor = Color.Red;
                // The message label matches the panel's size and colour so the whole area reads as
                // one block with centred text.
                lblErrorMsg.Size = panelVerification.Size;
                lblErrorMsg.TextAlign = ContentAlignment.TopCenter;
                lblErrorMsg.BackColor = panelVerification.BackColor;
                lblErrorMsg.Location = new Point(0, 0);

                panelVerification.Controls.Add(lblErrorMsg);
                // Adding the panel again after ResetAddShipPanel removed it puts it back on the
                // form; BringToFront then places it above the grid.
                this.Controls.Add(panelVerification);
                panelVerification.BringToFront();
                panelVerification.Show();
                this.ResumeLayout();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Lays out the detail panel for a valid result, choosing between two layouts by the raw
        /// tag's prefix. TP and ASN codes get taller rows for multi-line text and only a full-width
        /// Back button. All other codes get single-line rows and Back and Track side by side.
        /// </summary>
        private void DrawPanel()
        {
            try
            {
                this.SuspendLayout();
                //panelVerification now become a panel which contains the lable itself
                panelVerification.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height - btnBack.Height - (btnVerify.Bounds.Bottom + 4));
                panelVerification.Location = new Point(Screen.PrimaryScreen.Bounds.X, btnVerify.Bounds.Bottom + 4);
                panelVerification.Name = "panelVerification";
                panelVerification.BackColor = Color.Beige;

                btnTrack.Visible = true;
                lblName.Visible = true;
                lblQuantity.Visible = true;
                lblVolume.Visible = true;
                lblStatus.Visible = true;
                lblNameRes.Visible = true;
                lblQuantityRes.Visible = true;
                lblVolumeRes.Visible = true;
                lblStatusRes.Visible = true;
                // These positions depend on the label heights; the branch below then sets the
                // final location of every label in both layouts.
                lblName.Location = new Point(panelVerification.Bounds.Left + 5, lblName.Height);
                lblQuantity.Location = new Point(panelVerification.Bounds.Left + 5, lblName.Bounds.Bottom + lblQuantity.Height / 2);
                lblVolume.Location = new Point(panelVerification.Bounds.Left + 5, lblQuantity.Bounds.Bottom + lblVolume.Height / 2);
                lblStatus.Location = new Point(panelVerification.Bounds.Left + 5, lblVolume.Bounds.Bottom + lblStatus.Height / 2);

                lblNameRes.Size = new Size(Screen.PrimaryScreen.Bounds.Width - lblNameRes.Bounds.Left, SharedResourcePool.HeightLbl);
                lblNameRes.Location = new Point(lblName.Bounds.Right + lblName.Bounds.Height, lblName.Height);
                lblQuantityRes.Location = new Point(lblQuantity.Bounds.Right + lblName.Bounds.Height, lblName.Bounds.Bottom + lblName.Height / 2);
                lblVolumeRes.Location = new Point(lblVolume.Bounds.Right + lblName.Bounds.Height, lblQuantity.Bounds.Bottom + lblName.Height / 2);
                lblStatusRes.Location = new Point(lblStatus.Bounds.Right + lblName.Bounds.Height, lblVolume.Bounds.Bottom + lblName.Height / 2);



                //This region introduce special processing for track and trace requirement.
                //If the document is TP which carries multiple items then the layout would be different. 
                //Accomodate multiple line length for text 
                if (SharedResourcePool.Instance.RawTag.ToLower().StartsWith(SharedResourcePool.MATCHCHARTP.ToLower()) ||
                    SharedResourcePool.Instance.RawTag.ToLower().StartsWith(SharedResourcePool.MATCHCHARASN.ToLower()))
                {
                    // Caption and value labels take 40% of the screen width: 240 - 240*60/100 = 96
                    // px on a 240 px screen. The Name and Volume rows are 40 px tall so longer
                    // location text can wrap.
                    lblName.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, 40);
                    lblQuantity.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, SharedResourcePool.HeightLbl);
                    lblVolume.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, 40);
                    lblStatus.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, SharedResourcePool.HeightLbl);
                    lblNameRes.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, 40);
                    lblVolumeRes.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, 40);
                    lblName.Location = new Point(panelVerification.Bounds.Left + 5, 20);
                    lblQuantity.Location = new Point(panelVerification.Bounds.Left + 5, lblName.Bounds.Bottom + 4);
                    lblVolume.Location = new Point(panelVerification.Bounds.Left + 5, lblQuantity.Bounds.Bottom + 4);
                    lblStatus.Location = new Point(panelVerification.Bounds.Left + 5, lblVolume.Bounds.Bottom + 4);
                    lblNameRes.Location = new Point(lblName.Bounds.Right + 20, 20);
                    lblQuantityRes.Location = new Point(lblQuantity.Bounds.Right + 20, lblName.Bounds.Bottom + 4);
                    lblVolumeRes.Location = new Point(lblVolume.Bounds.Right + 20, lblQuantity.Bounds.Bottom + 4);
                    lblStatusRes.Location = new Point(lblStatus.Bounds.Right + 20, lblVolume.Bounds.Bottom + 4);
                    btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width, SharedResourcePool.HeightBtn);
                    // Transport documents are not tracked from this panel, so Track is hidden and
                    // Back spans the whole width.
                    btnTrack.Visible = false;
                }
                else
                {
                    lblName.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, SharedResourcePool.HeightLbl);
                    lblQuantity.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, SharedResourcePool.HeightLbl);
                    lblVolume.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, SharedResourcePool.HeightLbl);
                    lblStatus.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, SharedResourcePool.HeightLbl);
                    lblNameRes.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, SharedResourcePool.HeightLbl);
                    lblVolumeRes.Size = new Size(Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.Bounds.Width * 60 / 100, SharedResourcePool.HeightLbl);
                    lblName.Location = new Point(panelVerification.Bounds.Left + 5, 20);
                    // Rows are spaced 10 px apart in this layout, compared with 4 px in the taller
                    // transport layout.
                    lblQuantity.Location = new Point(panelVerification.Bounds.Left + 5, lblName.Bounds.Bottom + 10);
                    lblVolume.Location = new Point(panelVerification.Bounds.Left + 5, lblQuantity.Bounds.Bottom + 10);
                    lblStatus.Location = new Point(panelVerification.Bounds.Left + 5, lblVolume.Bounds.Bottom + 10);
                    lblNameRes.Location = new Point(lblName.Bounds.Right + 20, 20);
                    lblQuantityRes.Location = new Point(lblQuantity.Bounds.Right + 20, lblName.Bounds.Bottom + 10);
                    lblVolumeRes.Location = new Point(lblVolume.Bounds.Right + 20, lblQuantity.Bounds.Bottom + 10);
                    lblStatusRes.Location = new Point(lblStatus.Bounds.Right + 20, lblVolume.Bounds.Bottom + 10);
                    btnBack.Size = new Size(Screen.PrimaryScreen.Bounds.Width / 2, SharedResourcePool.HeightBtn);
                    btnTrack.Visible = true;
                }

                // Removing the error label first keeps an earlier invalid-scan message from
                // staying on top of the detail labels in the shared panel.
                panelVerification.Controls.Remove(lblErrorMsg);

                panelVerification.Controls.Add(lblStatusRes);
                panelVerification.Controls.Add(lblQuantityRes);
                panelVerification.Controls.Add(lblVolumeRes);
                panelVerification.Controls.Add(lblNameRes);
                panelVerification.Controls.Add(lblStatus);
                panelVerification.Controls.Add(lblQuantity);
                panelVerification.Controls.Add(lblVolume);
                panelVerification.Controls.Add(lblName);
                // The panel may have been removed by ResetAddShipPanel, so it is added again
                // before being brought in front of the grid.
                this.Controls.Add(panelVerification);
                panelVerification.BringToFront();
                panelVerification.Show();

                this.ResumeLayout();
            }
            catch (Exception)
            {
            }
        }//end draw update panel.
        /// <summary>
        /// This method resets the add shipment panel on the ship form for a new set of tags
        /// </summary>
        private void ResetAddShipPanel()
        {
            // Clears the entered code and takes the result panel off the form. The two Draw
            // methods add the panel back the next time they run.
            try
            {
                txtBarCode.Text = string.Empty;
                panelVerification.Visible = false;
                this.Controls.Remove(panelVerification);
                btnBack.Focus();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Back and a successful IN/OUT action both leave the form through the same
        /// NavigateToNextFrm path.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                NavigateToNextFrm();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Clears the shared operation ID so the next form does not inherit IN or OUT, and detaches
        /// the reader callbacks before the form is disposed and closed. The scanner stays open in
        /// SharedResourcePool.
        /// </summary>
        private void NavigateToNextFrm()
        {
            try
            {
                SharedResourcePool.Instance.strOperationID = string.Empty;
                FreeReaderEX();

                //Dispose off the current form.
                this.Dispose(true);

                //Close the current form
                this.Close();

                // Each GetCurrentProcess call returns a new Process object for the running
                // process, and these calls release that object.
                Process.GetCurrentProcess().Dispose();
                Process.GetCurrentProcess().Close();
            }
            catch (Exception)
            {
            }
        }//End Navigate

        #region Reset Subscription
        public void ResetSubscription()
        {
        }
        #endregion

    }//End of Class
} //End of name space
