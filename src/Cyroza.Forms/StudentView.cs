/*
 * Shows one student's record in a small window: a bold name label above a four-column list of
 * course, week, year and timeslot. The constructor builds the controls, and init fills them for a
 * given student. init walks every class and lists only those that are active and have an
 * enrollment record for that student.
 */
namespace Cyroza.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Cyroza.Middleware;

	/// <summary>
	/// The record of one student: the name and the classes the student takes.
	/// </summary>
	public class StudentView : Form
	{
		private Label lblName;
		private ListView lvClasses;

		public StudentView()
		{
			lblName = new Label();
			lblName.Font = new Font("Trebuchet MS", 12F, FontStyle.Bold);
			lblName.Location = new Point(16, 16);
			lblName.Size = new Size(440, 24);

			lvClasses = new ListView();
			lvClasses.View = View.Details;
			lvClasses.FullRowSelect = true;
			lvClasses.Location = new Point(16, 48);
			lvClasses.Size = new Size(440, 200);
			lvClasses.Columns.Add("Course", 170, HorizontalAlignment.Left);
			lvClasses.Columns.Add("Week", 60, HorizontalAlignment.Left);
			lvClasses.Columns.Add("Year", 60, HorizontalAlignment.Left);
			lvClasses.Columns.Add("Timeslot", 140, HorizontalAlignment.Left);

			ClientSize = new Size(472, 264);
			Controls.Add(lblName);
			Controls.Add(lvClasses);
			Text = "Student Record";
		}

		public void init(Staffman currUser, Students student)
		{
			lblName.Text = student.aggDisplayName;
			// Clearing first lets init be called again for another student without the rows adding
			// up.
			lvClasses.Items.Clear();
			foreach (Classes c in Classes.getAllClasses())
			{
				// A class is skipped when its IS_INACTIVE differs from the serialized false value,
				// or when getSTCRecord finds no enrollment of this student in it.
				if (c.generalInfo.IS_INACTIVE != Utility.serializeBoolean(false) || Classes.getSTCRecord(student, c) == null)
					continue;
				// The course is pulled before courseInfo is read; a class whose courseInfo is
				// still null shows an empty course cell.
				c.pullCourseInformation();
				lvClasses.Items.Add(new ListViewItem(new string[] {c.courseInfo == null ? "" : c.courseInfo.NAME,
					c.generalInfo.C_WEEK.ToString(), c.generalInfo.C_YEAR.ToString(), c.generalInfo.TIMESLOT}));
			}
		}
	}
}
