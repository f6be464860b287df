/*
 * Tests class handling: adding and deleting classes through ClassSearcher, matching classes in
 * ButtonPressSearch's button rows, and the syllabus and roster edits made through Classes,
 * StudentInClass rows and ViewClass. Each test makes its own course, teacher and classes with the
 * shared helpers, then checks the database with SQL. Roster and syllabus edits are saved when a
 * row property or a syllabus day is set. No explicit save call is made.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Cyroza.Database;
using Cyroza.Forms;
using Cyroza.Middleware;
using Cyroza.Storage;
using Xunit;
using static Cyroza.Tests.Helpers;

namespace Cyroza.Tests
{
	public class ClassTests
	{
		/// <summary>
		/// The search rows are indexed 0 to 4 as course, teacher given name, year, week and
		/// timeslot. Checking one button in every row narrows the matches to classes that fit all
		/// five.
		/// </summary>
		private static void CheckRows(ButtonPressSearch search, string course, Staffman teacher, int year, int week, string timeslot)
		{
			search.checkOneItem(0, course);
			search.checkOneItem(1, teacher.generalInfo.N_GIVEN);
			search.checkOneItem(2, year.ToString());
			search.checkOneItem(3, week.ToString());
			search.checkOneItem(4, timeslot);
		}

		[Fact]
		public void AddedClassIsWrittenAndListedOnceCheckedInEveryRow()
		{
			COURSES course = NewCourse();
			Staffman teacher = NewTeacher();
			// A random year keeps this test's classes apart from those other tests leave in the
			// shared database.
			int year = new Random().Next(3000, 9000);
			Classes earlier = NewClass(course, teacher, year, 4, "9:00 AM");

			ClassSearcher searcher = new ClassSearcher();
			searcher.ShowControl(teacher);
			Call(searcher, "addEditClass", true, null);
			Get<ComboBox>(searcher, "cbNewCourse").SelectedItem = course.NAME;
			Get<ComboBox>(searcher, "cbNewTimeslot").SelectedItem = "9:00 AM";
			Get<TextBox>(searcher, "tbNewWeek").Text = "4";
			Get<TextBox>(searcher, "tbNewYear").Text = year.ToString();
			Call(searcher, "addAndSaveNewClass", null, EventArgs.Empty);

			// The new class is found as the teacher's class that is not the earlier one.
			string added = (string)Scalar("select CLASS_REF from CLASS_TEACHER where TEACHER_REF = '" + teacher.generalInfo.STAFFMAN + "' and CLASS_REF <> '" + earlier.generalInfo.CLASS_ID + "'");
			Assert.Equal(course.COURSE_ID, Scalar("select s.COURSE_ID from CLASS c join SYLLABUS s on s.SYLLABUS_ID = c.SYLLABUS_REF where c.CLASS_ID = '" + added + "' and c.C_YEAR = " + year + " and c.C_WEEK = 4 and c.TIMESLOT = '9:00 AM' and c.START_DAY = '0'"));
			// The added class starts with one enrollment, at roster position 1.
			Assert.Equal(1, Scalar("select ROSTER_POSITION from STUDENTS_TAKE_CLASSES where CLASS_REF = '" + added + "'"));

			// the course's button was there before the class was added: both classes must match it
			ButtonPressSearch search = Get<ButtonPressSearch>(searcher, "bPressSearch");
			CheckRows(search, course.NAME, teacher, year, 4, "9:00 AM");
			Assert.True(search.MatchedClasses.ContainsKey(added));
			Assert.True(search.MatchedClasses.ContainsKey(earlier.generalInfo.CLASS_ID));
			// Both classes have the same course, teacher, year, week and timeslot, so both are
			// listed.
			Assert.Equal(2, Get<ListView>(searcher, "lvResults").Items.Count);

			// No class has week 5, so also checking that week button leaves no class matching
			// every row.
			search.checkOneItem(3, "5");
			Assert.Empty(search.MatchedClasses);

			// a class counted once more after it matched stays matched, once
			ClassLookup lookup = new ClassLookup(2, 5);
			Hashtable matched = new Hashtable();
			lookup.incClass(earlier, 0, ref matched);
			lookup.incClass(earlier, 1, ref matched);
			lookup.incClass(earlier, 1, ref matched);
			Assert.Single(matched);
		}

		[Fact]
		public void DeletedClassBecomesInactiveAndLeavesTheSearch()
		{
			COURSES course = NewCourse();
			Staffman teacher = NewTeacher();
			Classes doomed = NewClass(course, teacher, 2041, 2, "2:00 PM");

			ClassSearcher searcher = new ClassSearcher();
			searcher.ShowControl(teacher);
			ButtonPressSearch search = Get<ButtonPressSearch>(searcher, "bPressSearch");
			CheckRows(search, course.NAME, teacher, 2041, 2, "2:00 PM");
			ListViewItem item = Get<ListView>(searcher, "lvResults").Items[0];
			// Deletion is soft: the next asserts find IS_INACTIVE set to "T" on both the class and
			// its class-teacher rows, and the class gone from both the search and the course
			// lookup.
			Call(searcher, "deleteFile", item);

			Assert.Equal("T", Scalar("select IS_INACTIVE from CLASS where CLASS_ID = '" + doomed.generalInfo.CLASS_ID + "'"));
			Assert.Equal("T", Scalar("select IS_INACTIVE from CLASS_TEACHER where CLASS_REF = '" + doomed.generalInfo.CLASS_ID + "'"));
			Assert.Empty(search.MatchedClasses);
			Assert.Empty(Classes.searchForCourse(course.NAME));

			// unchecking the deleted class's buttons, then adding a class under its emptied course button
			search.removeAllChecks();
			Classes again = NewClass(course, teacher, 2041, 2, "2:00 PM");
			search.AddClass(again);
			// The first row holds the course buttons. The course's button must be present again
			// for the re-added class.
			Panel courseRow = Get<Panel>(Get<ArrayList>(search, "rows")[0], "buttonsPanel");
			Assert.Contains(courseRow.Controls.Cast<Control>(), c => c.Text == course.NAME);
			CheckRows(search, course.NAME, teacher, 2041, 2, "2:00 PM");
			Assert.True(search.MatchedClasses.ContainsKey(again.generalInfo.CLASS_ID));

			// a week button never clicked stays while another class still has that week
			int week = new Random().Next(100, 100000);
			Classes first = NewClass(course, teacher, 2041, week, "2:00 PM");
			Classes second = NewClass(course, teacher, 2041, week, "2:00 PM");
			search.AddClass(first);
			search.AddClass(second);
			first.deleteThisClass();
			search.RemClass(first);
			search.checkOneItem(3, week.ToString());
			Assert.True(search.MatchedClasses.ContainsKey(second.generalInfo.CLASS_ID));

			// a class with neither a class-teacher record nor an active syllabus: no teacher, no course, and it is still deleted
			Classes bare = new Classes(course);
			bare.generalInfo.SYLLABUS_REF = "";
			Utility.DefaultBroker.Persist(bare.generalInfo);
			bare = new Classes(bare.generalInfo.CLASS_ID);
			// Of this course's classes, "doomed" and "first" are deleted and "bare" has no
			// syllabus. Only "again" and "second" remain, which gives 2.
			Assert.Equal(2, Classes.searchForCourse(course.NAME).Count);
			Assert.Equal("", bare.genSearchString((int)ClassSearcher.catIDs.TEACHER));
			Assert.Equal("", bare.genSearchString((int)ClassSearcher.catIDs.COURSE));
			// With no course name, aggrName is only " week,year".
			Assert.Equal(" " + bare.generalInfo.C_WEEK + "," + bare.generalInfo.C_YEAR, bare.aggrName);
			bare.deleteThisClass();
			Assert.Equal("T", Scalar("select IS_INACTIVE from CLASS where CLASS_ID = '" + bare.generalInfo.CLASS_ID + "'"));
		}

		/// <summary>A class whose badge asks for requirements 0, 1 and 2, with day 1 of its syllabus saved; returns those not covered.</summary>
		private static ArrayList ClassWithSyllabus(string day1, out Classes theClass)
		{
			COURSES course = NewCourse();
			BADGES badge = NewBadge(course, "Knots", "Lashings", "Fire");
			theClass = NewClass(course, NewTeacher(), 2041, 3, "9:00 AM");
			theClass.pullCourseInformation();
			ArrayList notCovered = WorkRecord.getBadgeRequirements(badge);
			theClass.classSyllabus.setDailyRequirementsAndSave(day1, 1, badge, ref notCovered);
			return notCovered;
		}

		[Fact]
		public void SyllabusKeepsEachDaysRequirementsAndCountsTheUncovered()
		{
			Classes theClass;
			ArrayList notCovered = ClassWithSyllabus("0, 2", out theClass);
			// An empty day 2 covers nothing. Only day 1's "0, 2" takes effect, which leaves
			// Lashings.
			theClass.classSyllabus.setDailyRequirementsAndSave("", 2, theClass.currBadge, ref notCovered);

			Assert.Single(notCovered);
			Assert.Equal("Lashings", ((REQUIREMENTS)notCovered[0]).DESCRIPTION);
			Assert.Equal(2L, Scalar("select count(*) from REQUIREMENT_LIST where C_DAY = 1 and SYLLABUS_REF = '" + theClass.generalInfo.SYLLABUS_REF + "'"));
			Classes reopened = new Classes(theClass.generalInfo.CLASS_ID);
			reopened.pullCourseInformation();
			// Reloaded from the database, day 1 reads back as "0, 2" and the empty day 2 as "".
			Assert.Equal("0, 2", reopened.classSyllabus.getDailyRequirementList(1));
			Assert.Equal("", reopened.classSyllabus.getDailyRequirementList(2));

			// a requirement typed twice on a day is saved again without error, and an emptied day keeps none
			reopened.classSyllabus.setDailyRequirementsAndSave("1, 1", 3, reopened.currBadge, ref notCovered);
			reopened = new Classes(theClass.generalInfo.CLASS_ID);
			reopened.pullCourseInformation();
			// Answering closes any message box the save shows, so the test does not hang on it.
			Answering(delegate { reopened.classSyllabus.setDailyRequirementsAndSave("1", 3, reopened.currBadge, ref notCovered); });
			Assert.Equal("1", reopened.classSyllabus.getDailyRequirementList(3));
			Answering(delegate { reopened.classSyllabus.setDailyRequirementsAndSave("", 3, reopened.currBadge, ref notCovered); });
			Assert.Equal(0L, Scalar("select count(*) from REQUIREMENT_LIST where C_DAY = 3 and IS_INACTIVE = 'F' and SYLLABUS_REF = '" + theClass.generalInfo.SYLLABUS_REF + "'"));

			// changed again, the day keeps exactly its new requirements
			ArrayList shown = Answering(delegate { reopened.classSyllabus.setDailyRequirementsAndSave("0, 1", 1, reopened.currBadge, ref notCovered); });
			Assert.Equal(new object[] { "Changed 2 to: 1" }, shown.ToArray());
			Assert.Equal("0,1", Scalar("select group_concat(r.REQ_LETTER order by r.REQ_LETTER) from REQUIREMENT_LIST l join REQUIREMENTS r on r.REQUIREMENT_ID = l.REQUIREMENT_REF where l.C_DAY = 1 and l.IS_INACTIVE = 'F' and l.SYLLABUS_REF = '" + theClass.generalInfo.SYLLABUS_REF + "'"));
		}

		[Fact]
		public void RosterEditsAreKeptAndWorkRemainingFollowsSyllabusAttendanceAndHomework()
		{
			Classes theClass;
			// Day 1 of the syllabus covers requirement 0, and the badge asks for 0, 1 and 2.
			ClassWithSyllabus("0", out theClass);
			string family = Letters();
			Students ann = AddStudent(theClass, "Ann", family);

			ViewClass view = new ViewClass();
			view.init(new ArrayList(new object[] { theClass }), null);
			// Setting a row property writes it through at once; the reload at 478 proves the
			// values were stored.
			StudentInClass.StudentRow row = (StudentInClass.StudentRow)Get<ArrayList>(view, "editableData")[0];
			row.site = "Oak";
			row.days = "1 3";
			row.homework = "1";
			Call(view, "addNewStudent", null, EventArgs.Empty);
			StudentInClass.StudentRow added = (StudentInClass.StudentRow)Get<ArrayList>(view, "editableData")[1];
			added.name = "Bob " + family;

			// bound again from the same class, the added student is there with the name typed for him
			view.init(new ArrayList(new object[] { theClass }), null);
			Assert.Equal("Bob " + family, ((StudentInClass.StudentRow)Get<ArrayList>(view, "editableData")[1]).name);

			view.init(new ArrayList(new object[] { new Classes(theClass.generalInfo.CLASS_ID) }), null);
			ArrayList rows = Get<ArrayList>(view, "editableData");
			Assert.Equal(2, rows.Count);
			row = (StudentInClass.StudentRow)rows[0];
			Assert.Equal("Ann " + family, row.name);
			Assert.Equal("Oak", row.site);
			// The days come back with a trailing space, as "1 3 ".
			Assert.Equal("1 3 ", row.days);
			Assert.Equal("1", row.homework);
			// Day 1 is attended, which covers requirement 0 through the syllabus, and homework
			// covers 1. Only 2 remains.
			Assert.Equal("2", row.workremaining);
			Assert.Equal(2, ((StudentInClass.StudentRow)rows[1]).rosterPosition);

			// a name of more than two words keeps every word after the given name
			StudentInClass.StudentRow bob = (StudentInClass.StudentRow)rows[1];
			bob.name = "Bob " + family + " Day-Lee";
			Assert.Equal(family + " Day-Lee", Scalar("select N_FAMILY from STUDENTS_INFO where N_GIVEN = 'Bob' and N_FAMILY like '" + family + "%'"));

			row.homework = "1, 1";
			// After "1, 1" and then "1 2", homework covers 1 and 2, and day 1 covers 0. Nothing
			// remains, so the row shows "Pass".
			row.homework = "1 2";
			row = (StudentInClass.StudentRow)rows[0];
			Assert.Equal("Pass", row.workremaining);

			// a third edit of days and homework leaves exactly its values active
			row.days = "1 2 3";
			row.days = "1";
			row.homework = "2";
			string stcs = "STC_REF in (select STC_ID from STUDENTS_TAKE_CLASSES where CLASS_REF = '" + theClass.generalInfo.CLASS_ID + "')";
			Assert.Equal("1", Scalar("select group_concat(A_DAY) from STUDENT_ATTENDANCE where IS_INACTIVE = 'F' and " + stcs));
			Assert.Equal("2", Scalar("select group_concat(r.REQ_LETTER) from STUDENT_WORK w join REQUIREMENTS r on r.REQUIREMENT_ID = w.REQUIREMENT_REF where w.IS_INACTIVE = 'F' and w." + stcs));

			// an enrollment whose student week is no longer active leaves the roster, with no error shown
			Scalar("update STUDENT_WEEK set IS_INACTIVE = 'T' where STUDENT_REF = '" + ann.generalInfo.STUDENT_ID + "'");
			Assert.Empty(Answering(delegate { view.init(new ArrayList(new object[] { new Classes(theClass.generalInfo.CLASS_ID) }), null); }));
			Assert.Single(Get<ArrayList>(view, "editableData"));

			// on a shown form, an "Add HW" button pressed and released outside its column is no longer pressed
			Form host = new Form();
			host.Controls.Add(view);
			host.Show();
			DataGrid grid = Get<DataGrid>(view, "dgClass");
			MultiHighlightButtonStyle addHW = (MultiHighlightButtonStyle)grid.TableStyles[0].GridColumnStyles[5];
			System.Drawing.Rectangle cell = grid.GetCellBounds(0, 5);
			addHW.HandleMouseDown(grid, new MouseEventArgs(MouseButtons.Left, 1, cell.X + 2, cell.Y + 2, 0));
			Assert.Equal(0, Get<int>(addHW, "_pressedRow"));
			// The release at (1, 1) lies outside column 5, and it still clears the pressed row
			// back to -1.
			addHW.HandleMouseUp(grid, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
			Assert.Equal(-1, Get<int>(addHW, "_pressedRow"));
		}
	}
}
