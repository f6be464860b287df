using System;
using System.Drawing;
using System.Windows.Forms;
namespace Cyroza.Storage
{
	/// <summary>
	/// Summary description for DataGridCellButtonClickEventArgs.
	/// </summary>
    public class DataGridCellButtonClickEventArgs : EventArgs {  

        private int _row;  

        private int _col;  

        public DataGridCellButtonClickEventArgs(int row, int col) {   
            _row = row;   
            _col = col;  
        }
 
        public int RowIndex {   
            get { return _row; }  
        }
 
        public int ColIndex {   
            get { return _col; }  
        } 
    }

    public delegate void DataGridCellButtonClickEventHandler(object sender, DataGridCellButtonClickEventArgs e);
    
    /// <summary> 
    /// A custom datagrid control for displaying a button in the 
    /// selected cell. 
    /// </summary> 
    public class MultiHighlightButtonStyle : DataGridTextBoxColumn {          
        // Represents the pressed Up button. 
        private Bitmap myButtonUp; 

        // Represents the pressed Down button. 
        private Bitmap myButtonDown;

        private int _columnNum; 

        public event DataGridCellButtonClickEventHandler CellButtonClicked;
          
        /// <summary> 
        /// Gets the button width. 
        /// </summary> 
        public int ImageWidth { 
            // Needs the images to have loaded; otherwise myButtonUp is null.
            get { return myButtonUp.Width; }
        }  


        /// <summary> 
        /// Default constructor for this column. 
        /// </summary> 
        /// <param name="colNum"></param> 
        public MultiHighlightButtonStyle(int colNum) {
            _columnNum = colNum;

            // Load the up and down images. 
            System.IO.Stream myStream=null; 
          
            // Manifest resource names are the default namespace, then the folder, then the file
            // name. These strings must match the embedded names exactly.
            string imageFilename1 = "ClassOrganizer.Images.fullbuttonface.bmp";
            string imageFilename2 = "ClassOrganizer.Images.fullbuttonpressed.bmp";
            	
            try { 
                myStream = this.GetType().Assembly.GetManifestResourceStream(imageFilename1); 
                myButtonUp = new Bitmap (myStream); 
                myStream = this.GetType().Assembly.GetManifestResourceStream(imageFilename2); 
                myButtonDown = new Bitmap (myStream); 
            } 
            catch(Exception ex) { 
                // If loading fails the error is shown and the control is still built, with the
                // images left null.
                MessageBox.Show ("Error loading image: " + ex.Message); 
            } 
            finally { 
                if (myStream != null) myStream.Close(); 
            } 
        }

        /// <summary> 
        /// This event occurs when the user has pressed the mouse button. 
        /// </summary> 
        /// <param name="sender"></param> 
        /// <param name="e"></param> 
        public void HandleMouseDown(object sender, MouseEventArgs e) { 
            // Get the owner DataGrid and the HitTestInfo. 
            DataGrid dg = DataGridTableStyle.DataGrid;

            // Get the cell the user clicked. 
            DataGrid.HitTestInfo hit = dg.HitTest(new Point(e.X, e.Y));

            // Determine if the click was on the custom column. 
            bool isButtonColumn = (hit.Column == _columnNum) && (hit.Row > -1);        
            // HitTest gives row -1 for headers and blank space, so those clicks are ignored.
            if (!isButtonColumn) return;
          
            // Get the clicked cell bounds. 
            Rectangle bounds = dg.GetCellBounds(hit.Row, hit.Column);

            if (isButtonColumn) { 
                // Draw the pressed button. 
                Graphics g = Graphics.FromHwnd(dg.Handle); 
                // Draws the pressed image straight onto the grid's window. _pressedRow lets Paint
                // keep showing the press and tells HandleMouseUp that a press began here.
                drawButton(bounds, g, myButtonDown);
                g.Dispose();

                _pressedRow = hit.Row; 
            } 
        } 

        /// <summary> 
        /// This event occurs when the user has released the mouse button. 
        /// </summary> 
        /// <param name="sender"></param> 
        /// <param name="e"></param> 
        public void HandleMouseUp(object sender, MouseEventArgs e) { 
            // Get the owner DataGrid and the HitTestInfo. 
            DataGrid dg = DataGridTableStyle.DataGrid;
            DataGrid.HitTestInfo hit = dg.HitTest(new Point(e.X,e.Y)); 
            Graphics g = Graphics.FromHwnd(dg.Handle);

            // Determine if the click was on the custom column. 
            bool isButtonColumn = (hit.Column == _columnNum) && (hit.Row > -1);
            // Releasing outside the column cancels the press without raising the event.
            if (!isButtonColumn) {
                _pressedRow = -1;
                g.Dispose();
                return;
            }

            // Get the clicked cell bounds. 
            Rectangle bounds = dg.GetCellBounds(hit.Row, hit.Column);

            // Draw the pressed button. 
            drawButton(bounds, g, myButtonUp); 
            g.Dispose();

            // A release with no press before it only redraws the button.
            if (_pressedRow == -1) return;
            _pressedRow = -1;

            // Clicked within the button bounds. 
            if (isButtonColumn) { 
                if (CellButtonClicked != null) {
                    // Reports the cell under the release, which may be in a different row from the
                    // pressed one.
                    CellButtonClicked(this, new DataGridCellButtonClickEventArgs(hit.Row, hit.Column)); 
                } 
            } 
        }

        /// <summary>
        /// -1 means no press is in progress.
        /// </summary>
        private int _pressedRow = -1;
        
        /// <summary>
        /// Left empty so the cell never opens the text editor.
        /// </summary>
        protected override void Edit(CurrencyManager source, int rowNum,
            Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible) {
            }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source,
            int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight) {
            
            // The brush passed in is ignored: even rows are pale green and odd rows aquamarine.
            if (rowNum % 2 == 0)
                backBrush = Brushes.PaleGreen;
            else
                backBrush = Brushes.Aquamarine;

            g.FillRectangle(backBrush, bounds);           

            if (_pressedRow == rowNum) drawButton(bounds, g, myButtonDown);
            else drawButton(bounds, g, myButtonUp);
            
        } 
        
        private void drawButton(Rectangle bounds, Graphics g, Bitmap currImg) {
            Rectangle inner = bounds; 
            // The destination is never bigger than the cell, so a larger image is drawn shrunk.
            // The offset is half the width left over: a 100 px cell and a 60 px image start 20 px
            // in.
            inner.Width = Math.Min(bounds.Width, currImg.Width); 
            inner.Height = Math.Min(bounds.Height, currImg.Height); 
            inner.X += (bounds.Width - currImg.Width) / 2; 
            g.DrawImage(currImg, inner, 0, 0, currImg.Width, currImg.Height, GraphicsUnit.Pixel);
        }
    }
} 
