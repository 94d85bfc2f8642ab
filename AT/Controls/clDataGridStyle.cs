/*
 * Paints DataGrid text-box cells in colours chosen by event handlers. For each cell,
 * ColumnStyle.Paint raises its subscribed events in a fixed order. Each event gets a fresh
 * DataGridEnableEventArgs with the row, the column number given to the constructor, and
 * MeetsCriteria preset to true. When a handler leaves MeetsCriteria true, the brushes for that
 * state are swapped in, and later matches override earlier ones. The final brushes go to the base
 * text-box painting and are then disposed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AT.Controls
{
  public class DataGridEnableEventArgs:EventArgs
  {
    private int _column;
    private int _row;
    private bool _meetsCriteria;
		
    public DataGridEnableEventArgs(int row, int col, bool val)
    { _row = row; _column = col; _meetsCriteria=val; }
		
    public int Column
    { get { return _column; } set { _column = value; } }
    public int Row
    { get { return _row; } set { _row = value; } }
    public bool MeetsCriteria
    { get { return _meetsCriteria; } set { _meetsCriteria = value; } }
  }


  public class ColumnStyle:DataGridTextBoxColumn
  { 
    public event CheckCellEventHandler CheckCellEven;
    public event CheckCellEventHandler CheckCellContains;  
    public event CheckCellEventHandler CheckCellEquals;
    public event CheckCellEventHandler CheckCellSelected;
    public event CheckCellEventHandler CheckCellPending;
    public event CheckCellEventHandler CheckCellCompleted;
    /// <summary>
    /// Column number reported to handlers; it comes from the constructor, not from the grid.
    /// </summary>
    private int _col;

    public ColumnStyle(int column)
    { _col=column; }

		
    protected override void Paint(Graphics g, Rectangle Bounds,CurrencyManager Source, 
      int RowNum, Brush BackBrush, Brush ForeBrush, bool AlignToRight)
    {

      // Every args object starts with MeetsCriteria true, so a subscribed handler must set it to
      // false for cells that do not match, or its colour applies to every cell.
      bool meets = true;
      // The brushes passed in by the grid are replaced, so every cell starts as dark blue text on
      // white.
      ForeBrush = new SolidBrush(Color.FromArgb(2, 60, 89));
      BackBrush = new SolidBrush(Color.White);
      if (CheckCellEven != null)
      {
        DataGridEnableEventArgs ea = new 
          DataGridEnableEventArgs(RowNum,_col,meets);
        CheckCellEven(this,ea);
        if (ea.MeetsCriteria)

        {
          BackBrush.Dispose();
          BackBrush= new SolidBrush(Color.Red);
          ForeBrush.Dispose();
          ForeBrush= new SolidBrush(Color.White);
        }
      }
      // Back-colour precedence follows this order, because each match disposes and replaces the
      // brush. For example, if both Selected and Completed match, the cell ends green with white
      // text.
      if (CheckCellSelected != null)
      {
        DataGridEnableEventArgs selectedArgs = new
          DataGridEnableEventArgs(RowNum,_col,meets);
        CheckCellSelected(this,selectedArgs);

        if (selectedArgs.MeetsCriteria)
        {
          BackBrush.Dispose();
          BackBrush= new SolidBrush(Color.Orange);
        }
      }
      if (CheckCellPending != null)
      {
        DataGridEnableEventArgs pendingArgs = new
          DataGridEnableEventArgs(RowNum,_col,meets);
        CheckCellPending(this,pendingArgs);

        if (pendingArgs.MeetsCriteria)
        {
          BackBrush.Dispose();
          BackBrush= new SolidBrush(Color.FromArgb(224,157,91));
        }
      }
      if (CheckCellCompleted != null)
      {
        DataGridEnableEventArgs completedArgs = new DataGridEnableEventArgs(RowNum,_col,meets);
        CheckCellCompleted(this,completedArgs);
        if (completedArgs.MeetsCriteria)
        {
          BackBrush.Dispose();
          BackBrush= new SolidBrush(Color.Green);
          ForeBrush.Dispose();
          ForeBrush= new SolidBrush(Color.White);
        }
      }

      if (CheckCellContains != null)
      {
        DataGridEnableEventArgs containsArgs = new
          DataGridEnableEventArgs(RowNum,_col,meets);
        CheckCellContains(this,containsArgs);

        if (containsArgs.MeetsCriteria)
        { 
          BackBrush.Dispose();
          BackBrush= new SolidBrush(Color.YellowGreen);
        }
      }  
      // Equals changes only the text colour, so it combines with any back colour chosen above.
      if (CheckCellEquals != null)
      {
        DataGridEnableEventArgs equalsArgs = new
          DataGridEnableEventArgs(RowNum,_col,meets);
        CheckCellEquals (this,equalsArgs);

        if (equalsArgs.MeetsCriteria)
        {
          ForeBrush.Dispose();
          ForeBrush = new SolidBrush (Color.Red);

          // A match paints the cell here with red text and left alignment, and the call below then
          // paints it again with the same brushes and the caller's alignment.
          base.Paint  (g, Bounds, Source, RowNum, BackBrush, ForeBrush, false);
        }
      }  

      base.Paint(g, Bounds, Source, RowNum, BackBrush, ForeBrush, AlignToRight);
      // Both brushes were created in this method, so they are disposed after painting.
      BackBrush.Dispose();
      ForeBrush.Dispose();
    }
  }

}
