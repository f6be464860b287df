namespace Cyroza.Storage {
    using System.Windows.Forms;

    /// <summary>
    /// A tree node that carries the item it shows (a REQUIREMENTS in BadgeSelectBox).
    /// </summary>
    public class TreeNodeContainer : TreeNode {
        private object data_i;
        /// <summary>
        /// Holds any object, which callers cast back to its type.
        /// </summary>
        public object Data { get { return data_i; } set { data_i = value; } }

        public TreeNodeContainer(string text) : base(text) {
        }
    }
}
