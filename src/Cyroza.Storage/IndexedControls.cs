/*
 * Subclasses of the WinForms check box, button and text box that each carry an integer index given
 * at construction. The check box exposes it read-only; the button and text box keep it in a public
 * field that their index property also sets.
 */
namespace Cyroza.Storage {
    using System.Windows.Forms;

    public class ExtendedCheckBox : CheckBox {
        private int indexID_i;
        public int IndexID { get {return indexID_i;} }

        public ExtendedCheckBox(int indexID) {
            indexID_i = indexID;
        }
    }

    public class IndexedButton : Button {
        public int theIndex;
        public IndexedButton(int i) { theIndex = i; }
        public int index { get { return theIndex; } set { theIndex = value; } }
    }

    public class IndexedTextBox : TextBox {
        public int theIndex;
        public IndexedTextBox(int i) { theIndex = i; }
        public int index { get { return theIndex; } set { theIndex = value; } }
    }
}
