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
        public static ArrayList GetAllBadges() {
            // Get a list of all BADGES items and then convert them to an array
            ArrayList arr = new ArrayList();

			try {
				IList courses = Utility.DefaultBroker.RetrieveList(typeof(Cyroza.Database.BADGES)); 

				foreach(BADGES item in courses)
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
            IList l = Utility.DefaultBroker.RetrieveList(typeof(BADGES));
            foreach(BADGES c in l)
                if(c.NAME == name)
                    return c;

            BADGES freshBadge = Badges.generateBadge();
            return freshBadge;
        }
    }
}
