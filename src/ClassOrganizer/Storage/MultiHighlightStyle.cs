namespace Cyroza.Storage {
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A text column of the roster grid, its rows highlighted in turn as its button column's are.
    /// </summary>
    public class MultiHighlightStyle : DataGridTextBoxColumn {
        public void setEditable(bool editable) {
            ReadOnly = !editable;
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source,
            int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight) {
            if (rowNum % 2 == 0)
                backBrush = Brushes.PaleGreen;
            else
                backBrush = Brushes.Aquamarine;
            base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
        }
    }
}
