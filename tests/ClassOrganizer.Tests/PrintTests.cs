/*
 * Tests two parts of the print dialog against the database: printer insets kept as a row in
 * LIST_SPECIAL_TAGS keyed by the printer name, and the roster page that PrintDialog draws for a
 * class. Each test builds its own records through Helpers and reaches the dialog's members by name
 * through Get and Call. The roster test prints to a PreviewPrintController, then checks the arrays
 * the dialog fills while drawing the page.
 */
using System;
using System.Collections;
using System.Drawing.Printing;
using System.Windows.Forms;
using Cyroza.Database;
using Cyroza.Middleware;
using Xunit;
using static Cyroza.Tests.Helpers;

namespace Cyroza.Tests
{
	public class PrintTests
	{
		[Fact]
		public void PrinterInsetsAreKeptUntilThePrinterIsRemoved()
		{
			// The printer name is the STAG_ID that every lookup below matches on.
			string printer = Unique("Printer");
			new PrinterConfig(printer, 0.25f, 0.5f, 0.75f, 1f).saveToDB();

			LIST_SPECIAL_TAGS kept = (LIST_SPECIAL_TAGS)Utility.searchForUnique("LIST_SPECIAL_TAGS", new string[] { "STAG_ID" }, new string[] { printer }, true);
			PrinterConfig back = new PrinterConfig(kept.STAG_ID, kept.NAME);
			// ToString shows each inset with one decimal, so 0.25 comes back as 0.2 and 0.75 as
			// 0.8. The NAME column checked further down keeps two decimals per inset.
			Assert.Equal(printer + "(0.2,0.5,0.8,1)", back.ToString());

			// an inset that is not a number is refused, and the kept insets stay
			Forms.PrintDialog dialog = new Forms.PrintDialog();
			// This runs before an item is selected, so the list box can hold the saved entry,
			// which is then picked by its ToString text.
			Call(dialog, "checkInstalledPrinters");
			Get<ListBox>(dialog, "lbCurrPrinters").SelectedItem = back.ToString();
			Get<TextBox>(dialog, "tbLeft").Text = "wide";
			// The save handler is called directly with a null sender, and the refusal text is the
			// one message expected.
			Assert.Equal(new object[] { "Please enter a _number_ for each inset." }, Answering(delegate { Call(dialog, "saveCurrPrinterCfg", null, EventArgs.Empty); }).ToArray());
			// NAME still reads 0.25,0.50,0.75,1.00, so the rejected save wrote nothing.
			Assert.Equal("0.25,0.50,0.75,1.00", Scalar("select NAME from LIST_SPECIAL_TAGS where STAG_ID = '" + printer + "'"));

			// After disable, the same unique lookup yields null because the row is gone.
			back.disable();
			Assert.Null(Utility.searchForUnique("LIST_SPECIAL_TAGS", new string[] { "STAG_ID" }, new string[] { printer }, true));
		}

		[Fact]
		public void RosterPageMarksAttendanceAndWhoPasses()
		{
			COURSES course = NewCourse();
			BADGES badge = NewBadge(course, "Knots", "Fire");
			// Knots holds the sub-requirements 00 and 01
			REQUIREMENTS knots = WorkRecord.getRequirementFromFullyQualName("0", badge);
			knots.CHILD_THRESHHOLD = -1;
			Utility.DefaultBroker.Persist(knots);
			for (int i = 0; i < 2; i++)
			{
				// Each sub gets the letter 0 or 1 under Knots, which gives the fully qualified
				// names 00 and 01 later found in reqNames.
				REQUIREMENTS sub = Requirement.generateRequirement();
				sub.BADGE_REF = badge.BADGE_ID;
				sub.PARENT_REQ_REF = knots.REQUIREMENT_ID;
				sub.REQ_LETTER = i.ToString();
				sub.CHILD_THRESHHOLD = 0;
				Utility.DefaultBroker.Persist(sub);
			}
			Classes theClass = NewClass(course, NewTeacher(), 2042, 5, "9:00 AM");
			theClass.pullTeacherInformation();
			// Three distinct family names tell the students apart. On the page, each name is the
			// given name, a space, then the family name.
			string done = Letters(), halfway = Letters(), third = Letters();
			AddStudent(theClass, "Ann", done);
			AddStudent(theClass, "Bob", halfway);
			AddStudent(theClass, "Cal", third);
			theClass.pullStudentsInformation();
			// No Persist follows these assignments, yet the asserts below need the dialog to see
			// these days and homework. Ann gets days 1 2 and homework 0, 1, 01; Bob gets day 2 and
			// homework 0; Cal gets day 2 and homework 1.
			foreach (Students s in theClass.students)
			{
				StudentInClass.StudentRow row = new StudentInClass(s, theClass).getStudentRow();
				row.days = s.generalInfo.N_FAMILY == done ? "1 2" : "2";
				row.homework = s.generalInfo.N_FAMILY == done ? "0 1 01" : s.generalInfo.N_FAMILY == halfway ? "0" : "1";
			}
			// A saved configuration gives cbCurrPrinterConfig an entry to list.
			new PrinterConfig(Unique("Printer"), 0.5f, 0.5f, 0.5f, 0.5f).saveToDB();

			Forms.PrintDialog dialog = new Forms.PrintDialog();
			// Closing on Shown lets initAndShow return without anyone closing the dialog.
			dialog.Shown += delegate { dialog.Close(); };
			dialog.initAndShow(theClass);
			Assert.NotEmpty(Get<ComboBox>(dialog, "cbCurrPrinterConfig").Items);

			PrintDocument page = Get<PrintDocument>(dialog, "pdRoster");
			// PreviewPrintController draws the page in memory instead of sending it to a printer,
			// and Print fills the arrays that are read next.
			page.PrintController = new PreviewPrintController();
			page.Print();

			string[] names = Get<string[]>(dialog, "studentNames");
			bool[,] attendance = Get<bool[,]>(dialog, "attendance");
			bool[] passed = Get<bool[]>(dialog, "studentsPassed");
			int ann = Array.IndexOf(names, "Ann " + done), bob = Array.IndexOf(names, "Bob " + halfway);
			// With the class's first start, day n lands in column n - 1: Ann's days 1 2 fill
			// columns 0 and 1, and Bob's day 2 fills only column 1.
			Assert.True(attendance[ann, 0] && attendance[ann, 1] && !attendance[ann, 2]);
			Assert.True(!attendance[bob, 0] && attendance[bob, 1]);
			Assert.True(passed[ann]);
			Assert.False(passed[bob]);
			// Only Ann passes: she did 0, 1 and 01, while Bob did only 0.
			Assert.Equal(1, Get<int>(dialog, "numPass"));

			// Cal did 1 but not 01: his cross stands under 1 only
			string[] reqNames = Get<string[]>(dialog, "reqNames");
			bool[,] crosses = Get<bool[,]>(dialog, "passedReqs");
			int cal = Array.IndexOf(names, "Cal " + third);
			Assert.True(crosses[cal, Array.IndexOf(reqNames, "1")]);
			Assert.False(crosses[cal, Array.IndexOf(reqNames, "01")]);

			// the class moved to a Tuesday start after Cal's fifth day was kept: that day is warned of and left off the page
			foreach (Students s in theClass.students)
				if (s.generalInfo.N_FAMILY == third)
				{
					StudentInClass.StudentRow row = new StudentInClass(s, theClass).getStudentRow();
					row.days = "5";
				}
			theClass.generalInfo.START_DAY = "1";
			Utility.DefaultBroker.Persist(theClass.generalInfo);
			Forms.PrintDialog late = new Forms.PrintDialog();
			late.Shown += delegate { late.Close(); };
			late.initAndShow(theClass);
			PrintDocument latePage = Get<PrintDocument>(late, "pdRoster");
			latePage.PrintController = new PreviewPrintController();
			// Printing the moved class raises exactly one message, the warning for Cal's day 5.
			Assert.Single(Answering(delegate { latePage.Print(); }));
			bool[,] lateDays = Get<bool[,]>(late, "attendance");
			int annLate = Array.IndexOf(Get<string[]>(late, "studentNames"), "Ann " + done);
			// With START_DAY 1, each day sits one column further right, so Ann's days 1 2 now fill
			// columns 1 and 2 and column 0 stays empty.
			Assert.True(lateDays[annLate, 1] && lateDays[annLate, 2] && !lateDays[annLate, 0]);
		}
	}
}
