/*
 * Tests finding students in three ways: the plain name search of Students.searchAllByString, the
 * advanced search of StudentSearcher narrowed by five checked class values, and the list of a
 * student's classes in StudentView. Each test makes its own course, teacher, classes and students
 * through Helpers and uses Letters for family names. Form members are read and set by name through
 * Get.
 */
using System.Collections;
using System.Windows.Forms;
using Cyroza.Database;
using Cyroza.Forms;
using Cyroza.Middleware;
using Xunit;
using static Cyroza.Tests.Helpers;

namespace Cyroza.Tests
{
	public class StudentTests
	{
		/// <summary>
		/// Collects the STUDENT_ID of each student the search returns, in the order returned, so a
		/// result can be compared directly to an ArrayList.
		/// </summary>
		private static ArrayList Found(string search)
		{
			ArrayList ids = new ArrayList();
			foreach (Students s in Students.searchAllByString(search))
				ids.Add(s.generalInfo.STUDENT_ID);
			return ids;
		}

		[Fact]
		public void SearchFindsActiveStudentsByOneNameOrTwo()
		{
			string given = Letters(), family = Letters();
			STUDENTS_INFO student = Students.generateSTUDENTS_INFO();
			student.N_GIVEN = given;
			student.N_FAMILY = family;
			Utility.DefaultBroker.Persist(student);
			// A second record with the same names is marked inactive, and the asserts expect it in
			// no result.
			STUDENTS_INFO gone = Students.generateSTUDENTS_INFO();
			gone.N_GIVEN = given;
			gone.N_FAMILY = family;
			gone.IS_INACTIVE = Utility.serializeBoolean(true);
			Utility.DefaultBroker.Persist(gone);

			// Three searches each find only the active record: part of the family name (from its
			// third letter), given then family, and family, comma, given. A wrong family name
			// finds nothing.
			Assert.Equal(new ArrayList { student.STUDENT_ID }, Found(family.Substring(2)));
			Assert.Equal(new ArrayList { student.STUDENT_ID }, Found(given + " " + family));
			Assert.Equal(new ArrayList { student.STUDENT_ID }, Found(family + ", " + given));
			Assert.Empty(Found(given + " " + Letters()));
		}

		[Fact]
		public void AdvancedSearchKeepsOnlyStudentsOfTheMatchedClasses()
		{
			COURSES course = NewCourse();
			Staffman teacher = NewTeacher();
			Classes matched = NewClass(course, teacher, 2043, 7, "4:00 PM");
			// The two classes differ only in the fourth value, 7 against 8.
			Classes other = NewClass(course, teacher, 2043, 8, "4:00 PM");
			string family = Letters();
			AddStudent(matched, "In", family);
			AddStudent(other, "Out", family);

			StudentSearcher searcher = new StudentSearcher();
			searcher.ShowControl(teacher);
			Get<TextBox>(searcher, "searchName").Text = family;
			Get<CheckBox>(searcher, "cbAdvanced").Checked = true;
			Cyroza.Storage.ButtonPressSearch search = Get<Cyroza.Storage.ButtonPressSearch>(searcher, "bPressSearch");
			// Items are checked by position: the course name, the teacher's given name, then the
			// three class values. The 7 at position 3 is what rules out the other class.
			search.checkOneItem(0, course.NAME);
			search.checkOneItem(1, teacher.generalInfo.N_GIVEN);
			search.checkOneItem(2, "2043");
			search.checkOneItem(3, "7");
			search.checkOneItem(4, "4:00 PM");

			// Only the student of the matched class remains, listed as given name, space, family
			// name.
			ListBox.ObjectCollection shown = Get<ListBox>(searcher, "studentList").Items;
			Assert.Single(shown);
			Assert.Equal("In " + family, shown[0]);
		}

		[Fact]
		public void StudentViewShowsTheClassesTheStudentTakes()
		{
			COURSES course = NewCourse();
			Staffman teacher = NewTeacher();
			Classes theClass = NewClass(course, teacher, 2043, 6, "3:00 PM");
			string family = Letters();
			Students student = AddStudent(theClass, "Cy", family);
			// the student also takes a class that has lost its syllabus: it is listed with no course
			STUDENTS_TAKE_CLASSES stc = Students.generateSTUDENTS_TAKE_CLASSES();
			// The new row reuses the STWEEK_REF of the student's first class row, tying the class
			// without a syllabus to the same student.
			stc.STWEEK_REF = Classes.getSTCRecord(student, theClass).STWEEK_REF;
			stc.CLASS_REF = NewClassWithoutSyllabus(course, teacher).generalInfo.CLASS_ID;
			Utility.DefaultBroker.Persist(stc);

			StudentView view = new StudentView();
			view.init(teacher, student);

			ListView classes = null;
			// Only the view's direct controls are scanned, and the last ListView found is the one
			// kept.
			foreach (Control c in view.Controls)
				if (c is ListView)
					classes = (ListView)c;
			Assert.Equal(2, classes.Items.Count);
			string[] shown = new string[4];
			for (int i = 0; i < 4; i++)
				shown[i] = classes.Items[0].SubItems[i].Text;
			// The first row shows the course name, then 6, 2043 and 3:00 PM in that order,
			// although NewClass took 2043 before 6.
			Assert.Equal(new string[] { course.NAME, "6", "2043", "3:00 PM" }, shown);
			// The class with no syllabus has an empty course column.
			Assert.Equal("", classes.Items[1].SubItems[0].Text);
		}
	}
}
