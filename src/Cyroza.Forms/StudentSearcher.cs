/*
 * Searches students by name and lists the matches, optionally narrowed to students in the classes
 * matched by an embedded ButtonPressSearch control. selectedStudents is rebuilt alongside the list
 * box, so a list index also indexes the matching Students object. Print and Open rely on that
 * mapping. The list is refreshed from the Search button, after the class search control finishes a
 * search, and whenever the Advanced Search box is toggled.
 */
namespace Cyroza.Forms
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Cyroza.Middleware;
	using Cyroza.Storage;
	using Database;

	public class StudentSearcher : CyroZaControl
	{
		/// <summary>
		/// Parallel to studentList.Items: entry i is the Students object whose name is shown at
		/// index i.
		/// </summary>
		private ArrayList selectedStudents;
		private ButtonPressSearch bPressSearch;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button Print_button;
		private System.Windows.Forms.Button Open_button;
		private System.Windows.Forms.Button Send_button;
		private System.Windows.Forms.Button Search_button;
		private System.Windows.Forms.ListBox studentList;
		private System.Windows.Forms.TextBox searchName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label remBPS;
		private System.Windows.Forms.CheckBox cbAdvanced;
		private System.ComponentModel.Container components = null;

		public StudentSearcher()
		{
			InitializeComponent();
			selectedStudents = new ArrayList();
			
			//Created the ButtonPressSearch and replace the remBPS label
			bPressSearch = new ButtonPressSearch();
			// The embedded search control takes the designer placeholder's position and the
			// placeholder is removed. Its UpdateAfterSearch event re-runs the student search, so
			// the list follows new class matches.
			bPressSearch.Location = remBPS.Location;
			bPressSearch.UpdateAfterSearch += new ButtonPressSearch.SearchUpdateHandler(updateStudentList);
			this.Controls.Add(bPressSearch);
			this.Controls.Remove(remBPS);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() 
		{
			this.searchName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.studentList = new System.Windows.Forms.ListBox();
			this.Print_button = new System.Windows.Forms.Button();
			this.Open_button = new System.Windows.Forms.Button();
			this.Send_button = new System.Windows.Forms.Button();
			this.Search_button = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.remBPS = new System.Windows.Forms.Label();
			this.cbAdvanced = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// searchName
			// 
			this.searchName.Location = new System.Drawing.Point(80, 24);
			this.searchName.Name = "searchName";
			this.searchName.Size = new System.Drawing.Size(144, 20);
			this.searchName.TabIndex = 1;
			this.searchName.Text = "";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(24, 248);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 24);
			this.label2.TabIndex = 2;
			this.label2.Text = "Results:";
			// 
			// studentList
			// 
			this.studentList.Location = new System.Drawing.Point(32, 296);
			this.studentList.Name = "studentList";
			this.studentList.ScrollAlwaysVisible = true;
			this.studentList.Size = new System.Drawing.Size(264, 199);
			this.studentList.TabIndex = 3;
			// 
			// Print_button
			// 
			this.Print_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Print_button.Location = new System.Drawing.Point(400, 296);
			this.Print_button.Name = "Print_button";
			this.Print_button.Size = new System.Drawing.Size(104, 40);
			this.Print_button.TabIndex = 4;
			this.Print_button.Text = "Print";
			this.Print_button.Click += new System.EventHandler(this.Print_button_Click);
			// 
			// Open_button
			// 
			this.Open_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Open_button.Location = new System.Drawing.Point(400, 376);
			this.Open_button.Name = "Open_button";
			this.Open_button.Size = new System.Drawing.Size(104, 40);
			this.Open_button.TabIndex = 5;
			this.Open_button.Text = "Open";
			this.Open_button.Click += new System.EventHandler(this.Open_button_Click);
			// 
			// Send_button
			// 
			this.Send_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Send_button.Location = new System.Drawing.Point(400, 456);
			this.Send_button.Name = "Send_button";
			this.Send_button.Size = new System.Drawing.Size(104, 40);
			this.Send_button.TabIndex = 6;
			this.Send_button.Text = "Send";
			this.Send_button.Click += new System.EventHandler(this.Send_button_Click);
			// 
			// Search_button
			// 
			this.Search_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Search_button.Location = new System.Drawing.Point(240, 16);
			this.Search_button.Name = "Search_button";
			this.Search_button.Size = new System.Drawing.Size(88, 40);
			this.Search_button.TabIndex = 9;
			this.Search_button.Text = "Search";
			this.Search_button.Click += new System.EventHandler(this.Search_button_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(16, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 24);
			this.label1.TabIndex = 10;
			this.label1.Text = "Name:";
			// 
			// remBPS
			// 
			this.remBPS.BackColor = System.Drawing.Color.BurlyWood;
			this.remBPS.Font = new System.Drawing.Font("Trebuchet MS", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.remBPS.Location = new System.Drawing.Point(8, 80);
			this.remBPS.Name = "remBPS";
			this.remBPS.Size = new System.Drawing.Size(848, 120);
			this.remBPS.TabIndex = 28;
			this.remBPS.Text = "<Placeholder> ButtonPressSearch";
			this.remBPS.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// cbAdvanced
			// 
			this.cbAdvanced.Checked = true;
			this.cbAdvanced.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbAdvanced.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cbAdvanced.Location = new System.Drawing.Point(8, 56);
			this.cbAdvanced.Name = "cbAdvanced";
			this.cbAdvanced.Size = new System.Drawing.Size(128, 24);
			this.cbAdvanced.TabIndex = 29;
			this.cbAdvanced.Text = "Advanced Search";
			this.cbAdvanced.CheckedChanged += new System.EventHandler(this.advancedSrch);
			// 
			// StudentSearcher
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.cbAdvanced);
			this.Controls.Add(this.remBPS);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.Search_button);
			this.Controls.Add(this.Send_button);
			this.Controls.Add(this.Open_button);
			this.Controls.Add(this.Print_button);
			this.Controls.Add(this.studentList);
			this.Controls.Add(this.searchName);
			this.Controls.Add(this.label2);
			this.Name = "StudentSearcher";
			this.Size = new System.Drawing.Size(1024, 645);
			this.Load += new System.EventHandler(this.StudentSearcher_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void StudentSearcher_Load(object sender, System.EventArgs e)
		{
			studentList.Items.Clear();
		}

		private void Search_button_Click(object sender, System.EventArgs e)
		{
			updateStudentList();
		}

		private void updateStudentList() {
			studentList.Items.Clear();
			String input = this.searchName.Text;
			ArrayList students = Students.searchAllByString(input);
			if (students != null) {
				ArrayList advinput = null;

				//Checks if the advancedSearch is checked.
				if (cbAdvanced.Checked){
					//Creates an ArrayList for the IDs of the students in the matched classes.
					advinput = new ArrayList(students.Count);
					
					//Goes through each matched class in matchedClasses and pulls up the students info, storing the StudentID
					//of each student into the previously initialized ArrayList.
					foreach (String key in bPressSearch.MatchedClasses.Keys) {
						Cyroza.Middleware.Classes temp = (Cyroza.Middleware.Classes)bPressSearch.MatchedClasses[key];
						// Student information for each class is pulled only once, guarded by the
						// pulledStudentsInfo flag.
						if (!temp.pulledStudentsInfo)
							temp.pullStudentsInformation();
						foreach (Students i in temp.students)
							advinput.Add(i.generalInfo.STUDENT_ID);
					}
				}

				selectedStudents.Clear();
				foreach (Students i in students) {
					//Quick check to see if the student is in the bounds
					if (!cbAdvanced.Checked || advinput.Contains(i.generalInfo.STUDENT_ID)) {
						this.studentList.Items.Add(i.generalInfo.N_GIVEN + " " + i.generalInfo.N_FAMILY);
						this.selectedStudents.Add(i);
					}
				}
			}
		}

		private void Print_button_Click(object sender, System.EventArgs e)
		{
			try{
				// SelectedIndex is -1 when nothing is selected, and indexing the ArrayList with it
				// throws. The catch below turns any such exception into a prompt.
				Students selectedStudent = (Students)selectedStudents[this.studentList.SelectedIndex];
				MessageBox.Show("Printing record for: " + selectedStudent.generalInfo.N_FAMILY + " " + selectedStudent.generalInfo.N_GIVEN);
			} catch (Exception) {
				MessageBox.Show("Please select a valid student.");
			}
		}

		private void Open_button_Click(object sender, System.EventArgs e)
		{
			try{
				Students selectedStudent = (Students)selectedStudents[this.studentList.SelectedIndex];
				StudentView temp = new StudentView();
				// Opens a student view for the chosen student, passing the currUser inherited from
				// the base control.
				temp.init(currUser,selectedStudent);
				temp.Show();
			} catch (ArgumentOutOfRangeException) {
				MessageBox.Show("Please select a valid student.");
			} catch (Exception ex) {
				MessageBox.Show("Error: " + ex.Message);
			}
		}

		private void Send_button_Click(object sender, System.EventArgs e)
		{
		}

		private void advancedSrch(object sender, System.EventArgs e) {
			if (cbAdvanced.Checked)
				this.bPressSearch.Enabled = true;
			else 
				this.bPressSearch.Enabled = false;
			// Re-runs the search so the list reflects whether class filtering is now on or off.
			updateStudentList();
		}

		public override void ShowControl(Cyroza.Middleware.Staffman currUser)
		{
			base.ShowControl(currUser);
			// The designer starts the box checked, so the first showing fires CheckedChanged,
			// which disables the class search and refreshes the list. If the box is already
			// unchecked, no event fires.
			cbAdvanced.Checked = false;
		}

		public override void ClearContents()
		{
		}
	}
}
