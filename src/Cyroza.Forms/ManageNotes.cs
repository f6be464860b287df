/*
 * Lets the signed-in staff member write a note to another staff member by username, with at most
 * one attachment, and lists the notes sent to them so one can be opened in a ReadNote window. The
 * radio buttons switch between two panels. Each panel starts a fresh note and refills its lists
 * whenever it becomes visible. The Student panel attaches a student's enrollment in one of the
 * user's classes, while the Work panel attaches a badge requirement from a student's course. Send
 * saves the note first and then any attachment, and then starts a new note. Several list boxes are
 * paired by index with ArrayLists.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Cyroza.Database;
using Cyroza.Middleware;

namespace Cyroza.Forms
{
	/// <summary>
	/// Summary description for ManageNotes.
	/// </summary>
	public class ManageNotes : Cyroza.Forms.CyroZaControl
	{
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ListBox lb_attachment;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ListBox lb_class;
        private System.Windows.Forms.ListBox lb_stud;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListBox lb_att_stud_stud;
        private System.Windows.Forms.ListBox lb_att_stud_class;
        private System.Windows.Forms.Button b_att_stud;
        private System.Windows.Forms.Label lbl_stud;
        private System.Windows.Forms.Label lbl_from_class;
        private System.Windows.Forms.RadioButton rb_att_work;
        private System.Windows.Forms.RadioButton rb_att_student;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tb_message;
        private System.Windows.Forms.Label lbl_message;
        private System.Windows.Forms.TextBox tb_to;
        private System.Windows.Forms.Label lbl_t;
        private System.Windows.Forms.Label lbl_from;
        private System.Windows.Forms.Label lbl_f;
		private  System.Windows.Forms.TreeView tree_reqs;
        // These are the database objects
		private NOTES note;
		/// <summary>
		/// Holds at most one pending attachment and is null until one is made. Each Attach click
		/// replaces it.
		/// </summary>
		private NOTE_ATTACHMENTS note_attachment;
        /// <summary>
        /// Kept in step by index with the student list box of whichever panel was shown last. The
        /// Work panel fills it with STUDENT_ID values and the Student panel with Students objects,
        /// so what it holds depends on the visible panel.
        /// </summary>
        private System.Collections.ArrayList StudentRefs;
        /// <summary>
        /// The class chosen in the Student panel, used to look up the enrollment record when a
        /// student is attached.
        /// </summary>
        private Classes CurrentClass;
        private System.Windows.Forms.Button b_getnotes;
        private System.Windows.Forms.Label lbl_n;
        private System.Windows.Forms.Button b_read_note;
        private System.Windows.Forms.ListBox lb_notes;
		          
		/// <summary>
		/// Course IDs, kept at the same index as the rows of lb_class.
		/// </summary>
		System.Collections.ArrayList CourseRefs;

		System.Windows.Forms.Label label3;
        /// <summary>
        /// Notes fetched by Get Notes, in the same order as the lb_notes rows, so a row's index
        /// selects its note.
        /// </summary>
        System.Collections.ArrayList UserNotes;
        ReadNote frm_read_note;

        /// <summary>
        /// Clears only the tree and the note list. UserNotes keeps its entries, but reading a note
        /// needs a selected row, so they cannot be reached.
        /// </summary>
        public override void ClearContents()
        {
            tree_reqs.Nodes.Clear();
            lb_notes.Items.Clear();
        }

		private System.Windows.Forms.Label label4;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ManageNotes()
		{
			/// <remarks>
			/// Required for Win Form Designer support.
			/// </remarks>
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
            this.label7 = new System.Windows.Forms.Label();
            this.lb_attachment = new System.Windows.Forms.ListBox();
            this.button2 = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tree_reqs = new System.Windows.Forms.TreeView();
            this.lb_class = new System.Windows.Forms.ListBox();
            this.lb_stud = new System.Windows.Forms.ListBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lb_att_stud_stud = new System.Windows.Forms.ListBox();
            this.lb_att_stud_class = new System.Windows.Forms.ListBox();
            this.b_att_stud = new System.Windows.Forms.Button();
            this.lbl_stud = new System.Windows.Forms.Label();
            this.lbl_from_class = new System.Windows.Forms.Label();
            this.rb_att_work = new System.Windows.Forms.RadioButton();
            this.rb_att_student = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.tb_message = new System.Windows.Forms.TextBox();
            this.lbl_message = new System.Windows.Forms.Label();
            this.tb_to = new System.Windows.Forms.TextBox();
            this.lbl_t = new System.Windows.Forms.Label();
            this.lbl_from = new System.Windows.Forms.Label();
            this.lbl_f = new System.Windows.Forms.Label();
            this.b_getnotes = new System.Windows.Forms.Button();
            this.lbl_n = new System.Windows.Forms.Label();
            this.b_read_note = new System.Windows.Forms.Button();
            this.lb_notes = new System.Windows.Forms.ListBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(264, 464);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(208, 16);
            this.label7.TabIndex = 27;
            this.label7.Text = "Attachment";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lb_attachment
            // 
            this.lb_attachment.Location = new System.Drawing.Point(224, 496);
            this.lb_attachment.Name = "lb_attachment";
            this.lb_attachment.Size = new System.Drawing.Size(296, 18);
            this.lb_attachment.TabIndex = 26;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(288, 528);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(184, 48);
            this.button2.TabIndex = 25;
            this.button2.Text = "Send";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tree_reqs);
            this.panel2.Controls.Add(this.lb_class);
            this.panel2.Controls.Add(this.lb_stud);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.button1);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Location = new System.Drawing.Point(232, 184);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(312, 272);
            this.panel2.TabIndex = 24;
            this.panel2.VisibleChanged += new System.EventHandler(this.panel2_Paint);
            // 
            // tree_reqs
            // 
            this.tree_reqs.ImageIndex = -1;
            this.tree_reqs.Location = new System.Drawing.Point(16, 152);
            this.tree_reqs.Name = "tree_reqs";
            this.tree_reqs.SelectedImageIndex = -1;
            this.tree_reqs.Size = new System.Drawing.Size(160, 104);
            this.tree_reqs.TabIndex = 7;
            this.tree_reqs.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_reqs_AfterSelect);
            // 
            // lb_class
            // 
            this.lb_class.Location = new System.Drawing.Point(112, 56);
            this.lb_class.Name = "lb_class";
            this.lb_class.Size = new System.Drawing.Size(120, 18);
            this.lb_class.TabIndex = 6;
            this.lb_class.SelectedIndexChanged += new System.EventHandler(this.lb_class_SelectedIndexChanged);
            // 
            // lb_stud
            // 
            this.lb_stud.Location = new System.Drawing.Point(112, 24);
            this.lb_stud.Name = "lb_stud";
            this.lb_stud.Size = new System.Drawing.Size(120, 18);
            this.lb_stud.TabIndex = 5;
            this.lb_stud.SelectedIndexChanged += new System.EventHandler(this.lb_stud_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(56, 112);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 24);
            this.label6.TabIndex = 4;
            this.label6.Text = "Work";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(16, 56);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 24);
            this.label5.TabIndex = 3;
            this.label5.Text = "Class";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(200, 224);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(104, 40);
            this.button1.TabIndex = 2;
            this.button1.Text = "Attach";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 24);
            this.label2.TabIndex = 1;
            this.label2.Text = "Student";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lb_att_stud_stud);
            this.panel1.Controls.Add(this.lb_att_stud_class);
            this.panel1.Controls.Add(this.b_att_stud);
            this.panel1.Controls.Add(this.lbl_stud);
            this.panel1.Controls.Add(this.lbl_from_class);
            this.panel1.Location = new System.Drawing.Point(272, 184);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(264, 144);
            this.panel1.TabIndex = 23;
            this.panel1.Visible = false;
            this.panel1.VisibleChanged += new System.EventHandler(this.panel1_Paint);
            // 
            // lb_att_stud_stud
            // 
            this.lb_att_stud_stud.Location = new System.Drawing.Point(104, 48);
            this.lb_att_stud_stud.Name = "lb_att_stud_stud";
            this.lb_att_stud_stud.Size = new System.Drawing.Size(120, 18);
            this.lb_att_stud_stud.TabIndex = 7;
            this.lb_att_stud_stud.SelectedIndexChanged += new System.EventHandler(this.lb_att_stud_stud_SelectedIndexChanged);
            // 
            // lb_att_stud_class
            // 
            this.lb_att_stud_class.Location = new System.Drawing.Point(104, 16);
            this.lb_att_stud_class.Name = "lb_att_stud_class";
            this.lb_att_stud_class.Size = new System.Drawing.Size(120, 18);
            this.lb_att_stud_class.TabIndex = 6;
            this.lb_att_stud_class.SelectedIndexChanged += new System.EventHandler(this.lb_att_stud_class_SelectedIndexChanged);
            // 
            // b_att_stud
            // 
            this.b_att_stud.Location = new System.Drawing.Point(72, 96);
            this.b_att_stud.Name = "b_att_stud";
            this.b_att_stud.Size = new System.Drawing.Size(104, 40);
            this.b_att_stud.TabIndex = 2;
            this.b_att_stud.Text = "Attach";
            this.b_att_stud.Click += new System.EventHandler(this.b_att_stud_Click);
            // 
            // lbl_stud
            // 
            this.lbl_stud.Location = new System.Drawing.Point(16, 48);
            this.lbl_stud.Name = "lbl_stud";
            this.lbl_stud.Size = new System.Drawing.Size(80, 24);
            this.lbl_stud.TabIndex = 1;
            this.lbl_stud.Text = "Student";
            this.lbl_stud.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_from_class
            // 
            this.lbl_from_class.Location = new System.Drawing.Point(16, 16);
            this.lbl_from_class.Name = "lbl_from_class";
            this.lbl_from_class.Size = new System.Drawing.Size(80, 24);
            this.lbl_from_class.TabIndex = 0;
            this.lbl_from_class.Text = "From Class";
            this.lbl_from_class.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rb_att_work
            // 
            this.rb_att_work.Location = new System.Drawing.Point(256, 152);
            this.rb_att_work.Name = "rb_att_work";
            this.rb_att_work.TabIndex = 22;
            this.rb_att_work.Text = "Work";
            this.rb_att_work.CheckedChanged += new System.EventHandler(this.rb_att_work_CheckedChanged);
            // 
            // rb_att_student
            // 
            this.rb_att_student.Location = new System.Drawing.Point(256, 120);
            this.rb_att_student.Name = "rb_att_student";
            this.rb_att_student.TabIndex = 21;
            this.rb_att_student.Text = "Student";
            this.rb_att_student.CheckedChanged += new System.EventHandler(this.rb_att_student_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(256, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(184, 24);
            this.label1.TabIndex = 20;
            this.label1.Text = "Attach";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tb_message
            // 
            this.tb_message.Location = new System.Drawing.Point(40, 184);
            this.tb_message.Multiline = true;
            this.tb_message.Name = "tb_message";
            this.tb_message.Size = new System.Drawing.Size(184, 264);
            this.tb_message.TabIndex = 19;
            this.tb_message.Text = "";
            this.tb_message.TextChanged += new System.EventHandler(this.tb_message_TextChanged);
            // 
            // lbl_message
            // 
            this.lbl_message.Location = new System.Drawing.Point(72, 136);
            this.lbl_message.Name = "lbl_message";
            this.lbl_message.Size = new System.Drawing.Size(104, 24);
            this.lbl_message.TabIndex = 18;
            this.lbl_message.Text = "Message";
            this.lbl_message.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tb_to
            // 
            this.tb_to.Location = new System.Drawing.Point(136, 72);
            this.tb_to.Name = "tb_to";
            this.tb_to.Size = new System.Drawing.Size(88, 20);
            this.tb_to.TabIndex = 17;
            this.tb_to.Text = "";
            this.tb_to.TextChanged += new System.EventHandler(this.tb_to_TextChanged);
            // 
            // lbl_t
            // 
            this.lbl_t.Location = new System.Drawing.Point(32, 72);
            this.lbl_t.Name = "lbl_t";
            this.lbl_t.Size = new System.Drawing.Size(96, 24);
            this.lbl_t.TabIndex = 16;
            this.lbl_t.Text = "To";
            this.lbl_t.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_from
            // 
            this.lbl_from.Location = new System.Drawing.Point(136, 40);
            this.lbl_from.Name = "lbl_from";
            this.lbl_from.Size = new System.Drawing.Size(96, 24);
            this.lbl_from.TabIndex = 15;
            this.lbl_from.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl_f
            // 
            this.lbl_f.Location = new System.Drawing.Point(32, 40);
            this.lbl_f.Name = "lbl_f";
            this.lbl_f.Size = new System.Drawing.Size(96, 24);
            this.lbl_f.TabIndex = 14;
            this.lbl_f.Text = "From";
            this.lbl_f.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // b_getnotes
            // 
            this.b_getnotes.Location = new System.Drawing.Point(680, 392);
            this.b_getnotes.Name = "b_getnotes";
            this.b_getnotes.Size = new System.Drawing.Size(120, 24);
            this.b_getnotes.TabIndex = 31;
            this.b_getnotes.Text = " Get Notes";
            this.b_getnotes.Click += new System.EventHandler(this.b_getnotes_Click);
            // 
            // lbl_n
            // 
            this.lbl_n.Location = new System.Drawing.Point(624, 104);
            this.lbl_n.Name = "lbl_n";
            this.lbl_n.TabIndex = 30;
            this.lbl_n.Text = "Notes";
            this.lbl_n.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // b_read_note
            // 
            this.b_read_note.Location = new System.Drawing.Point(552, 392);
            this.b_read_note.Name = "b_read_note";
            this.b_read_note.Size = new System.Drawing.Size(120, 24);
            this.b_read_note.TabIndex = 29;
            this.b_read_note.Text = "Read Note";
            this.b_read_note.Click += new System.EventHandler(this.b_read_note_Click);
            // 
            // lb_notes
            // 
            this.lb_notes.Location = new System.Drawing.Point(552, 136);
            this.lb_notes.Name = "lb_notes";
            this.lb_notes.Size = new System.Drawing.Size(232, 238);
            this.lb_notes.TabIndex = 28;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Trebuchet MS", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.Location = new System.Drawing.Point(584, 40);
            this.label3.Name = "label3";
            this.label3.TabIndex = 32;
            this.label3.Text = "Read";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Trebuchet MS", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label4.Location = new System.Drawing.Point(32, 8);
            this.label4.Name = "label4";
            this.label4.TabIndex = 33;
            this.label4.Text = "Send";
            // 
            // ManageNotes
            // 
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.b_getnotes);
            this.Controls.Add(this.lbl_n);
            this.Controls.Add(this.b_read_note);
            this.Controls.Add(this.lb_notes);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lb_attachment);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.rb_att_work);
            this.Controls.Add(this.rb_att_student);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_message);
            this.Controls.Add(this.lbl_message);
            this.Controls.Add(this.tb_to);
            this.Controls.Add(this.lbl_t);
            this.Controls.Add(this.lbl_from);
            this.Controls.Add(this.lbl_f);
            this.Name = "ManageNotes";
            this.Size = new System.Drawing.Size(808, 640);
            this.Load += new System.EventHandler(this.ManageNotes_Load);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Creates the shared lists and keeps Send and Read Note disabled until text is typed or
        /// notes are fetched.
        /// </summary>
        private void ManageNotes_Load(object sender, System.EventArgs e)
        {
            rb_att_student.Select();
            StudentRefs = new System.Collections.ArrayList();
            CourseRefs = new System.Collections.ArrayList();
            button2.Enabled = false;
            b_read_note.Enabled = false;
        }

        // readies the panel each time it is shown to a user, not on each repaint
        private void panel2_Paint(object sender, System.EventArgs e)
        {
            // This handler runs on VisibleChanged, so hiding the panel fires it too. The guard
            // skips that case and the case where no user is signed in.
            if (!panel2.Visible || currUser == null)
                return;
            lb_class.Items.Clear();
            lb_stud.Items.Clear();
            tree_reqs.Nodes.Clear();
            button1.Enabled = false;
            lb_attachment.Items.Clear();
            StudentRefs = new System.Collections.ArrayList();
            CourseRefs = new System.Collections.ArrayList();
            // A new note here drops any attachment that was not sent from the other panel.
            note = Notes.generateNote(currUser.generalInfo.STAFFMAN);
            note_attachment = null;
            lbl_from.Text = currUser.generalInfo.N_NICKNAME;
            System.Collections.IList studs = Students.getEveryStudent();
            lb_stud.BeginUpdate();
            foreach (STUDENTS_INFO stud in studs)
            {
                lb_stud.Items.Add(stud.N_GIVEN + " " + stud.N_FAMILY + "     " + stud.STUDENT_ID);
                // Stores the ID, not the object, at the same index as its display row.
                // lb_stud_SelectedIndexChanged reads it back with ToString.
                StudentRefs.Add(stud.STUDENT_ID);
            }
            lb_stud.EndUpdate();
        }

        // readies the panel each time it is shown to a user, not on each repaint
        private void panel1_Paint(object sender, System.EventArgs e)
        {
            if (!panel1.Visible || currUser == null)
                return;
            b_att_stud.Enabled = false;
            lb_att_stud_class.Items.Clear();
            lb_att_stud_stud.Items.Clear();
            lb_attachment.Items.Clear();
            StudentRefs = new System.Collections.ArrayList();
            note = Notes.generateNote(currUser.generalInfo.STAFFMAN);
            note_attachment = null;
            lbl_from.Text = currUser.generalInfo.N_NICKNAME;
            System.Collections.ArrayList classes = new ArrayList();
            // Classes are found by the teacher's given name. Classes without course information
            // are left out of the list.
            classes = Classes.searchForTeacher(currUser.generalInfo.N_GIVEN);
            foreach (Classes c in classes)
            {
                c.pullCourseInformation();
                if (c.courseInfo != null)
                    lb_att_stud_class.Items.Add(c.courseInfo.NAME);
            }
        }

        /// <summary>
        /// Repeats the teacher search and matches the chosen row by course name. If several classes
        /// share that name, the students of all of them are listed, and CurrentClass ends up as the
        /// last match.
        /// </summary>
        private void lb_att_stud_class_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            lb_att_stud_stud.Items.Clear();
            b_att_stud.Enabled = false;
            if (lb_att_stud_class.SelectedIndex < 0)
                return;
            System.Collections.ArrayList classes = new ArrayList();
            this.StudentRefs.Clear();
            classes = Classes.searchForTeacher(currUser.generalInfo.N_GIVEN);
            foreach (Classes c in classes)
            {
                c.pullCourseInformation();
                c.pullTeacherInformation();
                if (c.courseInfo != null && c.courseInfo.NAME == lb_att_stud_class.Items[lb_att_stud_class.SelectedIndex].ToString())
                {
                    c.pullStudents();
                    for (int i = 0; i < c.students.Count; i++)
                    {
                        Students stud = (Students) c.students[i];
                        lb_att_stud_stud.Items.Add(stud.generalInfo.N_GIVEN + " " + stud.generalInfo.N_FAMILY);
                        // Stores objects, not IDs, which b_att_stud_Click casts back to Students.
                        StudentRefs.Add(stud);
                    }
                    this.CurrentClass = c;
                }
            }
        }

        /// <summary>
        /// The button is enabled only once a student is selected. Builds a student attachment tied
        /// to the class enrollment, with no requirement.
        /// </summary>
        private void b_att_stud_Click(object sender, System.EventArgs e)
        {
            Students stud = (Students) this.StudentRefs[lb_att_stud_stud.SelectedIndex];
            STUDENTS_TAKE_CLASSES stc = Classes.getSTCRecord(stud,this.CurrentClass);
            note_attachment = Notes.generateAttachment(note.NOTE_ID);
            note_attachment.STC_REF = stc.STC_ID;
            note_attachment.REQUIREMENT_REF = "none";
            note_attachment.ATTACH_WHAT = "S";
            // The list box is not cleared here, so it can show earlier picks while only the latest
            // is kept in note_attachment.
            lb_attachment.Items.Add(stud.generalInfo.N_GIVEN + " " + stud.generalInfo.N_FAMILY);
        }

        private void button2_Click(object sender, System.EventArgs e)
        {
            note.NEW = "1";
            note.SENDER_REF = currUser.generalInfo.STAFFMAN;
            // Checks every staff member for an exact username match. If several match, the last
            // one wins.
            System.Collections.ArrayList list = Staffman.getAllStaffmen();
            foreach (Staffman staff in list)
                if (staff.generalInfo.N_USERNAME == tb_to.Text)
                    note.RECIEVER_REF = staff.generalInfo.STAFFMAN;
            // If no match set a receiver, the note is not saved and the user can correct the name.
            if (Utility.isVoid(note.RECIEVER_REF))
            {
                MessageBox.Show("No user exists with the username \"" + tb_to.Text + "\".");
                return;
            }

            note.NOTE_TEXT = tb_message.Text;
            // The note is saved before its attachment, because the attachment points to it through
            // NOTE_ID.
            Cyroza.Middleware.Utility.DefaultBroker.Persist(note);
            if (note_attachment != null)
                Cyroza.Middleware.Utility.DefaultBroker.Persist(note_attachment);
            // Starts a fresh note. The To and message boxes keep their text, so Send stays
            // enabled.
            note = Notes.generateNote(currUser.generalInfo.STAFFMAN);
            note_attachment = null;
            lb_attachment.Items.Clear();
        }

        /// <summary>
        /// Checking either radio button swaps the visible panel, which fires that panel's
        /// VisibleChanged reset.
        /// </summary>
        private void rb_att_student_CheckedChanged(object sender, System.EventArgs e)
        {
            panel1.Visible = true;
            panel2.Visible = false;
        }

        private void rb_att_work_CheckedChanged(object sender, System.EventArgs e)
        {
            panel1.Visible = false;
            panel2.Visible = true;
        }

        /// <summary>
        /// Fills the class list with the chosen student's courses, keeping CourseRefs in the same
        /// order.
        /// </summary>
        private void lb_stud_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            tree_reqs.Nodes.Clear();
            button1.Enabled = false;
            if (lb_stud.SelectedIndex < 0)
                return;
            // StudentRefs holds IDs here because panel2 filled it.
            System.Collections.ArrayList course_refs = Students.getAllCourses(StudentRefs[lb_stud.SelectedIndex].ToString());
            this.CourseRefs = new System.Collections.ArrayList();
            lb_class.Items.Clear();
            lb_class.Update();
            for (int i = 0; i < course_refs.Count; i++)
            {
                COURSES course = COURSES.Retrieve(course_refs[i].ToString());
                lb_class.Items.Add(course.NAME);
                CourseRefs.Add(course.COURSE_ID);
            }
            lb_class.EndUpdate();
        }

        private void lb_class_SelectedIndexChanged(object sender, System.EventArgs e)
        {		// student must be selected before class items will appear in list
            tree_reqs.Nodes.Clear();
            button1.Enabled = false;
            if (lb_class.SelectedIndex < 0)
                return;
            tree_reqs.Update();
            // Finds the course by its displayed name, then its badge. fill_reqs looks the badge up
            // again by name.
            COURSES crs = Classes.getCOURSESObject(Classes.getCourseRefByName(lb_class.Items[lb_class.SelectedIndex].ToString()));
            BADGES bdg = BADGES.Retrieve(crs.BADGE_REF);
            this.fill_reqs(bdg.NAME);
            tree_reqs.EndUpdate();
        }

        /// <summary>
        /// Adds the children of curr_parent under node n and recurses into each. A child is taken
        /// only when its REQ_LETTER equals the running count as text, so children must come in the
        /// list in the order 0, 1, 2. If the letters come as 1 then 0, only the "0" child is added.
        /// Requirements are fetched again for every node.
        /// </summary>
        private void fill_sub_reqs(string curr_parent, string badge_ref, System.Windows.Forms.TreeNode n)
        {
            int count = 0;
            System.Collections.ArrayList list = Requirement.GetAllRequirements(badge_ref);
            foreach (REQUIREMENTS req in list)
            {
                if (req.PARENT_REQ_REF == curr_parent && count.ToString() == req.REQ_LETTER)
                {
                    n.Nodes.Add(req.DESCRIPTION);
                    // n.Nodes[count] is the node just added, since nodes are added in count order.
                    this.fill_sub_reqs(req.REQUIREMENT_ID, badge_ref, n.Nodes[count]);
                    count++;
                }
            }
        }

		// Attach button for requirements
        private void button1_Click(object sender, System.EventArgs e)
        {
            // Clears the display first, because this attachment replaces any earlier one.
            lb_attachment.Items.Clear();
            note_attachment = Notes.generateAttachment(note.NOTE_ID);
            // The requirement is found from the selected node's description text. This button is
            // enabled only after a node is selected.
            note_attachment.REQUIREMENT_REF = Requirement.getRequirementFromDesc(this.tree_reqs.SelectedNode.Text);
            // STUDENT REF FROM LIST BOX
            note_attachment.STC_REF = Classes.getSTCref(StudentRefs[lb_stud.SelectedIndex].ToString(), CourseRefs[lb_class.SelectedIndex].ToString());

            note_attachment.ATTACH_WHAT = "R";
            lb_attachment.Items.Add(this.tree_reqs.SelectedNode.Text);

        }

        private void fill_reqs(string badgename)
        {	// Find all of the requirements for this badge and place
            // them in appropriate places in the tree
            BADGES bdg = Badges.getBadgeByName(badgename);
            System.Collections.ArrayList list = Requirement.GetAllRequirements(bdg.BADGE_ID);
            // Top-level requirements have an empty parent reference.
            string curr_parent = "";
            int count = 0; // Determines what letter the requirement is under
            foreach (REQUIREMENTS req in list)
            {
                if (req.PARENT_REQ_REF == curr_parent && count.ToString() == req.REQ_LETTER)
                {
                    tree_reqs.Nodes.Add(req.DESCRIPTION);
                    // Nodes[count] is the root just added, as roots are added in count order.
                    this.fill_sub_reqs(req.REQUIREMENT_ID, bdg.BADGE_ID, tree_reqs.Nodes[count]);
                    count++;
                }
            }
        }

        /// <summary>
        /// Send is enabled only when both the To box and the message box have text. Clearing either
        /// one disables it.
        /// </summary>
        private void tb_to_TextChanged(object sender, System.EventArgs e)
        {
            if (tb_to.Text != "")
            {
                if (tb_message.Text != "") 
                    button2.Enabled = true;
            }
            else
                button2.Enabled = false;
        }

        /// <summary>
        /// Same rule as tb_to_TextChanged, seen from the message box.
        /// </summary>
        private void tb_message_TextChanged(object sender, System.EventArgs e)
        {
            if (tb_message.Text != "")
            {
                if (tb_to.Text != "") 
                    button2.Enabled = true;
            }
            else
                button2.Enabled = false;
        }
        /// <summary>
        /// Enables Attach once a requirement node is selected.
        /// </summary>
        private void tree_reqs_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            button1.Enabled = true;
        }
        private void lb_att_stud_stud_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Enables Attach once a student is selected.
            b_att_stud.Enabled = true;
        }

        private void b_getnotes_Click(object sender, System.EventArgs e)
        {
            System.Collections.ArrayList list = new ArrayList();
            UserNotes = new ArrayList();
            list = Notes.GetAllNotes(currUser.generalInfo.STAFFMAN);
            lb_notes.Items.Clear();
            // Inside this loop, note is the loop variable, not the field being written.
            foreach (NOTES note in list)
            {
                Staffman user = new Staffman(note.SENDER_REF);
                string new_or_old;
                // Send stores "1", and any other value is shown as OLD.
                if (note.NEW=="1")
                    new_or_old = "NEW";
                else
                    new_or_old = "OLD";
                lb_notes.Items.Add(user.generalInfo.N_USERNAME + "\t\t\t" + new_or_old);
                UserNotes.Add(note);
            }
            // Read Note is enabled only once at least one note has been listed.
            if (lb_notes.Items.Count > 0)
                b_read_note.Enabled = true;
        }

        private void b_read_note_Click(object sender, System.EventArgs e)
        {
            if (lb_notes.SelectedIndex < 0)
                return;
            NOTES passNote = (NOTES)UserNotes[lb_notes.SelectedIndex];
            // Each click opens a new ReadNote window. The field holds only the latest one.
            frm_read_note = new ReadNote();
            frm_read_note.Init(passNote.NOTE_ID, currUser.generalInfo.N_GIVEN);
            frm_read_note.Show();
        } 
    }
}
