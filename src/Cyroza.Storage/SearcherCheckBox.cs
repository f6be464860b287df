namespace Cyroza.Storage {
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using Cyroza.Middleware;

    /// <summary>
    /// A push-like check button of a ButtonPressSearch row. It keeps its row
    /// and the classes its text matches (looked up on its first click).
    /// </summary>
    public class SearcherCheckBox : CheckBox {
        private int rowID_i;
        public int RowID { get { return rowID_i; } }

        /// <summary>
        /// Starts empty; ButtonPressSearch takes an empty list to mean it hasn't been looked up
        /// yet.
        /// </summary>
        private ArrayList matchedClasses_i = new ArrayList();
        public ArrayList MatchedClasses { get { return matchedClasses_i; } set { matchedClasses_i = value; } }

        public SearcherCheckBox(string text, int x, int rowID, Graphics g) {
            rowID_i = rowID;
            Appearance = Appearance.Button;
            Font = Utility.fontSearchButton;
            Text = text;
            // The y value is 0 inside the row's own panel, and x is the row's running offset.
            Location = new Point(x, 0);
            // Text width plus 12 px of padding. The height of 23 matches the row panel.
            Size = new Size((int)Utility.textToWidth(text, Font, g) + 12, 23);
        }
    }
}
