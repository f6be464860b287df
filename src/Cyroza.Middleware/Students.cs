/*
 * Loads, searches and creates student records through the default broker, resolving a student
 * either from a STUDENTS_INFO row directly or from an enrollment row by way of its STUDENT_WEEK.
 * Searches build SQL select text, keep only rows whose IS_INACTIVE matches the serialized false,
 * and treat duplicates as errors. Most lookups catch exceptions, show them in a message box and
 * return what they have gathered, while searchByName lets its duplicate error propagate. The
 * generate methods make unsaved rows with new GUID ids for callers such as StudentInClass to link
 * and persist.
 */
using System;
using System.Data;
using System.Collections;
using Cyroza.Database;
using System.Windows.Forms;
using Gentle.Framework;
using StatementType = Gentle.Framework.StatementType;

namespace Cyroza.Middleware
{
	/// <summary>
	/// Students is the business logic class that is responsible for dealing with
	/// a particular student
	/// </summary>
	public class Students
	{
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. A null input stays null.
        /// </summary>
        private static string escapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds a Students object for each active enrollment row of the class. Rows whose week or
        /// student could not be resolved leave generalInfo null and are skipped. On any exception a
        /// message box is shown and the students found so far are returned.
        /// </summary>
        public static ArrayList getAllStudents(Classes byClass)
        {
            ArrayList output = new ArrayList();
            try
            {
                STUDENTS_TAKE_CLASSES tempSTC = new STUDENTS_TAKE_CLASSES("");
                SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, tempSTC.SessionBroker.Provider.GetSqlFactory().GetCommand(),
                    "select * from STUDENTS_TAKE_CLASSES where CLASS_REF LIKE '" + byClass.generalInfo.CLASS_ID + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';",
                    typeof(STUDENTS_TAKE_CLASSES));
                foreach (STUDENTS_TAKE_CLASSES stc in ObjectFactory.GetCollection(typeof(STUDENTS_TAKE_CLASSES), stmt.Execute()))
                {
                    Students found = new Students(stc);
                    if (found.generalInfo != null) output.Add(found);
                }
            }
            catch (Exception e) { MessageBox.Show("Error: " + e.Message); }
            return output;
        }
        /// <summary>
        /// Splits on spaces and commas and keeps the first two non-empty tokens, each escaped. For
        /// "Smith, John" the split gives "Smith", "" and "John", so the tokens are Smith and John.
        /// With one token, either name may contain it. With two tokens, the given and family names
        /// may match in either order. No tokens returns an empty list.
        /// </summary>
        public static ArrayList searchAllByString(string searchString)
        {
            ArrayList output = new ArrayList();
            char[] split_chars = new char[]{' ', ','};
            int index = 0;
            string[] two_strings = new string[2];
            foreach (String s in searchString.Split(split_chars))
                if ((s != "") && (index < 2))
                {
                    two_strings[index] = escapeSql(s);
                    index++;
                }
            if (index == 1)
            {
                try
                {
                    STUDENTS_INFO tempStudInfo = new STUDENTS_INFO("");
                    SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, tempStudInfo.SessionBroker.Provider.GetSqlFactory().GetCommand(),
                        "select * from STUDENTS_INFO where (N_FAMILY LIKE '%" + two_strings[0]
                        + "%' or N_GIVEN LIKE '%" + two_strings[0] + "%') and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';", typeof(STUDENTS_INFO));
                    foreach (STUDENTS_INFO si in ObjectFactory.GetCollection(typeof(STUDENTS_INFO), stmt.Execute()))
                        output.Add(new Students(si));
                }
                catch (Exception e) { MessageBox.Show("Error: " + e.Message); }
            }
            else if (index == 2)
            {
                try
                {
                    STUDENTS_INFO tempStudInfo = new STUDENTS_INFO("");
                    SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, tempStudInfo.SessionBroker.Provider.GetSqlFactory().GetCommand(),
                        "select * from STUDENTS_INFO where ((N_GIVEN LIKE '%" + two_strings[1] + "%' and N_FAMILY LIKE '%" + two_strings[0]
                        + "%') or (N_GIVEN LIKE '%" + two_strings[0] + "%' and N_FAMILY LIKE '%" + two_strings[1] + "%')) and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';"
                        , typeof(STUDENTS_INFO));
                    foreach (STUDENTS_INFO si in ObjectFactory.GetCollection(typeof(STUDENTS_INFO), stmt.Execute()))
                        output.Add(new Students(si));
                }
                catch (Exception e) { MessageBox.Show("Error: " + e.Message); }
            }
            return output;
        }
        /// <summary>
        /// Matches given and family names with LIKE without adding wildcards. Returns null when
        /// nothing matches and throws when more than one active student matches.
        /// </summary>
        public static Students searchByName(string familyName, string givenName)
        {
            STUDENTS_INFO output = null;
            STUDENTS_INFO tempStudInfo = new STUDENTS_INFO("");
            SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, tempStudInfo.SessionBroker.Provider.GetSqlFactory().GetCommand(),
                "select * from STUDENTS_INFO where N_GIVEN LIKE '" + escapeSql(givenName) + "' and N_FAMILY LIKE '" + escapeSql(familyName) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';",
                typeof(STUDENTS_INFO));
            foreach (STUDENTS_INFO si in ObjectFactory.GetCollection(typeof(STUDENTS_INFO), stmt.Execute())) if (output == null) output = si; else throw new Exception("Error: More than one student exists with the name " + givenName + " " + familyName);
            if (output == null) return null; else return new Students(output);
        }

        /// <summary>
        /// Unsaved active student with a new GUID id and empty names, so name getters never
        /// concatenate nulls.
        /// </summary>
        public static STUDENTS_INFO generateSTUDENTS_INFO()
        {
            STUDENTS_INFO item = new STUDENTS_INFO(Guid.NewGuid().ToString());
            item.IS_INACTIVE = Utility.serializeBoolean(false);
            item.N_GIVEN = "";
            item.N_FAMILY = "";
            return item;
        }
        public static STUDENT_WEEK generateSTUDENT_WEEK()
        {
            STUDENT_WEEK item = new STUDENT_WEEK(Guid.NewGuid().ToString());
            item.IS_INACTIVE = Utility.serializeBoolean(false);
            item.CAMPSITEINF_REF = "";
            item.STUDENT_REF = "";
            return item;
        }
        /// <summary>
        /// Unsaved active enrollment with a new GUID id, empty week and class references, and
        /// roster position 0. Callers fill in the references.
        /// </summary>
        public static STUDENTS_TAKE_CLASSES generateSTUDENTS_TAKE_CLASSES()
        {
            STUDENTS_TAKE_CLASSES item = new STUDENTS_TAKE_CLASSES(Guid.NewGuid().ToString());
            item.IS_INACTIVE = Utility.serializeBoolean(false);
            item.STWEEK_REF = "";
            item.CLASS_REF = "";
            item.ROSTER_POSITION = 0;
            return item;
        }
        public static STUDENTS_TAKE_CLASSES GetSTC(string stcID)
        {
            return STUDENTS_TAKE_CLASSES.Retrieve(stcID);
        }

        public static IList getEveryStudent()
        {
            return Utility.DefaultBroker.RetrieveList(typeof(STUDENTS_INFO));
        }

        /// <summary>
        /// Loads every enrollment row, active or not, and retrieves each row's week to compare its
        /// student reference. That costs one extra lookup per enrollment, and each match adds that
        /// class's course reference, so a course can appear more than once.
        /// </summary>
        public static ArrayList getAllCourses(string student_id)
        {
            ArrayList output = new ArrayList();
            IList StudentsTakeClassesResult = Utility.DefaultBroker.RetrieveList(typeof(STUDENTS_TAKE_CLASSES));
            foreach (STUDENTS_TAKE_CLASSES stc in StudentsTakeClassesResult)
                if (getStudentRef(stc.STWEEK_REF) == student_id)
                    output.Add(Classes.getCourseRefFromClass(stc.CLASS_REF));
            return output;
        }

        /// <summary>
        /// Resolves a week id to its student id through a direct Retrieve.
        /// </summary>
        public static string getStudentRef(string st_week_id)
        {
            STUDENT_WEEK sw = STUDENT_WEEK.Retrieve(st_week_id);
            return sw.STUDENT_REF;
        }
        #region data members & related bragging rights methods
		private STUDENTS_INFO genInfo;
        private ArrayList classes_i;
        private AttendanceRecord attend_i;
		private bool classesPulled_i;
        private bool pulledAttendanceRecord_i;

        public STUDENTS_INFO generalInfo {
		    get { return genInfo; }
		    set { genInfo = value; } 
		}
        public ArrayList classes {
            get { return classes_i; }
            set { classes_i = value; }
        }
        public AttendanceRecord attendance {
            get { return attend_i; }
            set { attend_i = value; }
        }
        public bool classesPulled {
            get { return classesPulled_i; }
        }
        public bool pulledAttendanceRecord {
            get { return pulledAttendanceRecord_i; }
        }
		#endregion
		#region miscellaneous helper methods

        /// <summary>
        /// Given and family names joined by one space; the same format as StudentRow.name.
        /// </summary>
        public string aggDisplayName {
            get { return generalInfo.N_GIVEN + " " + generalInfo.N_FAMILY; }
        }
        #endregion
        #region constructor methods
        /// <summary>
        /// Resolves the student in two steps: the enrollment's week, then that week's student. A
        /// duplicate at either step throws inside its try, so the first match found stays set and
        /// only a message box reports the extra row. If no week is found, the second query is
        /// skipped and generalInfo ends up null, which getAllStudents uses to drop the row.
        /// </summary>
        public Students(STUDENTS_TAKE_CLASSES item)
        {
            STUDENT_WEEK myStudentWeek = null;
            try
            {
                STUDENT_WEEK tempStudWeek = new STUDENT_WEEK("");
                SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, tempStudWeek.SessionBroker.Provider.GetSqlFactory().GetCommand(),
                    "select * from STUDENT_WEEK where STUDENTWEEK_ID LIKE '" + item.STWEEK_REF + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';",
                    typeof(STUDENT_WEEK));
                foreach (STUDENT_WEEK sw in ObjectFactory.GetCollection(typeof(STUDENT_WEEK), stmt.Execute()))
                {
                    if (myStudentWeek == null)
                        myStudentWeek = sw;
                    else throw new Exception("Error: STC object paired with more than one SW object");
                }
            }
            catch (Exception e)
            { MessageBox.Show("Error: " + e.Message); }

            STUDENTS_INFO myStudentInfo = null;
            if (myStudentWeek != null)
            try
            {
                STUDENTS_INFO tempStudInfo = new STUDENTS_INFO("");
                SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, tempStudInfo.SessionBroker.Provider.GetSqlFactory().GetCommand(),
                    "select * from STUDENTS_INFO where STUDENT_ID LIKE '" + myStudentWeek.STUDENT_REF + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';",
                    typeof(STUDENTS_INFO));
                foreach (STUDENTS_INFO si in ObjectFactory.GetCollection(typeof(STUDENTS_INFO), stmt.Execute()))
                {
                    if (myStudentInfo == null)
                        myStudentInfo = si;
                    else
                        throw new Exception("Error: SW object paired with more than one SI object");
                }
            }
            catch (Exception e) { MessageBox.Show("Error: " + e.Message); }


            generalInfo = myStudentInfo;
            classes_i = new ArrayList();
            classesPulled_i = false;
            pulledAttendanceRecord_i = false;
        }
        public Students(STUDENTS_INFO item)
        {
            generalInfo = item;
            classes_i = new ArrayList();
            classesPulled_i = false;
            pulledAttendanceRecord_i = false;
        }
        /// <summary>
        /// Starts from a fresh unsaved STUDENTS_INFO, so generalInfo is never null for this
        /// constructor.
        /// </summary>
        public Students()
        {
            genInfo = generateSTUDENTS_INFO();
            classes_i = new ArrayList();
            classesPulled_i = false;
            pulledAttendanceRecord_i = false;
        }
		#endregion
		#region pull student information methods
		public void pullClasses()
		{
            MessageBox.Show("pullClasses() not yet coded in Students.cs");
		}
        /// <summary>
        /// Replaces any previous attendance record with one built from this student's enrollment in
        /// the given class and records that it was loaded.
        /// </summary>
        public void pullAttendanceRecord(Classes currClass)
        {
            attend_i = new AttendanceRecord(Classes.getSTCRecord(this, currClass));
            pulledAttendanceRecord_i = true;
        }
		#endregion
		#region add/remove class methods
        public STUDENTS_TAKE_CLASSES addClass(Classes item)
        {
            MessageBox.Show("addClass() not yet coded in Students.cs");
            return null;
        }
        public STUDENTS_TAKE_CLASSES remClass(Classes item)
        {
            MessageBox.Show("remClass() not yet coded in Students.cs");
            return null;
        }
		#endregion
	}
}
