/*
 * Lists classes in a list view and, on a double-click, looks the chosen class up in classesByGUID
 * by the text of one subitem, then fills the labels, the syllabus box and a data grid for it.
 * Course, teacher and student data are loaded on demand and kept on the Classes object. The grid
 * is bound to editableData, a list of student rows, through a table style rebuilt on every bind,
 * whose button column needs its mouse handlers moved to the new column each time. Add New, the
 * button column and Fix IDs all work on currClass, so a class must be opened first.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using Cyroza.Middleware;
using Cyroza.Storage;
using Cyroza.Database;

namespace Cyroza.Forms {
	/// <summary>
	/// Form to view already-created classes.
	/// </summary>
	public partial class ViewClass : Cyroza.Forms.CyroZaControl {

		private System.Windows.Forms.ListView lvViewClasses;
		private System.Windows.Forms.ImageList smallIcons;
		private System.ComponentModel.IContainer components;

		private int SMALL_ICON_INDEX = 0;	

		public ViewClass() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// editableData starts as an empty list, so Fix IDs finds no rows before any class has
			// been opened.
			classesByGUID = new Hashtable();
			editableData = new ArrayList();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(
				"Temp", 0);

			ResourceManager resources = new ResourceManager(typeof(ViewClass));
			this.lvViewClasses = new System.Windows.Forms.ListView();
			this.smallIcons = new System.Windows.Forms.ImageList(this.components);
			this.lblCourse = new System.Windows.Forms.Label();
			this.lblValCourse = new System.Windows.Forms.Label();
			this.lblInstructor = new System.Windows.Forms.Label();
			this.lblValInstructor = new System.Windows.Forms.Label();
			this.lblValCounselor = new System.Windows.Forms.Label();
			this.lblCounselor = new System.Windows.Forms.Label();
			this.lblValTimeslot = new System.Windows.Forms.Label();
			this.lblTimeslot = new System.Windows.Forms.Label();
			this.lblValWeek = new System.Windows.Forms.Label();
			this.lblWeek = new System.Windows.Forms.Label();
			this.lblValYear = new System.Windows.Forms.Label();
			this.lblYear = new System.Windows.Forms.Label();
			this.lblValPass = new System.Windows.Forms.Label();
			this.lblPass = new System.Windows.Forms.Label();
			this.lblValPartial = new System.Windows.Forms.Label();
			this.lblPartial = new System.Windows.Forms.Label();
			this.dgClass = new System.Windows.Forms.DataGrid();
			this.btnAddStudent = new System.Windows.Forms.Button();
			this.tbSyllabus = new System.Windows.Forms.TextBox();
			this.btnFixIDs = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgClass)).BeginInit();
			this.SuspendLayout();
			// 
			// lvViewClasses
			// 
			this.lvViewClasses.AutoArrange = false;
			this.lvViewClasses.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																						   listViewItem1});
			this.lvViewClasses.LargeImageList = this.smallIcons;
			this.lvViewClasses.Location = new System.Drawing.Point(8, 56);
			this.lvViewClasses.MultiSelect = false;
			this.lvViewClasses.Name = "lvViewClasses";
			this.lvViewClasses.Size = new System.Drawing.Size(152, 560);
			this.lvViewClasses.SmallImageList = this.smallIcons;
			this.lvViewClasses.StateImageList = this.smallIcons;
			this.lvViewClasses.TabIndex = 0;
			this.lvViewClasses.View = System.Windows.Forms.View.Details;
			this.lvViewClasses.DoubleClick += new System.EventHandler(this.checkAndOpenClass);
			// 
			// smallIcons
			// 
			this.smallIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.smallIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("smallIcons.ImageStream")));
			this.smallIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lblCourse
			// 
			this.lblCourse.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCourse.Location = new System.Drawing.Point(184, 552);
			this.lblCourse.Name = "lblCourse";
			this.lblCourse.Size = new System.Drawing.Size(64, 20);
			this.lblCourse.TabIndex = 1;
			this.lblCourse.Text = "Course:";
			this.lblCourse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblValCourse
			// 
			this.lblValCourse.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblValCourse.Location = new System.Drawing.Point(256, 552);
			this.lblValCourse.Name = "lblValCourse";
			this.lblValCourse.Size = new System.Drawing.Size(240, 20);
			this.lblValCourse.TabIndex = 2;
			this.lblValCourse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblInstructor
			// 
			this.lblInstructor.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblInstructor.Location = new System.Drawing.Point(184, 576);
			this.lblInstructor.Name = "lblInstructor";
			this.lblInstructor.Size = new System.Drawing.Size(96, 20);
			this.lblInstructor.TabIndex = 3;
			this.lblInstructor.Text = "Instructor:";
			this.lblInstructor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblValInstructor
			// 
			this.lblValInstructor.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblValInstructor.Location = new System.Drawing.Point(288, 576);
			this.lblValInstructor.Name = "lblValInstructor";
			this.lblValInstructor.Size = new System.Drawing.Size(208, 20);
			this.lblValInstructor.TabIndex = 4;
			this.lblValInstructor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblValCounselor
			// 
			this.lblValCounselor.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblValCounselor.Location = new System.Drawing.Point(288, 600);
			this.lblValCounselor.Name = "lblValCounselor";
			this.lblValCounselor.Size = new System.Drawing.Size(208, 20);
			this.lblValCounselor.TabIndex = 6;
			this.lblValCounselor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblCounselor
			// 
			this.lblCounselor.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblCounselor.Location = new System.Drawing.Point(184, 600);
			this.lblCounselor.Name = "lblCounselor";
			this.lblCounselor.Size = new System.Drawing.Size(96, 20);
			this.lblCounselor.TabIndex = 5;
			this.lblCounselor.Text = "Counselor:";
			this.lblCounselor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblValTimeslot
			// 
			this.lblValTimeslot.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblValTimeslot.Location = new System.Drawing.Point(600, 552);
			this.lblValTimeslot.Name = "lblValTimeslot";
			this.lblValTimeslot.Size = new System.Drawing.Size(128, 20);
			this.lblValTimeslot.TabIndex = 8;
			this.lblValTimeslot.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblTimeslot
			// 
			this.lblTimeslot.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTimeslot.Location = new System.Drawing.Point(512, 552);
			this.lblTimeslot.Name = "lblTimeslot";
			this.lblTimeslot.Size = new System.Drawing.Size(80, 20);
			this.lblTimeslot.TabIndex = 7;
			this.lblTimeslot.Text = "Timeslot:";
			this.lblTimeslot.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblValWeek
			// 
			this.lblValWeek.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblValWeek.Location = new System.Drawing.Point(576, 576);
			this.lblValWeek.Name = "lblValWeek";
			this.lblValWeek.Size = new System.Drawing.Size(152, 20);
			this.lblValWeek.TabIndex = 10;
			this.lblValWeek.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblWeek
			// 
			this.lblWeek.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblWeek.Location = new System.Drawing.Point(512, 576);
			this.lblWeek.Name = "lblWeek";
			this.lblWeek.Size = new System.Drawing.Size(56, 20);
			this.lblWeek.TabIndex = 9;
			this.lblWeek.Text = "Week:";
			this.lblWeek.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblValYear
			// 
			this.lblValYear.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblValYear.Location = new System.Drawing.Point(576, 600);
			this.lblValYear.Name = "lblValYear";
			this.lblValYear.Size = new System.Drawing.Size(152, 20);
			this.lblValYear.TabIndex = 12;
			this.lblValYear.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblYear
			// 
			this.lblYear.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblYear.Location = new System.Drawing.Point(512, 600);
			this.lblYear.Name = "lblYear";
			this.lblYear.Size = new System.Drawing.Size(56, 20);
			this.lblYear.TabIndex = 11;
			this.lblYear.Text = "Year:";
			this.lblYear.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblValPass
			// 
			this.lblValPass.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblValPass.Location = new System.Drawing.Point(840, 552);
			this.lblValPass.Name = "lblValPass";
			this.lblValPass.Size = new System.Drawing.Size(72, 20);
			this.lblValPass.TabIndex = 14;
			this.lblValPass.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPass
			// 
			this.lblPass.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPass.Location = new System.Drawing.Point(776, 552);
			this.lblPass.Name = "lblPass";
			this.lblPass.Size = new System.Drawing.Size(56, 20);
			this.lblPass.TabIndex = 13;
			this.lblPass.Text = "Pass:";
			this.lblPass.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblValPartial
			// 
			this.lblValPartial.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblValPartial.Location = new System.Drawing.Point(856, 576);
			this.lblValPartial.Name = "lblValPartial";
			this.lblValPartial.Size = new System.Drawing.Size(50, 20);
			this.lblValPartial.TabIndex = 16;
			this.lblValPartial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPartial
			// 
			this.lblPartial.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPartial.Location = new System.Drawing.Point(776, 576);
			this.lblPartial.Name = "lblPartial";
			this.lblPartial.Size = new System.Drawing.Size(72, 20);
			this.lblPartial.TabIndex = 15;
			this.lblPartial.Text = "Partial:";
			this.lblPartial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dgClass
			// 
			this.dgClass.DataMember = "";
			this.dgClass.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgClass.Location = new System.Drawing.Point(176, 56);
			this.dgClass.Name = "dgClass";
			this.dgClass.Size = new System.Drawing.Size(736, 472);
			this.dgClass.TabIndex = 17;
			// 
			// btnAddStudent
			// 
			this.btnAddStudent.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnAddStudent.Location = new System.Drawing.Point(200, 528);
			this.btnAddStudent.Name = "btnAddStudent";
			this.btnAddStudent.TabIndex = 18;
			this.btnAddStudent.Text = "Add New";
			this.btnAddStudent.Click += new System.EventHandler(this.addNewStudent);
			// 
			// tbSyllabus
			// 
			this.tbSyllabus.BackColor = System.Drawing.Color.Khaki;
			this.tbSyllabus.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tbSyllabus.Location = new System.Drawing.Point(920, 336);
			this.tbSyllabus.Multiline = true;
			this.tbSyllabus.Name = "tbSyllabus";
			this.tbSyllabus.Size = new System.Drawing.Size(96, 192);
			this.tbSyllabus.TabIndex = 19;
			this.tbSyllabus.Text = "";
			// 
			// btnFixIDs
			// 
			this.btnFixIDs.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnFixIDs.Location = new System.Drawing.Point(816, 528);
			this.btnFixIDs.Name = "btnFixIDs";
			this.btnFixIDs.TabIndex = 20;
			this.btnFixIDs.Text = "Fix IDs";
			this.btnFixIDs.Click += new System.EventHandler(this.fixIDs);
			// 
			// ViewClass
			// 
			this.Controls.Add(this.btnFixIDs);
			this.Controls.Add(this.tbSyllabus);
			this.Controls.Add(this.btnAddStudent);
			this.Controls.Add(this.dgClass);
			this.Controls.Add(this.lblValPartial);
			this.Controls.Add(this.lblPartial);
			this.Controls.Add(this.lblValPass);
			this.Controls.Add(this.lblPass);
			this.Controls.Add(this.lblValYear);
			this.Controls.Add(this.lblYear);
			this.Controls.Add(this.lblValWeek);
			this.Controls.Add(this.lblWeek);
			this.Controls.Add(this.lblValTimeslot);
			this.Controls.Add(this.lblTimeslot);
			this.Controls.Add(this.lblValCounselor);
			this.Controls.Add(this.lblCounselor);
			this.Controls.Add(this.lblValInstructor);
			this.Controls.Add(this.lblInstructor);
			this.Controls.Add(this.lblValCourse);
			this.Controls.Add(this.lblCourse);
			this.Controls.Add(this.lvViewClasses);
			this.Name = "ViewClass";
			this.Size = new System.Drawing.Size(1024, 645);
			((System.ComponentModel.ISupportInitialize)(this.dgClass)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	
		#region EventHandlers - Public
		/// <summary>
		/// Initalize the ViewClass form with the given array of classes.
		/// </summary>
		/// <param name="currClasses">ArrayList of Cyroza.Middleware.Classes objects.</param>
		public void init(ArrayList currClasses) {
			// The cast to Classes selects the overload that takes a class, and passes none.
			init(currClasses, (Classes)null);
		}
		#endregion

		#region EventHandlers - Private
		/// <summary>
		/// With nothing selected, SelectedItems[0] throws; the catch shows the message and returns,
		/// and the class already open stays as it was.
		/// </summary>
		private void checkAndOpenClass(object sender, System.EventArgs e) {
			Classes toOpen;
			try {
				toOpen = (Classes) classesByGUID[lvViewClasses.SelectedItems[0].SubItems[
					GUID_INDEX].Text];
			} catch (Exception ex) {
				MessageBox.Show("Error: " + ex.Message);
				return;
			}
			openClass(toOpen);
		}

		private void openClass(Classes toOpen) {
			// Detaches the previous class's rows before the new class's data is loaded and bound.
			dgClass.DataSource = null;

			currClass = toOpen;
			// The pulled flags make each load happen once per Classes object, so reopening a class
			// reuses what was already fetched.
			if (!toOpen.pulledCourseInfo)
				toOpen.pullCourseInformation();
			if (!toOpen.pulledTeacherInfo)
				toOpen.pullTeacherInformation();
			lblValCourse.Text = toOpen.courseInfo.NAME;
			dgClass.CaptionText = toOpen.aggrName;
			bindStudentsToDataGrid();
			lblValInstructor.Text = toOpen.instructor.generalInfo.N_GIVEN + " " + 
				toOpen.instructor.generalInfo.N_FAMILY;
			String counselorName = "";
			// A class may have no counselor; the label is then left empty.
			if (toOpen.counselor != null)
				counselorName = toOpen.counselor.generalInfo.N_GIVEN + " " + 
					toOpen.counselor.generalInfo.N_FAMILY;
			lblValCounselor.Text = counselorName;
			lblValTimeslot.Text = currClass.generalInfo.TIMESLOT;
			lblValWeek.Text = currClass.generalInfo.C_WEEK.ToString();
			lblValYear.Text = currClass.generalInfo.C_YEAR.ToString();
			lblValPass.Text = "N/A";
			lblValPartial.Text = "N/A";

			// If START_DAY does not parse, dayOn stays 0 and START_DAY is rewritten as "0" on the
			// class itself, so later opens parse it. The syllabus then reads four LongDayInitials
			// entries in a row: with START_DAY "2", days 1 to 4 take the entries at 2, 3, 4 and 5.
			int dayOn = 0;
			try {
				dayOn = Int32.Parse(toOpen.generalInfo.START_DAY);
			} catch {
				toOpen.generalInfo.START_DAY = "" + 0;
			}
			System.Text.StringBuilder syllabus = new System.Text.StringBuilder("Syllabus:\r\n");
			syllabus.Append(Utility.LongDayInitials[dayOn++] + ": " + 
				toOpen.classSyllabus.getDailyRequirementList(1) + "\r\n");
			syllabus.Append(Utility.LongDayInitials[dayOn++] + ": " + 
				toOpen.classSyllabus.getDailyRequirementList(2) + "\r\n");
			syllabus.Append(Utility.LongDayInitials[dayOn++] + ": " + 
				toOpen.classSyllabus.getDailyRequirementList(3) + "\r\n");
			syllabus.Append(Utility.LongDayInitials[dayOn++] + ": " + 
				toOpen.classSyllabus.getDailyRequirementList(4) + "\r\n");
			tbSyllabus.Text = syllabus.ToString();

			// With no current user, or a user without edit access, the grid and Add New are
			// disabled and the class is read-only.
			if (currUser != null && currUser.hasEditAccess(currClass)) {
				dgClass.Enabled = true;
				btnAddStudent.Enabled = true;
			} else {
				dgClass.Enabled = false;
				btnAddStudent.Enabled = false;
			}
		}

		private void bindStudentsToDataGrid() {
			// A fresh list on every bind drops the rows of the class opened before.
			editableData = new ArrayList();
			if (!currClass.pulledStudentsInfo) {
				currClass.pullStudentsInformation();
			}
			for (int i = 0; i < currClass.students.Count; i++) {
				Students s = (Students)currClass.students[i];
				editableData.Add(new StudentInClass(s, currClass).getStudentRow());
			}
			dgClass.DataSource = editableData;
			DataGridTableStyle tableStyle = new DataGridTableStyle();
			// A DataGrid bound to an ArrayList matches table styles by the type name "ArrayList",
			// so this style applies to editableData.
			tableStyle.MappingName = typeof(ArrayList).Name;

			int COLUMN_WIDTH = 150;

			MultiHighlightStyle column = new MultiHighlightStyle();
			column.MappingName = "rosterPosition";
			column.HeaderText = "ID";
			column.Format = "D";
			column.Width = COLUMN_WIDTH;
			tableStyle.GridColumnStyles.Add(column);

			column = new MultiHighlightStyle();
			column.MappingName = "name";
			column.HeaderText = "Name";
			column.Width = COLUMN_WIDTH;
			tableStyle.GridColumnStyles.Add(column);

			column = new MultiHighlightStyle();
			column.MappingName = "site";
			column.HeaderText = "Site";
			column.Width = COLUMN_WIDTH;
			tableStyle.GridColumnStyles.Add(column);

			column = new MultiHighlightStyle();
			column.MappingName = "days";
			column.HeaderText = "Days";
			column.Width = COLUMN_WIDTH;
			tableStyle.GridColumnStyles.Add(column);

			column = new MultiHighlightStyle();
			column.MappingName = "homework";
			column.HeaderText = "Homework";
			column.Width = COLUMN_WIDTH;
			tableStyle.GridColumnStyles.Add(column);

			// The button column receives the number of columns added so far, 5, which is the index
			// it takes in the style.
			MultiHighlightButtonStyle buttonColumn = new MultiHighlightButtonStyle(
				tableStyle.GridColumnStyles.Count);
			buttonColumn.MappingName = "dummy";
			buttonColumn.HeaderText = "Add HW";
			buttonColumn.Width = buttonColumn.ImageWidth;
			tableStyle.GridColumnStyles.Add(buttonColumn);

			// Each bind makes a new button column, so the handlers of the previous one are removed
			// first; otherwise every reopen would add another pair and old columns would still get
			// the grid's clicks.
			if (dgButtonColEventDown != null)
				dgClass.MouseDown -= dgButtonColEventDown;
			dgButtonColEventDown = new System.Windows.Forms.MouseEventHandler(
				buttonColumn.HandleMouseDown);
			dgClass.MouseDown += dgButtonColEventDown;
			if (dgButtonColEventUp != null)
				dgClass.MouseUp -= dgButtonColEventUp;
			dgButtonColEventUp = new System.Windows.Forms.MouseEventHandler(
				buttonColumn.HandleMouseUp);
			dgClass.MouseUp += dgButtonColEventUp;

			buttonColumn.CellButtonClicked += 
				new DataGridCellButtonClickEventHandler(HandleCellButtonClick);

			column = new MultiHighlightStyle();
			column.MappingName = "workremaining";
			column.HeaderText = "Work Remaining";
			column.Width = 2 * COLUMN_WIDTH;
			// Work Remaining is twice the usual width and cannot be edited.
			column.setEditable(false);
			tableStyle.GridColumnStyles.Add(column);


			// Clearing first keeps a second style with the same "ArrayList" mapping name from
			// clashing with the one added on an earlier bind.
			dgClass.TableStyles.Clear();
			dgClass.TableStyles.Add(tableStyle);
		}

		/// <summary>
		/// Ensures course information is loaded before currBadge is read for the dialog.
		/// </summary>
		private void HandleCellButtonClick(object sender, DataGridCellButtonClickEventArgs e) {
			if (!currClass.pulledCourseInfo)
				currClass.pullCourseInformation();
			StudentInClass.StudentRow r = (StudentInClass.StudentRow)
				editableData[e.RowIndex];
				ArrayList arr = new ArrayList();
				// Collects group 1 of each RegexSyllabusItems match in the row's homework text;
				// these are passed to the dialog as the items already listed.
				System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.
					Match(r.homework, Utility.RegexSyllabusItems);
				while (m.Success) {

					arr.Add(m.Groups[1].ToString());
					m = m.NextMatch();
				}
				BadgeSelectBoxResult bsBoxRes = BadgeSelectBox.Show("Check completed homework:", 
					"Select Homework", currClass.currBadge, 
					arr);
				if (bsBoxRes.ReturnCode == DialogResult.OK) {
					System.Text.StringBuilder homeworkCells = 
						new System.Text.StringBuilder("");
					// Rebuilds the homework text from the requirements picked, comma-separated:
					// two picks A and B give "A, B".
					foreach (Cyroza.Database.REQUIREMENTS req in bsBoxRes.Requirements) {
						if (homeworkCells.Length > 0)
							homeworkCells.Append(", ");
						homeworkCells.Append(WorkRecord.getFullyQualifiedName(req));
					}
					r.homework = homeworkCells.ToString();
					editableData[e.RowIndex] = r;
					// Repaints the grid so the new homework text shows.
					dgClass.Refresh();
				}
		}


		/// <summary>
		/// Adds new students to the current class.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks>Also adds one to the roster position to make it appear at the appropriate
		/// location</remarks>
		private void addNewStudent(object sender, System.EventArgs e) {
			// The new StudentInClass is persisted before its sTakeClass is used to build the
			// Students object added to the class.
			StudentInClass newStudentInClass = new StudentInClass(currClass);
			newStudentInClass.PersistAll();
			Students newStudent = new Students(newStudentInClass.sTakeClass);
			currClass.students.Add(newStudent);

			StudentInClass.StudentRow sr = new StudentInClass(newStudent, currClass).getStudentRow();
			// The roster position is one past the rows present: with 3 rows, the new student gets
			// 4.
			sr.mutableRosterPosition = editableData.Count + 1;
			editableData.Add(sr);
			// An ArrayList raises no change events, so the grid is unbound and rebound to pick up
			// the added row.
			dgClass.DataSource = null;
			dgClass.DataSource = editableData;
		}
		#endregion

		#region Public Override Methods
		/// <summary>
		/// No contents are cleared by this control.
		/// </summary>
		public override void ClearContents() { }
		#endregion

		#region Private Methods
		/// <summary>
		/// Renumbers roster positions from 1 in list order, changing only rows that differ: rows
		/// holding 1, 2 and 5 become 1, 2 and 3.
		/// </summary>
		private void fixIDs(object sender, System.EventArgs e) {
			DialogResult dr = MessageBox.Show("Click \"Ok\" to re-calculate the IDs for all " + 
				"students. \nNormally, this is not necessary.", "Re-calculate IDs?", 
				MessageBoxButtons.OKCancel);
			if (dr == DialogResult.OK) {
				for (int i = 0; i < editableData.Count; i++) {
					StudentInClass.StudentRow stRow = (StudentInClass.StudentRow)editableData[i];
					if (stRow.rosterPosition != (i+1))
						stRow.mutableRosterPosition = i + 1;
				}

				reReadDataGrid();
			}
		}

		private void reReadDataGrid() {
			// Refreshing the CurrencyManager rereads the values from editableData without
			// rebinding, so the table style stays in place.
			CurrencyManager cm = (CurrencyManager)dgClass.BindingContext[editableData];
			if (cm != null) {
				cm.Refresh();
			}
		}
		#endregion
	
		/// <summary>
		/// Index of the list view subitem whose text is the key into classesByGUID.
		/// </summary>
		private static int GUID_INDEX = 1;

		private System.Windows.Forms.Label lblCourse;
		private System.Windows.Forms.Label lblValCourse;

		/// <summary>
		/// Maps the GUID text shown in the list view to its Classes object.
		/// </summary>
		private Hashtable classesByGUID;
		private Classes currClass;

		private System.Collections.ArrayList editableData;
		/// <summary>
		/// The grid mouse handlers are kept so that the next bind can remove them.
		/// </summary>
		private System.Windows.Forms.MouseEventHandler dgButtonColEventDown;
		private System.Windows.Forms.MouseEventHandler dgButtonColEventUp;
		private System.Windows.Forms.Label lblInstructor;
		private System.Windows.Forms.Label lblValInstructor;
		private System.Windows.Forms.Label lblValCounselor;
		private System.Windows.Forms.Label lblCounselor;
		private System.Windows.Forms.Label lblValTimeslot;
		private System.Windows.Forms.Label lblTimeslot;
		private System.Windows.Forms.Label lblValWeek;
		private System.Windows.Forms.Label lblWeek;
		private System.Windows.Forms.Label lblValYear;
		private System.Windows.Forms.Label lblYear;
		private System.Windows.Forms.Label lblValPass;
		private System.Windows.Forms.Label lblPass;
		private System.Windows.Forms.Label lblValPartial;
		private System.Windows.Forms.Label lblPartial;
		private System.Windows.Forms.DataGrid dgClass;
		private System.Windows.Forms.Button btnAddStudent;
		private System.Windows.Forms.Button btnFixIDs;

		private System.Windows.Forms.TextBox tbSyllabus;
	}
}
