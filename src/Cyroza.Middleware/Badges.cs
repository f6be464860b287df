/*
 * Gives static access to BADGES rows: it lists them all, creates a blank badge with a new GUID, or
 * looks one up by name. Reads fetch the whole table through the default broker and filter in
 * memory.
 */
namespace Cyroza.Middleware {
    using System;
	using System.Collections;
	using System.Windows.Forms;
	using Gentle.Framework;
	using Cyroza.Database;

    /// <summary>
    /// Badges class, don't instantiate, use static methods and variables.
    /// </summary>
    public abstract class Badges {
        /// <summary>
        /// On a database error the message is shown and an empty or partial list is returned.
        /// </summary>
        public static ArrayList GetAllBadges() {
            // Get a list of all BADGES items and then convert them to an array
            ArrayList arr = new ArrayList();

			try {
				IList badges = Utility.DefaultBroker.RetrieveList(typeof(Cyroza.Database.BADGES)); 

				foreach(BADGES item in badges)
					arr.Add(item);
			}
			catch(Exception e) {
				MessageBox.Show("Error: " + e.Message);
			}
            return arr;
        }

        public static BADGES generateBadge() {
            BADGES freshBadge = new BADGES(Guid.NewGuid().ToString());
            freshBadge.NAME = "";
            freshBadge.IS_INACTIVE = Utility.serializeBoolean(false);
            freshBadge.COURSE_REF = "";
            freshBadge.REVISION_DATE = "";
            freshBadge.COMMENTS = "";
            return freshBadge;
        }

        public static BADGES getBadgeByName(string name) {
            IList badges = Utility.DefaultBroker.RetrieveList(typeof(BADGES));
            foreach(BADGES badge in badges)
                if(badge.NAME == name)
                    return badge;
            // When no NAME matches, callers get a new unsaved badge with an empty NAME rather than
            // null.
            return Badges.generateBadge();
        }
    }
}
