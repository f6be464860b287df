using System.Collections;
using System.Windows.Forms;

using Cyroza.Middleware;

namespace Cyroza.Forms {
	public partial class ViewClass {
		/// <summary>
		/// Lists the given classes and opens toOpen, or the first of them when none is given.
		/// </summary>
		/// <param name="currClasses">ArrayList of Cyroza.Middleware.Classes objects.</param>
		/// <param name="toOpen">The class to open, or null.</param>
		public void init(ArrayList currClasses, Classes toOpen) {
			lvViewClasses.Items.Clear();
			classesByGUID.Clear();
			// Columns are added only on the first call. The GUID column has width 0, so CLASS_ID
			// is hidden but still readable through GUID_INDEX.
			if (lvViewClasses.Columns.Count == 0) {
				lvViewClasses.Columns.Add("Class", lvViewClasses.Width - 4, HorizontalAlignment.Left);
				lvViewClasses.Columns.Add("GUID", 0, HorizontalAlignment.Left);
			}
			foreach (Classes c in currClasses) {
				ListViewItem item = new ListViewItem(c.aggrName, SMALL_ICON_INDEX);
				item.SubItems.Add(c.generalInfo.CLASS_ID);
				lvViewClasses.Items.Add(item);
				// A repeated CLASS_ID replaces the earlier entry here, while both items stay in
				// the list.
				classesByGUID[c.generalInfo.CLASS_ID] = c;
			}
			// With no classes and no toOpen, no class is opened.
			if (toOpen == null && currClasses.Count > 0)
				toOpen = (Classes)currClasses[0];
			if (toOpen != null)
				openClass(toOpen);
		}
	}
}
