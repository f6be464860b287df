/*
 * Wraps one row of the CLASS table and, on request, loads the rows tied to it: its syllabus,
 * course and badge, its teacher and counselor, and its enrolled students. Static methods run SQL
 * queries through Utility.DefaultBroker and wrap each matching CLASS row in a new Classes. Related
 * data is loaded by the pull methods, which set flags that aggrName, genSearchString, addStudent
 * and deleteThisClass check before loading again. Changes are saved with Persist, but setSyllabus,
 * addStudent and setInstructor return rows that they have not saved themselves, so the caller must
 * persist them.
 */
using System;
using Gentle.Framework;
using System.Collections;
using System.Data.OleDb;
using System.Windows.Forms;

namespace Cyroza.Middleware {
	/// <summary> Middleware designed to store Classes.</summary>
	public class Classes {
		/// <summary>
		/// The CLASS row this object wraps. Every query keyed on this class reads CLASS_ID or
		/// SYLLABUS_REF from it.
		/// </summary>
		private Database.CLASS genInfo;
		private Database.COURSES crseInfo;
		private Database.SYLLABUS syllInfo;
		private Database.BADGES badgeInfo;

		/// <summary>
		/// Filled only by pullTeacherInformation or setInstructor. They stay null until one of
		/// those runs, or when the teacher row has a void reference.
		/// </summary>
		private Staffman instructor_i;
		private Staffman counselor_i;
		private ArrayList students_i;

		/// <summary>
		/// Lazy-load flags. Each stays false until its pull method finishes, so callers can tell
		/// whether to load first.
		/// </summary>
		private bool coursePulled_i;
		private bool teachersPulled_i;
		private bool studentsPulled_i;

		/// <summary>
		/// The single active CLASS_TEACHER row found by pullTeacherInformation. deleteThisClass
		/// deactivates it, so teacher data must be pulled before that.
		/// </summary>
		private Database.CLASS_TEACHER actualClassTeacherItem;

		/// <summary>
		/// Built when the course data is pulled, or by the COURSES constructor. It is null for an
		/// instance made from a CLASS row until pullCourseInformation succeeds.
		/// </summary>
		private ClassSyllabus syllabus_i;

		#region static stuff

		/// <summary> Escapes a value so that it can be placed inside a quoted SQL literal.</summary>
		private static string escapeSql(string value) {
			// Doubles each single quote, so O'Neil becomes O''Neil and cannot close the literal
			// early. Null passes through as null.
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary> Populates an ArrayList with all the saved classes.</summary>
		public static ArrayList getAllClasses () {
			// If the load throws, the error is shown in a message box and the classes gathered so
			// far are returned, so the caller may get a partial or empty list.
			ArrayList ret = new ArrayList();
			
			try {
				IList tcList = Utility.DefaultBroker.RetrieveList(typeof(Database.CLASS));
				foreach (Database.CLASS currItem in tcList)
					ret.Add(new Classes(currItem));
			}
			catch (Exception e) {
				MessageBox.Show("Error: " + e.Message);
			}

			return ret;
		}

		public static IList getAllCourses() {
			Database.COURSES blankItem = new Database.COURSES("");
			// Only courses whose IS_INACTIVE value matches the serialized false are returned.
			// Every query in this class uses the same filter to hide deactivated rows.
			String sql = "select * from COURSES where IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.COURSES));
			return ObjectFactory.GetCollection(typeof(Database.COURSES), stmt.Execute());
		}

		/// <summary>
		/// Returns active classes whose TIMESLOT matches the given value with LIKE. An empty result
		/// gives an empty list.
		/// </summary>
		public static ArrayList searchForTimeslot(String searchVal) {
			ArrayList ret = new ArrayList();

			Database.CLASS blankItem = new Database.CLASS("");
			String sql = "select * from CLASS where TIMESLOT LIKE '" + escapeSql(searchVal) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.CLASS));
			
			foreach (Database.CLASS theClass in ObjectFactory.GetCollection(typeof(Database.CLASS), stmt.Execute()))
				ret.Add(new Classes(theClass));

			return ret;

		}

		/// <summary>
		/// The course name is not a CLASS column, so all active classes are loaded and each one's
		/// syllabus and course are pulled to compare names. The cost grows with the number of
		/// classes.
		/// </summary>
		public static ArrayList searchForCourse(String searchVal) {
			ArrayList ret = new ArrayList();

			Database.CLASS blankItem = new Database.CLASS("");
			String sql = "select * from CLASS where IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.CLASS));
			
			foreach (Database.CLASS theClass in ObjectFactory.GetCollection(typeof(Database.CLASS), stmt.Execute())) {
				Classes transitional = new Classes(theClass);
				transitional.pullCourseInformation();
				
				// The name must match exactly and case-sensitively. A class with no active
				// syllabus or course has a null courseInfo and is skipped.
				if (transitional.courseInfo != null && transitional.courseInfo.NAME.Equals(searchVal)) {
					ret.Add(transitional);
				}
			}

			return ret;
		}

		/// <summary>
		/// Scans every active CLASS_TEACHER row and keeps those whose teacher's given name exactly
		/// equals searchVal. It builds a Staffman for each row that has a teacher reference.
		/// </summary>
		public static ArrayList searchForTeacher(String searchVal) {
			ArrayList ret = new ArrayList();

			Database.CLASS_TEACHER blankItem = new Database.CLASS_TEACHER("");
			String sql = "select * from CLASS_TEACHER where IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.CLASS_TEACHER));

			foreach (Database.CLASS_TEACHER currTeacher in ObjectFactory.GetCollection(typeof(Database.CLASS_TEACHER), stmt.Execute()))
				if (!Utility.isVoid(currTeacher.TEACHER_REF) && new Staffman(currTeacher.TEACHER_REF).generalInfo.N_GIVEN.Equals(searchVal))
					ret.Add(new Classes(currTeacher.CLASS_REF));

			return ret;
		}

		/// <summary>
		/// C_YEAR and C_WEEK are matched with LIKE against the escaped text, so searchVal is
		/// compared as text.
		/// </summary>
		public static ArrayList searchForYear(String searchVal) {
			ArrayList ret = new ArrayList();

			Database.CLASS blankItem = new Database.CLASS("");
			String sql = "select * from CLASS where C_YEAR LIKE '" + escapeSql(searchVal) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.CLASS));
			
			foreach (Database.CLASS currClass in ObjectFactory.GetCollection(typeof(Database.CLASS), stmt.Execute()))
				ret.Add(new Classes(currClass));

			return ret;
		}

		public static ArrayList searchForWeek(String searchVal) {
			ArrayList ret = new ArrayList();

			Database.CLASS blankItem = new Database.CLASS("");
			String sql = "select * from CLASS where C_WEEK LIKE '" + escapeSql(searchVal) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.CLASS));
			
			foreach (Database.CLASS currClass in ObjectFactory.GetCollection(typeof(Database.CLASS), stmt.Execute()))
				ret.Add(new Classes(currClass));

			return ret;
		}

		/// <summary> Retrieves a COURSES object from the database by the column GUID.</summary>
		public static Database.COURSES getCOURSESObject(String guid) {
			Database.COURSES blankItem = new Database.COURSES("");
			// Returns null if no active course has this id, and throws if more than one does.
			String sql = "select * from COURSES where COURSE_ID LIKE '" + escapeSql(guid) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			Database.COURSES ret = null;
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.COURSES));
			
			foreach (Database.COURSES currItem in ObjectFactory.GetCollection(typeof(Database.COURSES), stmt.Execute()))
				if (ret == null)
					ret = currItem;
				else
					throw new Exception("Duplicate COURSES exist with the id \"" + guid + "\".");

			return ret;
		}

		/// <summary> Generates a new COURSES object with default values.</summary>
		public static Database.COURSES generateCOURSE() {
			// Each generate method returns a new row in memory with a fresh GUID as its key and
			// active status. Nothing is saved until the caller persists it.
			Database.COURSES addee = new Database.COURSES(Guid.NewGuid().ToString());
			addee.IS_INACTIVE = Utility.serializeBoolean(false);
			addee.NAME = "";
			addee.DESCRIPTION = "";
			return addee;
		}

		/// <summary> Generates a new CLASS object with default values.</summary>
		public static Database.CLASS generateCLASS() {
			Database.CLASS addee = new Database.CLASS(Guid.NewGuid().ToString());
			addee.IS_INACTIVE = Utility.serializeBoolean(false);
			addee.C_WEEK = 0;
			addee.C_YEAR = 0;
			addee.TIMESLOT = "";
			addee.START_DAY = "";
			return addee;
		}

		/// <summary> Generates a new CLASS_TEACHER object with default values.</summary>
		public static Database.CLASS_TEACHER generateCLASS_TEACHER() {
			Database.CLASS_TEACHER addee = new Database.CLASS_TEACHER(Guid.NewGuid().ToString());
			addee.IS_INACTIVE = Utility.serializeBoolean(false);
			addee.COUNSELOR_REF = "";
			addee.TEACHER_REF = "";
			addee.CLASS_REF = "";
			return addee;
		}

		/// <summary> Retrieves the unique representation of a student's enrollment in a class.</summary>
		public static Database.STUDENTS_TAKE_CLASSES getSTCRecord(Students currStudent, Classes currClass) {
			Database.STUDENTS_TAKE_CLASSES ret = null;

			Database.STUDENTS_TAKE_CLASSES blankItem = new Database.STUDENTS_TAKE_CLASSES("");
			// An enrollment row has no direct student column. The class's enrollments are loaded
			// first, and each is kept only if its STUDENT_WEEK row belongs to currStudent.
			String sql = "select * from STUDENTS_TAKE_CLASSES where CLASS_REF LIKE '" + escapeSql(currClass.generalInfo.CLASS_ID) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.STUDENTS_TAKE_CLASSES));
			
			foreach (Database.STUDENTS_TAKE_CLASSES stcRecord in ObjectFactory.GetCollection(typeof(Database.STUDENTS_TAKE_CLASSES), stmt.Execute())) {
				Database.STUDENT_WEEK blankItem2 = new Database.STUDENT_WEEK("");
				// This matches the enrollment's week pass and the student id at the same time, so
				// a hit means this enrollment is the student's.
				String sql2 = "select * from STUDENT_WEEK where STUDENTWEEK_ID LIKE '" + escapeSql(stcRecord.STWEEK_REF) + "' and STUDENT_REF LIKE '" + escapeSql(currStudent.generalInfo.STUDENT_ID) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
				SqlStatement stmt2 = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem2.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql2, typeof(Database.STUDENT_WEEK));

				foreach (Database.STUDENT_WEEK currStudentWeek in ObjectFactory.GetCollection(typeof(Database.STUDENT_WEEK), stmt2.Execute())) {
					// A returned week row with a null id ends the inner loop for that enrollment
					// without counting it.
					if (currStudentWeek.STUDENTWEEK_ID == null)
						break;

					// The first match becomes the result, and a second match anywhere throws. No
					// match returns null.
					if (ret == null)
						ret = stcRecord;
					else
						throw new Exception("Duplicate STCRecords exist.");
				}
			}
			
			return ret;
		}

      	/// <summary>
      	/// Wraps the CLASS row with the given id, fetched by the generated Retrieve. Unlike the
      	/// string constructor, this path does not check IS_INACTIVE.
      	/// </summary>
      	public static Classes GetClass(string classID) {
         	Database.CLASS classItem = Database.CLASS.Retrieve(classID);
         	return new Classes(classItem);
      	}

		/// <summary>
		/// Looks through the active courses for an exact name match and returns the first course id
		/// found. When nothing matches it returns the literal text "null", not a null reference.
		/// </summary>
		public static string getCourseRefByName(string name) {
			IList courses = getAllCourses();

			foreach (Database.COURSES theCourse in courses) {
				if (theCourse.NAME == name)
					return theCourse.COURSE_ID;
			}
			return "null";
		}

		/// <summary>
		/// Follows CLASS, then SYLLABUS, then COURSE_ID, so it needs both rows to exist for the
		/// given class id.
		/// </summary>
		public static string getCourseRefFromClass(string class_ref) {
			Database.CLASS theclass = Database.CLASS.Retrieve(class_ref);
			Database.SYLLABUS theSyl = Database.SYLLABUS.Retrieve(theclass.SYLLABUS_REF);
			return theSyl.COURSE_ID;
		}

		/// <summary>
		/// First pass: keeps the enrollments whose week pass belongs to student_ref. Second pass:
		/// returns the first whose class's syllabus names course_ref.
		/// </summary>
		public static string getSTCref(string student_ref, string course_ref) {
			IList stcList = Utility.DefaultBroker.RetrieveList(typeof(Database.STUDENTS_TAKE_CLASSES));
			ArrayList studclasses = new ArrayList();

			Database.CLASS theClass;
			Database.STUDENT_WEEK theSWEEK;
			Database.SYLLABUS theSyl;

			foreach (Database.STUDENTS_TAKE_CLASSES theStc in stcList) {
				theSWEEK = Database.STUDENT_WEEK.Retrieve(theStc.STWEEK_REF);
				if (theSWEEK.STUDENT_REF == student_ref)
					studclasses.Add(theStc);
			}
			
			foreach (Database.STUDENTS_TAKE_CLASSES stc in studclasses) {
				theClass = Database.CLASS.Retrieve(stc.CLASS_REF);
				theSyl = Database.SYLLABUS.Retrieve(theClass.SYLLABUS_REF);

				if (theSyl.COURSE_ID == course_ref)
					return stc.STC_ID;
			}
			// No enrollment for that student and course gives an empty string.
			return "";
		}

		#endregion

		#region non-static stuff

		public Database.CLASS generalInfo {
			get { return genInfo; }
			set { genInfo = value; }
		}

		public Database.COURSES courseInfo {
			get { return crseInfo; }
			set { crseInfo = value; }
		}

		public Database.SYLLABUS syllabusInfo {
			get { return syllInfo; }
			set { syllInfo = value; }
		}

		/// <summary> Please note that this is NOT a database entry, but is generated from the refs that were found in the Database.CLASS for info from other tables.</summary>
		public Database.BADGES currBadge {
			get { return badgeInfo; }
			set { badgeInfo = value; }
		}

		public ClassSyllabus classSyllabus {
			get { return syllabus_i; }
		}

		public ArrayList students {
			get {return students_i;}
			set {students_i = value;}
		}

		public Staffman instructor {
			get {return instructor_i;}
		}

		public Staffman counselor {
			get {return counselor_i;}
		}
		
		public bool pulledCourseInfo {
			get {return coursePulled_i;}
		}

		public bool pulledTeacherInfo {
			get {return teachersPulled_i;}
		}

		public bool pulledStudentsInfo {
			get {return studentsPulled_i;}
		}

		/// <summary>A representation displaying the most vital information about the course, including the name, week, and year.</summary>
		public string aggrName {
			// Pulls the course data on first use. If the class has no active syllabus the flag
			// stays false, so each later read queries again.
			get { 
				if (!(pulledCourseInfo))
					pullCourseInformation();
				// For example, course Archery, week 3 and year 2 give "Archery 3,2". With no
				// course loaded the text starts with a space.
				return (courseInfo == null ? "" : courseInfo.NAME) + " " + generalInfo.C_WEEK + "," + generalInfo.C_YEAR;
			}
		}

		/// <summary> This function will tell you if the instance has a syllabus set and is ready for other operations. Use this before calling remSyllabus.</summary>
		public bool hasSyllabus() {
			// Both must hold: a loaded syllabus row and a non-void SYLLABUS_REF. An instance built
			// from a CLASS row reports false until its course data is pulled or setSyllabus runs.
			if (syllabusInfo != null && !Utility.isVoid(generalInfo.SYLLABUS_REF))
				return true;
			else return false;
		}

		#endregion
		#region (public) constructors

		/// <summary> Takes an existing entry in Database.CLASS.</summary>
		public Classes (Database.CLASS item) {
			// Only wraps the row and runs no query. All related data is loaded later by the pull
			// methods.
			genInfo = item;
			coursePulled_i = false;
		}

		/// <summary> For use when generating a new class with an existing course in the DB.</summary>
		public Classes (Database.COURSES item) {
			// Creates a new CLASS row with a fresh GUID, builds a syllabus for the given course
			// and links it. The linked CLASS row is persisted here, before the constructor
			// returns.
			genInfo = generateCLASS();
			syllabus_i = new ClassSyllabus(item);
			Utility.DefaultBroker.Persist(setSyllabus(syllabus_i));
		}

		/// <summary> Constructs the class off the unique guid generated for each class by pulling the class from Database.CLASS.</summary>
		public Classes (String guid) {
			Database.CLASS blankItem = new Database.CLASS("");
			// Exactly one active CLASS row must have this id. Zero rows or a second row throws, so
			// the object is never left without genInfo.
			String sql = "select * from CLASS where CLASS_ID LIKE '" + escapeSql(guid) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			bool itemFound = false;
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.CLASS));
			
			foreach (Database.CLASS currItem in ObjectFactory.GetCollection(typeof(Database.CLASS), stmt.Execute()))
				if (!itemFound) {
					genInfo = currItem;
					itemFound = true;
					coursePulled_i = false;
				}
				else throw new Exception("Two courses exist with the guid \"" + guid + "\".");

			if (!itemFound)
				throw new Exception("No staffman exists with guid \"" + guid + "\".");
		}

		#endregion

		/// <summary> Queries the database for all courses containing the guid's corresponding syllabus in their syllabus reference colummn. Populates the courseInfo, associated with the course table.</summary>
		public void pullCourseInformation() {
			// Loads in a fixed order: syllabus, then its course, then the course's badge, then the
			// ClassSyllabus. Each step uses the key found by the step before.
			Database.SYLLABUS blankItem = new Database.SYLLABUS("");
			String sql = "select * from SYLLABUS where SYLLABUS_ID LIKE '" + escapeSql(generalInfo.SYLLABUS_REF) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.SYLLABUS));
		
			// Cleared before the loop so that a second call reflects the current database and can
			// detect a duplicate active syllabus.
			syllabusInfo = null;
			foreach (Database.SYLLABUS currItem in ObjectFactory.GetCollection(typeof(Database.SYLLABUS), stmt.Execute()))
				if (syllabusInfo == null)
					syllabusInfo = currItem;
				else throw new Exception("A class can only have one active syllabus.");
			// Returns early without setting coursePulled_i, leaving courseInfo, badgeInfo and
			// classSyllabus as they were.
			if (syllabusInfo == null)
				return;

			#region course

			Database.COURSES blankItem2 = new Database.COURSES("");
			String sql2 = "select * from COURSES where COURSE_ID LIKE '" + escapeSql(syllabusInfo.COURSE_ID) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			SqlStatement stmt2 = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem2.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql2, typeof(Database.COURSES));
		
			courseInfo = null;
			foreach (Database.COURSES currItem in ObjectFactory.GetCollection(typeof(Database.COURSES), stmt2.Execute()))
				if (courseInfo == null)
					courseInfo = currItem;
				else throw new Exception("A class can only be related to one active course.");

			#endregion
			#region badge

			String[] badgeFields = new String[1]{"BADGE_ID"};
			String[] badgeVals = new String[1]{courseInfo.BADGE_REF};
			// Looks up the badge through Utility.searchForUnique on BADGE_ID, with the course's
			// BADGE_REF as the value.
			badgeInfo = (Database.BADGES)Utility.searchForUnique("BADGES", badgeFields, badgeVals, true);
																			
			#endregion

			// The syllabus wrapper is built from the CLASS row, not from the SYLLABUS row found
			// above.
			syllabus_i = new ClassSyllabus(generalInfo);
			coursePulled_i = true;
		}

		public void pullTeacherInformation() {
			//setup the command to search for the teacher in the class teacher table
			Database.CLASS_TEACHER blankItem = new Database.CLASS_TEACHER("");
			String sql = "select * from CLASS_TEACHER where CLASS_REF LIKE '" + escapeSql(generalInfo.CLASS_ID) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.CLASS_TEACHER));
			
			//find out if the search resulted in a unique entry
			actualClassTeacherItem = null;
			foreach (Database.CLASS_TEACHER currItem in ObjectFactory.GetCollection(typeof(Database.CLASS_TEACHER), stmt.Execute()))
				if (actualClassTeacherItem == null)
					actualClassTeacherItem = currItem;
				else throw new Exception("A class can only have one active Class_Teacher record.");

			//set the teacher and/or counselor using the class guid foreign keys
			if (actualClassTeacherItem != null && !Utility.isVoid(actualClassTeacherItem.COUNSELOR_REF))
				counselor_i = new Staffman(actualClassTeacherItem.COUNSELOR_REF);
			if (actualClassTeacherItem != null && !Utility.isVoid(actualClassTeacherItem.TEACHER_REF))
				instructor_i = new Staffman(actualClassTeacherItem.TEACHER_REF);

			// Set even when no teacher row exists. Existing instructor and counselor values are
			// not cleared when a reference is void.
			teachersPulled_i = true;
		}

		/// <summary> Queries the database for all the students enrolled in this class and populates an internal list with them.</summary>
		public void pullStudentsInformation() {
			Database.STUDENTS_TAKE_CLASSES blankItem = new Database.STUDENTS_TAKE_CLASSES("");
			students = new ArrayList();
			// The roster is sorted by ROSTER_POSITION, so list order follows stored position.
			// addStudent relies on the count to place the next student.
			String sql = "select * from STUDENTS_TAKE_CLASSES where CLASS_REF LIKE '" + escapeSql(generalInfo.CLASS_ID) + "' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "' ORDER BY ROSTER_POSITION ASC;";
			SqlStatement stmt = new SqlStatement(Utility.DefaultBroker, StatementType.Select, blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof(Database.STUDENTS_TAKE_CLASSES));
		
			foreach (Database.STUDENTS_TAKE_CLASSES currItem in ObjectFactory.GetCollection(typeof(Database.STUDENTS_TAKE_CLASSES), stmt.Execute())) {
				Students found = new Students(currItem);
				// An enrollment that does not resolve to a student record is left out of the list,
				// but the query still counts it as returned.
				if (found.generalInfo != null)
					students.Add(found);
			}

			studentsPulled_i = true;
		}

		/// <summary>Represents the addition of a Database.SYLLABUS entry to its course. If an existing Database.SYLLABUS entry is set, it is removed first.</summary>
		public Database.CLASS setSyllabus(ClassSyllabus syllabus) {
			// The old syllabus link is cleared and the CLASS row persisted before the new link is
			// set. The new link itself is not persisted here, so the caller saves the returned
			// row.
			if (hasSyllabus())
				Utility.DefaultBroker.Persist(remSyllabus());

			syllabusInfo = syllabus.generalInfo;
			generalInfo.SYLLABUS_REF = syllabus.generalInfo.SYLLABUS_ID;
			// courseInfo becomes null when the syllabus's course is missing or inactive.
			courseInfo = getCOURSESObject(syllabus.generalInfo.COURSE_ID);
			
			return generalInfo;
		}

		/// <summary>Represents the removal of a Database.SYLLABUS entry from its current course.</summary>
		private Database.CLASS remSyllabus() {
			// Returns null when there is nothing to remove. setSyllabus calls it only after
			// hasSyllabus is true.
			if (!hasSyllabus())
				return null;

			syllabusInfo = null;
			generalInfo.SYLLABUS_REF = "";
			return generalInfo;
		}

		public Database.STUDENTS_TAKE_CLASSES addStudent (string familyName, string givenName) {
			Students existingStudent;
			existingStudent = Students.searchByName(familyName, givenName);
			// The roster must be loaded before students.Count is used for the new roster position.
			if (!(pulledStudentsInfo))
				pullStudentsInformation();

			//if this student has not been found in the database, create it.
			if (existingStudent == null) {
				MessageBox.Show("Student not found. Creating new student " + givenName + " " + familyName);

				existingStudent = new Students(Students.generateSTUDENTS_INFO());
				existingStudent.generalInfo.N_GIVEN = givenName;
				existingStudent.generalInfo.N_FAMILY = familyName;
				// The new student and the week pass are persisted at once. The returned enrollment
				// row is not, so the caller must persist it to record the student in this class.
				Utility.DefaultBroker.Persist(existingStudent.generalInfo);

				//generate a new entry for the weeklong pass he/she will need on this class.
				Database.STUDENT_WEEK wklyPass = Students.generateSTUDENT_WEEK();
				wklyPass.STUDENT_REF = existingStudent.generalInfo.STUDENT_ID;
				Utility.DefaultBroker.Persist(wklyPass);

				//finally, append an entry indicating this student's participation in this class.
				Database.STUDENTS_TAKE_CLASSES newEntry = Students.generateSTUDENTS_TAKE_CLASSES();
				newEntry.STWEEK_REF = wklyPass.STUDENTWEEK_ID;
				newEntry.CLASS_REF = this.generalInfo.CLASS_ID;
				// Positions start at zero. With three students at positions 0 to 2, the new one
				// gets position 3.
				newEntry.ROSTER_POSITION = students.Count;

				students.Add(existingStudent);
				return newEntry;
			}

			// A student found by name is not enrolled. The method shows this message and returns
			// null.
			MessageBox.Show("Error! Functionality does not yet exist for adding an existing student.");
			return null;
		}
		
		public Database.CLASS_TEACHER setInstructor (Staffman teacher) {
			// Returns a new, unsaved CLASS_TEACHER row and sets the instructor in memory at once.
			// No counselor reference is set, and teachersPulled_i is left unchanged.
			Database.CLASS_TEACHER ret = generateCLASS_TEACHER();
			
			ret.CLASS_REF = generalInfo.CLASS_ID;
			ret.TEACHER_REF = teacher.generalInfo.STAFFMAN;
			this.instructor_i = teacher;

			return ret;
		}

		/// <summary> Deactivates this class and its entry in CLASS_TEACHER. Forces all other objects containing the class in some form to deactivate their reference to the class.</summary>
		public void deleteThisClass() {
			// The teacher row must be loaded so that it can be deactivated along with the class.
			if (!(pulledTeacherInfo))
				pullTeacherInformation();
			if (actualClassTeacherItem != null) {
				actualClassTeacherItem.IS_INACTIVE = Utility.serializeBoolean(true);
				Utility.DefaultBroker.Persist(actualClassTeacherItem);
			}

			// Deletion is soft: rows are marked inactive and persisted, and the active-only
			// queries in this class then skip them.
			generalInfo.IS_INACTIVE = Utility.serializeBoolean(true);
			Utility.DefaultBroker.Persist(generalInfo);
		}

		/// <summary>
		/// Returns the value the class shows for a search category. It uses the same fields the
		/// static searches match on, loading course or teacher data when needed. An unknown id
		/// throws.
		/// </summary>
		public string genSearchString (int catID) {
			switch (catID) {
				case (int)Forms.ClassSearcher.catIDs.WEEK:
					return generalInfo.C_WEEK.ToString();

				case (int)Forms.ClassSearcher.catIDs.YEAR:
					return generalInfo.C_YEAR.ToString();

				case (int)Forms.ClassSearcher.catIDs.TIMESLOT:
					return generalInfo.TIMESLOT.ToString();

				case (int)Forms.ClassSearcher.catIDs.COURSE:
					if (!(pulledCourseInfo))
						pullCourseInformation();
					// A class with no active syllabus or course gives an empty string, not an
					// exception.
					return courseInfo == null ? "" : courseInfo.NAME;

				case (int)Forms.ClassSearcher.catIDs.TEACHER:
					if (!(pulledTeacherInfo))
						pullTeacherInformation();
					return instructor == null ? "" : instructor.generalInfo.N_GIVEN;

				default:
					throw new Exception("Error! Invalid category id: " + catID);
			}
		}

		public void pullStudents () {
			// Replaces the roster with the list from Students.getAllStudents. Unlike
			// pullStudentsInformation, it does not set studentsPulled_i.
			students = new ArrayList();
			
			ArrayList enrolled = Students.getAllStudents(this);
			foreach (Students learner in enrolled)
				students.Add(learner);
		}
	}
}
