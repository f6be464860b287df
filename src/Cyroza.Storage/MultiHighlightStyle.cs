namespace Cyroza.Storage {
    using System.Windows.Forms;

    /// <summary>
    /// A text column of the class roster grid, editable or not.
    /// </summary>
    public class MultiHighlightStyle : DataGridTextBoxColumn {
        public void setEditable(bool editable) {
            // A false value makes the column read-only.
            ReadOnly = !editable;
        }
    }
}
