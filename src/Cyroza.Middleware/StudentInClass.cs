/*
 * Ties one student to one class. The (Students, Classes) constructor loads the student's active
 * week, that week's enrollment row for the class and the linked campsite, then builds the
 * attendance and work records. The (Classes) constructor instead makes blank, linked, unsaved rows
 * for a new student. The nested StudentRow struct exposes this state as editable text columns and
 * writes most edits straight through the default broker. Its days, homework and workremaining
 * getters cache their text behind dirty flags, and the days and homework setters mark the
 * remaining-work text dirty so it is rebuilt.
 */
using System;
using System.Collections;
using System.Text;
using Cyroza.Database;
using System.Windows.Forms;
using Gentle.Framework;

namespace Cyroza.Middleware
{
    public class StudentInClass
    {
        /// <summary>
        /// Makes an unsaved campsite row with a fresh GUID as its id, empty week, year and site,
        /// and an active flag, ready to be linked from a STUDENT_WEEK through CAMPSITEINF_REF.
        /// </summary>
        public static CAMPSITE_INFO generateCAMPSITE_INFO()
        {
            CAMPSITE_INFO item = new CAMPSITE_INFO(Guid.NewGuid().ToString());
            item.C_WEEK = "";
            item.C_YEAR = "";
            item.SITE = "";
            item.IS_INACTIVE = Utility.serializeBoolean(false);
            return item;
        }

        /// <summary>
        /// Enrollment row linking a STUDENT_WEEK to a CLASS. Its STC_ID keys the attendance and
        /// work records, so it is set in both constructors before those records are built.
        /// </summary>
        private STUDENTS_TAKE_CLASSES studTakeClass;
        private STUDENTS_INFO studInfo;
        private CLASS classInfo;
        private STUDENT_WEEK studWeek;
        /// <summary>
        /// Stays null until a campsite row is found or the site setter creates one. PersistAll and
        /// the site getter both check for null.
        /// </summary>
        private CAMPSITE_INFO studCampsite;
        private WorkRecord workRec;
        private AttendanceRecord attendRec;

        public STUDENTS_TAKE_CLASSES sTakeClass
        {
            get { return studTakeClass; }
            set { studTakeClass = value; }
        }

        public WorkRecord wRec { get { return workRec; } set { workRec = value; } }

        /// <summary>
        /// Finds the single active (week, enrollment) pair joining this student to this class, then
        /// that week's campsite. A second matching pair or a second campsite row throws at once.
        /// </summary>
        public StudentInClass(Students st, Classes cl)
        {
            studInfo = st.generalInfo;
            classInfo = cl.generalInfo;

            STUDENT_WEEK tempSW = new STUDENT_WEEK("");
            SqlStatement stmtSW = new SqlStatement(Utility.DefaultBroker, StatementType.Select, tempSW.SessionBroker.Provider.GetSqlFactory().GetCommand(),
                   "select * from STUDENT_WEEK where STUDENT_REF LIKE '" + st.generalInfo.STUDENT_ID + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';",
                   typeof(STUDENT_WEEK));
            studWeek = null;
            // Each active week of the student is checked for an enrollment in this class. Across
            // all weeks only one match may exist, and the first one found fills both studWeek and
            // studTakeClass.
            foreach (STUDENT_WEEK sw in ObjectFactory.GetCollection(typeof(STUDENT_WEEK), stmtSW.Execute()))
            {
                STUDENTS_TAKE_CLASSES tempSTC = new STUDENTS_TAKE_CLASSES("");
                SqlStatement stmtSTC = new SqlStatement(Utility.DefaultBroker, StatementType.Select, tempSTC.SessionBroker.Provider.GetSqlFactory().GetCommand(),
                    "select * from STUDENTS_TAKE_CLASSES where CLASS_REF LIKE '" + cl.generalInfo.CLASS_ID + "' and STWEEK_REF LIKE '" + sw.STUDENTWEEK_ID + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';",
                    typeof(STUDENTS_TAKE_CLASSES));
                foreach (STUDENTS_TAKE_CLASSES stc in ObjectFactory.GetCollection(typeof(STUDENTS_TAKE_CLASSES), stmtSTC.Execute()))
                {
                    if (studWeek == null)
                    {
                        studWeek = sw;
                        studTakeClass = stc;
                    }
                    else throw new Exception("Error! Duplicate STUDENTS_TAKE_CLASSES/STUDENT_WEEK records exist for class " + cl.generalInfo.CLASS_ID + ", student: " + st.generalInfo.STUDENT_ID);
                }
            }
            
            // studWeek is dereferenced here, so this step relies on the loop above having found a
            // matching pair.
            CAMPSITE_INFO tempCI = new CAMPSITE_INFO("");
            SqlStatement stmtCI = new SqlStatement(Utility.DefaultBroker, StatementType.Select, tempCI.SessionBroker.Provider.GetSqlFactory().GetCommand(),
               "select * from CAMPSITE_INFO where CAMPSITEINF_ID LIKE '" + studWeek.CAMPSITEINF_REF + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';",
                typeof(CAMPSITE_INFO));
            studCampsite = null;
            foreach (CAMPSITE_INFO ci in ObjectFactory.GetCollection(typeof(CAMPSITE_INFO), stmtCI.Execute()))
            {
                if (studCampsite == null) studCampsite = ci;
                else throw new Exception("Error! Duplicate CAMPSITE_INFO records exist with guid: " + ci.CAMPSITEINF_ID);
            }
            
            attendRec = new AttendanceRecord(studTakeClass);


            // The work record is keyed by the course's badge and this enrollment's id, so it sees
            // only work tied to this enrollment.
            workRec = new WorkRecord(cl.courseInfo.BADGE_REF, studTakeClass.STC_ID);
        }
        /// <summary>
        /// Builds an unsaved blank student for the class roster. The student, week and enrollment
        /// each get a new GUID and are linked by reference below; nothing is written until
        /// PersistAll or a StudentRow setter runs.
        /// </summary>
        public StudentInClass(Classes cl)
        {
            studTakeClass = Students.generateSTUDENTS_TAKE_CLASSES();
            studInfo = Students.generateSTUDENTS_INFO();
            classInfo = cl.generalInfo;
            studWeek = Students.generateSTUDENT_WEEK();
            // studTakeClass is generated first so that STC_ID already holds its GUID when the work
            // record is keyed by it.
            workRec = new WorkRecord(cl.courseInfo.BADGE_REF, studTakeClass.STC_ID);
            attendRec = new AttendanceRecord();

            // Links run week to student and enrollment to week and class, so a later lookup by
            // STUDENT_ID and CLASS_ID can find the same pair again.
            studWeek.STUDENT_REF = studInfo.STUDENT_ID;
            studTakeClass.STWEEK_REF = studWeek.STUDENTWEEK_ID;
            studTakeClass.CLASS_REF = cl.generalInfo.CLASS_ID;
        }

        public StudentRow getStudentRow()
        {
            return new StudentRow(this);
        }

        #region helper methods
        /// <summary>
        /// Saves the enrollment, student and week in turn. The campsite is saved only if one
        /// exists, and the attendance items are saved one row at a time when an attendance record
        /// is present.
        /// </summary>
        public void PersistAll()
        {
            Utility.DefaultBroker.Persist(studTakeClass);
            Utility.DefaultBroker.Persist(studInfo);
            Utility.DefaultBroker.Persist(studWeek);
            if (studCampsite != null)
                Utility.DefaultBroker.Persist(studCampsite);
            if (attendRec != null)
            {
                foreach (STUDENT_ATTENDANCE attendReq in attendRec.attendanceItems)
                    Utility.DefaultBroker.Persist(attendReq);
            }
        }
#endregion

/// <summary>
/// Looks up the one STUDENT_WORK row for this requirement under this enrollment by matching
/// REQUIREMENT_REF and STC_REF.
/// </summary>
public STUDENT_WORK DoneHomework(string req_ref) {
            string[] attributes = new string[] { "REQUIREMENT_REF", "STC_REF" };
            string[] vals = new string[] { req_ref, this.studTakeClass.STC_ID };
            return (STUDENT_WORK)Utility.searchForUnique("STUDENT_WORK", attributes, vals, false);
        }

        /// <summary>
        /// Row view of a StudentInClass for a roster grid. Because this is a struct, each copy
        /// keeps its own cached strings and dirty flags, while every copy shares the same
        /// StudentInClass through stuRec.
        /// </summary>
        public struct StudentRow
        {
            StudentInClass stuRec;
            string attendance_shortcut;
            bool attendance_dirty;
            string homework_shortcut;
            bool homework_dirty;
            string workremaining_shortcut;
            bool workremaining_dirty;

            /// <summary>
            /// All flags start dirty, so the first read of days, homework or workremaining computes
            /// real text and replaces the "&lt;Error&gt;" placeholders.
            /// </summary>
            public StudentRow(StudentInClass sic)
            {
                stuRec = sic;
                attendance_dirty = true;
                homework_dirty = true;
                workremaining_dirty = true;
                attendance_shortcut = "<Error>";
                homework_shortcut = "<Error>";
                workremaining_shortcut = "<Error>";
            }

            public int mutableRosterPosition
            {
                get { return rosterPosition; }
                // Writes the new position to the enrollment and saves it at once; the getter reads
                // the same field back.
                set
                {
                    stuRec.studTakeClass.ROSTER_POSITION = value;
                    Utility.DefaultBroker.Persist(stuRec.studTakeClass);
                }
            }

            public int rosterPosition
            {
                get { return stuRec.studTakeClass.ROSTER_POSITION; }
            }

            public string name
            {
                get { return stuRec.studInfo.N_GIVEN + " " + stuRec.studInfo.N_FAMILY; }
                // Splits at the first space after trimming. For example, " Ana  Maria Lopez "
                // trims to "Ana  Maria Lopez", the first space is at index 3, so the given name is
                // "Ana" and the family name is "Maria Lopez". A single word such as "Ana" gives an
                // empty family name.
                set
                {
                    string fullName = value.Trim();
                    int space = fullName.IndexOf(' ');
                    string given_n = space < 0 ? fullName : fullName.Substring(0, space);
                    string family_n = space < 0 ? "" : fullName.Substring(space + 1).Trim();
                    stuRec.studInfo.N_GIVEN = given_n;
                    stuRec.studInfo.N_FAMILY = family_n;
                    Utility.DefaultBroker.Persist(stuRec.studInfo);
                }
            }

            public string site
            {
                get {
                    if (stuRec.studCampsite != null)
                        return stuRec.studCampsite.SITE;
                    else
                        return "";
                }
                // On the first set a campsite row is created, the week is pointed at it and both
                // are saved, so the link exists in storage before SITE is written and saved again.
                set {
                    if (stuRec.studCampsite == null)
                    {
                        stuRec.studCampsite = StudentInClass.generateCAMPSITE_INFO();
                        stuRec.studWeek.CAMPSITEINF_REF = stuRec.studCampsite.CAMPSITEINF_ID;
                        Utility.DefaultBroker.Persist(stuRec.studWeek);
                        Utility.DefaultBroker.Persist(stuRec.studCampsite);
                    }
                    stuRec.studCampsite.SITE = value;
                    Utility.DefaultBroker.Persist(stuRec.studCampsite);
                }
            }

            public string days {
                get {
                    if (attendance_dirty) {
                        attendance_dirty = false;
                        if (stuRec.attendRec != null)
                            attendance_shortcut = stuRec.attendRec.ToString();
                        else attendance_shortcut = "";
                    }
                    return attendance_shortcut;
                }
                
                // Marks the remaining-work cache dirty as well, since that text depends on which
                // days are attended. A START_DAY that does not parse as an integer leaves startDay
                // at 0.
                set {
                    attendance_dirty = true;
                    workremaining_dirty = true;
                    int startDay = 0;
                    try { startDay = int.Parse(stuRec.classInfo.START_DAY); }
                    catch { }
                    if (stuRec.attendRec == null)
                        stuRec.attendRec = new AttendanceRecord();
                    stuRec.attendRec.attendanceItems = stuRec.attendRec.updateAttendance(value, stuRec.studTakeClass.STC_ID, stuRec.attendRec.attendanceItems, startDay);
                }
            }

            public string homework {
                // Joins the keys of currHomework with single spaces and trims the trailing one.
                // For example, keys "1a" and "2b" give "1a 2b".
                get {
                    if (homework_dirty) {
                        homework_dirty = false;
                        if (stuRec.workRec != null) {
                            homework_shortcut = "";
                            foreach (string s in stuRec.workRec.currHomework.Keys)
                                homework_shortcut = homework_shortcut + s + " ";
                            homework_shortcut = homework_shortcut.Trim();
                        }
                        else homework_shortcut = "";
                    }
                    return homework_shortcut;
                }
                // Reloads the class by the enrollment's CLASS_REF to get the awarding badge. A
                // missing work record is created for that badge before currHomework is replaced by
                // the parsed value.
                set {
                    homework_dirty = true;
                    workremaining_dirty = true;
                    Classes classToWorkWith = new Classes(stuRec.sTakeClass.CLASS_REF);
                    classToWorkWith.pullCourseInformation();
                    BADGES coursesAwardingBadge = classToWorkWith.currBadge;

                    if (stuRec.workRec == null)
                        stuRec.workRec = new WorkRecord(coursesAwardingBadge.BADGE_ID, stuRec.studTakeClass.STC_ID);
                    stuRec.workRec.currHomework = stuRec.workRec.updateHomework(
                        value,
                        coursesAwardingBadge,
                        stuRec.studTakeClass.STC_ID,
                        stuRec.workRec.currHomework);
                }
            }
            public string workremaining {
                // Recomputed only after a days or homework set, or on first read. Completed
                // requirements are the syllabus items for each valid attended day plus each
                // homework key mapped back to a requirement. The badge's remaining requirements
                // are then listed with ", ", or shown as "Pass" when none remain.
                get {
                    if (workremaining_dirty) {
                        workremaining_dirty = false;
                        Classes classToWorkWith = new Classes(stuRec.sTakeClass.CLASS_REF);
                        if (!classToWorkWith.pulledCourseInfo)
                            classToWorkWith.pullCourseInformation();

                        ArrayList completedRequirements = new ArrayList();
                        
                        foreach (int i in stuRec.attendRec.getAllValidDays())
                            foreach (REQUIREMENTS r in classToWorkWith.classSyllabus.getDailyRequirementItems(i))
                                completedRequirements.Add(r);
                        foreach (string x in stuRec.workRec.currHomework.Keys)
                            completedRequirements.Add(WorkRecord.getRequirementFromFullyQualName(x, classToWorkWith.currBadge));

                        ArrayList remainingReqs = WorkRecord.getRemainingRequirements(classToWorkWith.currBadge, completedRequirements);

                        StringBuilder sb = new StringBuilder("");
                        foreach (REQUIREMENTS r in remainingReqs)
                        {
                            if (sb.Length > 0)
                                sb.Append(", ");
                            sb.Append(WorkRecord.getFullyQualifiedName(r));
                        }
                        if (sb.Length == 0)
                            sb.Append("Pass");

                        workremaining_shortcut = sb.ToString();
                    }
                    return workremaining_shortcut;
                }
            }

            public string dummy
            {
                get { return ""; }
            }
        }
    }
}
