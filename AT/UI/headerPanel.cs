/*
 * Builds a header strip panel sized to the primary screen. The constructor makes it as wide as the
 * working area and 8% as tall, and fills it with a bold white Tahoma label. Callers set the
 * header's text through the public HeaderText field.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
namespace AT.UI
{
  public class headerPanel:Panel
  {
    private Container components = null;
    public Label HeaderText;
    public PictureBox omniIcon;
    private System.IO.MemoryStream objStream1;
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
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    public headerPanel()
    {
      // Any exception during setup is caught and ignored, so the panel can be left without its
      // label or size.
      try
      {
        this.InitializeComponent();
        // Integer arithmetic truncates: a working area 320 pixels high gives 320*8/100 = 25
        // pixels.
        this.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, (Screen.PrimaryScreen.WorkingArea.Height * 8 / 100));
        this.HeaderText = new Label();
        this.HeaderText.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, this.Height);
        this.HeaderText.Location = new Point(2, 3);
        this.HeaderText.Font = new Font("Tahoma", 9f, FontStyle.Bold);
        this.HeaderText.ForeColor = System.Drawing.Color.White;
        this.HeaderText.Text = "";
        
               this.Controls.Add(this.HeaderText);       
        this.Controls.Add(this.omniIcon);
      }
      catch (Exception ex)
      {
      }
    }
    protected override void OnPaint(PaintEventArgs pe)
    
    {
      try
      {
        // This ensures client area paints properly.
        base.OnPaint(pe);
        
      }
      catch (Exception ex)
      {
      }
    }
	}
}
