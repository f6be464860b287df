/*
 * Base user control that stores the Staffman passed to ShowControl, reports database status
 * through DBStatusChanged, and leaves ClearContents for subclasses to supply.
 */
using System.Windows.Forms;
using Cyroza.Middleware;

namespace Cyroza.Forms 
{
	public class CyroZaControl : UserControl
	{
		private Staffman currentUser;
		public event MainMenu.UpdateDBStatus DBStatusChanged;

		public Staffman currUser {
			get {
				return currentUser;
			}
		}

		protected void updateDBStat (MainMenu.DB_STATUS status, string message) {
			// Raising is skipped when no handler is subscribed.
			if (DBStatusChanged != null)
				DBStatusChanged (status, message);
		}

		public virtual void ShowControl (Staffman currUser) {
			currentUser = currUser;
			updateDBStat(MainMenu.DB_STATUS.INDEX_DB_UNSURE, Utility.dbUncertain);
			this.Show();
		}

		public virtual void ClearContents() {
			// The default only shows an error naming the runtime type.
			MessageBox.Show ("Error! \"ClearContents()\" is not overridden in " + GetType ().ToString ());
		}
	}
}
