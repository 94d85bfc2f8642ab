/*
 * Builds a form with one panel holding a bold caption, a check box and a text box at fixed pixel
 * positions, scaled by DPI; the constructor runs InitializeComponent to create and place them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AT.UI
{
    public class Form1 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelDamageType;
        private System.Windows.Forms.Label lblDamgeType;
        private System.Windows.Forms.TextBox txtASN;
        private System.Windows.Forms.CheckBox chkBoxDamageType;

        /// <summary>
        /// Releases the designer container only on an explicit dispose, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelDamageType = new System.Windows.Forms.Panel();
            this.lblDamgeType = new System.Windows.Forms.Label();
            this.txtASN = new System.Windows.Forms.TextBox();
            this.chkBoxDamageType = new System.Windows.Forms.CheckBox();
            this.panelDamageType.SuspendLayout();
            this.SuspendLayout();
            //
            // panelDamageType
            //
            this.panelDamageType.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.panelDamageType.Controls.Add(this.lblDamgeType);
            this.panelDamageType.Controls.Add(this.txtASN);
            this.panelDamageType.Controls.Add(this.chkBoxDamageType);
            this.panelDamageType.Location = new System.Drawing.Point(3, 118);
            this.panelDamageType.Name = "panelDamageType";
            this.panelDamageType.Size = new System.Drawing.Size(234, 100);
            // 
            // lblDamgeType
            // 
            this.lblDamgeType.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblDamgeType.Location = new System.Drawing.Point(19, 7);
            this.lblDamgeType.Name = "lblDamgeType";
            this.lblDamgeType.Size = new System.Drawing.Size(212, 20);
            this.lblDamgeType.Text = "Transit Damage";
            // 
            // txtASN
            // 
           
            this.txtASN.Location = new System.Drawing.Point(46, 61);
            this.txtASN.Name = "txtASN";
            this.txtASN.Size = new System.Drawing.Size(185, 21);
            this.txtASN.TabIndex = 1;
            // 
            // chkBoxDamageType
            // 
            this.chkBoxDamageType.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.chkBoxDamageType.Location = new System.Drawing.Point(19, 35);
            this.chkBoxDamageType.Name = "chkBoxDamageType";
            this.chkBoxDamageType.Size = new System.Drawing.Size(212, 18);
            this.chkBoxDamageType.TabIndex = 1;
            this.chkBoxDamageType.Text = "Transit Damge";
            this.chkBoxDamageType.CheckStateChanged+=new EventHandler(chkBoxDamageType_CheckStateChanged);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.Controls.Add(this.panelDamageType);
            this.Name = "Form1";
            this.Text = "TORDEZO";
            this.panelDamageType.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public Form1()
        {
            InitializeComponent();
        }

        private void chkBoxDamageType_CheckStateChanged(object sender, EventArgs e)
        {
        
        }
    }
}
