/*
 * Loads and maintains the attendance entries (STUDENT_ATTENDANCE rows) that point at one
 * STUDENTS_TAKE_CLASSES row through STC_REF. The constructor that takes a class enrollment queries
 * the active rows into attendanceItems. The string-based updateAttendance parses text such as "1
 * 3-x 4" into fresh entries. It then reconciles those entries against an existing list by day
 * number: it persists new days, marks missing days inactive and updates matched days. ToString
 * writes entries back in the same digit-tag form, and load errors are shown in a message box
 * rather than thrown.
 */
namespace Cyroza.Middleware {
    using System;
    using System.Windows.Forms;
    using System.Collections;
	using System.Text.RegularExpressions;
	using Gentle.Framework;
	using Cyroza.Database;

    /// <summary>
    /// Attendance entries of a student in a class.
    /// </summary>
    public class AttendanceRecord
    {
		private ArrayList attendance_items;
		public ArrayList attendanceItems { get { return attendance_items; } set { attendance_items = value; } }

		public static STUDENT_ATTENDANCE generateSTUDENT_ATTENDANCE() {
			STUDENT_ATTENDANCE freshStudAtt = new STUDENT_ATTENDANCE(Guid.NewGuid().ToString());
			freshStudAtt.IS_INACTIVE = Utility.serializeBoolean(false);
			freshStudAtt.A_DAY = 0;
			freshStudAtt.SPECIAL_TAG = "";
			freshStudAtt.STC_REF = "";
			return freshStudAtt;
		}

		/// <summary>
		/// Compares on A_DAY only, so two entries for the same day with different tags count as a
		/// match.
		/// </summary>
		public static bool listContainsDay(ArrayList attItems, STUDENT_ATTENDANCE searchFor) {
			foreach(STUDENT_ATTENDANCE att in attItems)
				if(att.A_DAY == searchFor.A_DAY)
					return true;
			return false;

		}

		/// <summary>
		/// Returns the first entry with the same A_DAY, or null when there is none; the
		/// reconciliation calls it only after listContainsDay has returned true.
		/// </summary>
		public static STUDENT_ATTENDANCE returnFoundDay(ArrayList attItems, STUDENT_ATTENDANCE searchFor) {
			foreach(STUDENT_ATTENDANCE att in attItems)
				if(att.A_DAY == searchFor.A_DAY)
					return att;
			return null;
		}

		/// <summary>
		/// Doubles single quotes so the value stays inside the quoted literal of the hand-built
		/// SQL; null becomes an empty string.
		/// </summary>
		private static string escapeSqlLiteral(string value) {
			return value == null ? "" : value.Replace("'", "''");
		}

		public AttendanceRecord(STUDENTS_TAKE_CLASSES item) {
			attendance_items = new ArrayList();
			try {
				STUDENT_ATTENDANCE att = new STUDENT_ATTENDANCE("");
				// Only rows not flagged inactive are loaded, so days deactivated by
				// updateAttendance disappear on the next load.
				string sql =  "select * from STUDENT_ATTENDANCE where STC_REF LIKE '" + escapeSqlLiteral(item.STC_ID) 
					+ "' and IS_INACTIVE LIKE '" + escapeSqlLiteral(Utility.serializeBoolean(false)) + "';";
				SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select,
					att.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(STUDENT_ATTENDANCE));

				foreach(STUDENT_ATTENDANCE item_att in ObjectFactory.GetCollection(typeof(STUDENT_ATTENDANCE),stmt.Execute()))
					attendance_items.Add(item_att);
			}
			catch(Exception e) {
				// On failure the record keeps any items added before the exception, possibly none.
				MessageBox.Show("Error: " + e.Message);
			}
		}

		public AttendanceRecord() {
			attendance_items = new ArrayList();
		}

        /// <summary>
        /// Adds the entry in memory only; nothing is persisted here.
        /// </summary>
        public STUDENT_ATTENDANCE addDay(int day, string tag, STUDENTS_TAKE_CLASSES stc) {
            STUDENT_ATTENDANCE newDay = generateSTUDENT_ATTENDANCE();
            newDay.A_DAY = day;
            newDay.SPECIAL_TAG = tag;
            newDay.STC_REF = stc.STC_ID;
			attendance_items.Add(newDay);
            return newDay;
        }

		public void updateAttendance(int daynum, string entry, STUDENT_ATTENDANCE currSA) {
			currSA.A_DAY = daynum;
			currSA.SPECIAL_TAG = entry;
			Utility.DefaultBroker.Persist(currSA);
		}

		public ArrayList updateAttendance(string fullStr, string stcGUID, ArrayList currAttendance, int startDay) {
			ArrayList retVal = new ArrayList();
			fullStr = fullStr.Trim();
			// Each match is one digit, an optional hyphen with one letter, and an optional space,
			// so "2-a 4" yields "2-a" and "4", while "12" yields two separate days, 1 and 2.
			Match m = Regex.Match(fullStr, @"[0-9](-[a-zA-Z])? ?");
			while(m.Success) {
				string s = m.ToString().Trim();
				Match m2 = Regex.Match(s, @"[0-9]");
				int currDay = int.Parse(m2.ToString());
				
				// Requires 1 <= day and day + startDay <= 5; with startDay 2, day 3 passes (total
				// 5) but day 4 is rejected (total 6) and skipped.
				if(currDay < 1 || currDay + startDay > 5) {
					MessageBox.Show("Error: invalid day: " + currDay + "\ngiven start day of: " + startDay);
					m = m.NextMatch();
					continue;
				}
				
				string spTag = "";
				// The digit is already taken, so this picks up the tag letter if one is present.
				Match m3 = Regex.Match(s, @"[a-zA-Z]");
				if(m3.Success)
					spTag = m3.ToString();

				STUDENT_ATTENDANCE newOne = generateSTUDENT_ATTENDANCE();
				newOne.SPECIAL_TAG = spTag;
				newOne.STC_REF = stcGUID;
				newOne.A_DAY = currDay;
				retVal.Add(newOne);

				m = m.NextMatch();
			}
			//Persist all new STUDENT_ATTENDANCE items that didn't exist before this function call
			foreach(STUDENT_ATTENDANCE att in retVal) 
				if(!listContainsDay(currAttendance, att))
					Utility.DefaultBroker.Persist(att);

			//For all STUDENT_ATTENDANCE items that existed previously and no longer exist after this call, make them invalid
			//For all STUDENT_ATTENDANCE items that existed previously and exist after this call, update their fields
			foreach(STUDENT_ATTENDANCE att in currAttendance)
				if(!listContainsDay(retVal, att)) {
					// Removed days are flagged inactive rather than deleted, which also keeps them
					// out of the loading query.
					att.IS_INACTIVE = Utility.serializeBoolean(true);
					Utility.DefaultBroker.Persist(att);
				}
				else {
					// A_DAY is unchanged because the match is made by day, so the tag is the field
					// that actually changes.
					att.A_DAY = returnFoundDay(retVal, att).A_DAY;
					att.SPECIAL_TAG = returnFoundDay(retVal, att).SPECIAL_TAG;
					Utility.DefaultBroker.Persist(att);
					// Swaps the freshly generated entry for the existing persisted one, so the
					// returned list keeps the original ids for matched days.
					retVal[retVal.IndexOf(returnFoundDay(retVal, att))] = att;
				}
			return retVal;
		}

        /// <summary>
        /// Produces text such as "1 3-x " with a trailing space, which is the format
        /// updateAttendance parses.
        /// </summary>
        public override string ToString() {
            string attRep = "";
            foreach(STUDENT_ATTENDANCE item in attendance_items) {
                attRep += item.A_DAY;
                if(!(Utility.isVoid(item.SPECIAL_TAG)))
                    attRep += "-" + item.SPECIAL_TAG;
				attRep += " ";
            }
            return attRep;
        }

		/// <summary>
		/// Returns only the day numbers of entries with no special tag; tagged days are left out.
		/// </summary>
		public ArrayList getAllValidDays() {
			ArrayList arr = new ArrayList();
			foreach(STUDENT_ATTENDANCE item in attendance_items) {
				if(Utility.isVoid(item.SPECIAL_TAG))
					arr.Add(item.A_DAY);
			}
			return arr;
		}
	}
}
