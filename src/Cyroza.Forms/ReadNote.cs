/*
 * Displays one note with its sender, receiver, text and any single attachment, and lets the
 * current staff member accept or reject that attachment. Init must run before the form is shown,
 * because it loads the note and attachment into fields that b_ok_Click reads later. On OK with
 * accept checked, a student attachment moves that student's class enrolment to a class of the same
 * course taught by the current user. A requirement attachment instead creates a new work record
 * for the attached enrolment. In either case the note is then marked as not new, persisted and the
 * form hidden.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Cyroza.Database;

namespace Cyroza.Forms
{
	///<summary>
	/// ReadNote is used for displaying a note and if attachments are available interprets
	/// them for the Target and provides the option either to accept or reject the note and/or
	/// its attachment to be read by the Target.
	///</summary>	
	public class ReadNote : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RadioButton rb_reject;
		private System.Windows.Forms.RadioButton rb_accept;
		private System.Windows.Forms.Button b_ok;
		private System.Windows.Forms.Label lbl_to;
		private System.Windows.Forms.Label lbl_from;
		private System.Windows.Forms.ListBox lb_attach;
		private System.Windows.Forms.TextBox tb_message;
		private System.Windows.Forms.Label lbl_t;
		private System.Windows.Forms.Label lbl_s;
		/// <summary>
		/// Loaded by Init and persisted again by b_ok_Click once its NEW flag is cleared.
		/// </summary>
		private Cyroza.Database.NOTES note;
		private Cyroza.Database.NOTE_ATTACHMENTS note_attachment;
		/// <summary>
		/// Staff name given to Init, used on OK to find the classes this user teaches.
		/// </summary>
		private string currUser;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public ReadNote()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReadNote));
			this.rb_reject = new System.Windows.Forms.RadioButton();
			this.rb_accept = new System.Windows.Forms.RadioButton();
			this.b_ok = new System.Windows.Forms.Button();
			this.lbl_to = new System.Windows.Forms.Label();
			this.lbl_from = new System.Windows.Forms.Label();
			this.lb_attach = new System.Windows.Forms.ListBox();
			this.tb_message = new System.Windows.Forms.TextBox();
			this.lbl_t = new System.Windows.Forms.Label();
			this.lbl_s = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// rb_reject
			// 
			this.rb_reject.Location = new System.Drawing.Point(252, 280);
			this.rb_reject.Name = "rb_reject";
			this.rb_reject.Size = new System.Drawing.Size(104, 16);
			this.rb_reject.TabIndex = 24;
			this.rb_reject.Text = "Reject";
			// 
			// rb_accept
			// 
			this.rb_accept.Location = new System.Drawing.Point(252, 256);
			this.rb_accept.Name = "rb_accept";
			this.rb_accept.Size = new System.Drawing.Size(104, 16);
			this.rb_accept.TabIndex = 23;
			this.rb_accept.Text = "accept";
			// 
			// b_ok
			// 
			this.b_ok.Location = new System.Drawing.Point(308, 312);
			this.b_ok.Name = "b_ok";
			this.b_ok.Size = new System.Drawing.Size(56, 32);
			this.b_ok.TabIndex = 22;
			this.b_ok.Text = "ok";
			this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
			// 
			// lbl_to
			// 
			this.lbl_to.Location = new System.Drawing.Point(132, 72);
			this.lbl_to.Name = "lbl_to";
			this.lbl_to.Size = new System.Drawing.Size(96, 24);
			this.lbl_to.TabIndex = 21;
			this.lbl_to.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbl_from
			// 
			this.lbl_from.Location = new System.Drawing.Point(132, 38);
			this.lbl_from.Name = "lbl_from";
			this.lbl_from.Size = new System.Drawing.Size(96, 24);
			this.lbl_from.TabIndex = 20;
			this.lbl_from.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lb_attach
			// 
			this.lb_attach.Location = new System.Drawing.Point(36, 264);
			this.lb_attach.Name = "lb_attach";
			this.lb_attach.Size = new System.Drawing.Size(200, 43);
			this.lb_attach.TabIndex = 19;
			// 
			// tb_message
			// 
			this.tb_message.Location = new System.Drawing.Point(36, 128);
			this.tb_message.Multiline = true;
			this.tb_message.Name = "tb_message";
			this.tb_message.Size = new System.Drawing.Size(200, 104);
			this.tb_message.TabIndex = 18;
			this.tb_message.Text = "";
			// 
			// lbl_t
			// 
			this.lbl_t.Location = new System.Drawing.Point(36, 72);
			this.lbl_t.Name = "lbl_t";
			this.lbl_t.Size = new System.Drawing.Size(96, 24);
			this.lbl_t.TabIndex = 17;
			this.lbl_t.Text = "To";
			this.lbl_t.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbl_s
			// 
			this.lbl_s.Location = new System.Drawing.Point(36, 40);
			this.lbl_s.Name = "lbl_s";
			this.lbl_s.Size = new System.Drawing.Size(96, 24);
			this.lbl_s.TabIndex = 16;
			this.lbl_s.Text = "Sender";
			this.lbl_s.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ReadNote
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(400, 382);
			this.Controls.Add(this.rb_reject);
			this.Controls.Add(this.rb_accept);
			this.Controls.Add(this.b_ok);
			this.Controls.Add(this.lbl_to);
			this.Controls.Add(this.lbl_from);
			this.Controls.Add(this.lb_attach);
			this.Controls.Add(this.tb_message);
			this.Controls.Add(this.lbl_t);
			this.Controls.Add(this.lbl_s);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ReadNote";
			this.Text = "ReadNote";
			this.Load += new System.EventHandler(this.ReadNote_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public void Init(string noteID, string staff_name)
		{
			note = Cyroza.Middleware.Notes.GetNote(noteID);
			note_attachment = Cyroza.Middleware.Notes.GetAttachment(noteID);

			
			Cyroza.Middleware.Staffman staff = new Cyroza.Middleware.Staffman(note.SENDER_REF);
			Cyroza.Middleware.Staffman receiver = new Cyroza.Middleware.Staffman(note.RECIEVER_REF);

			lbl_from.Text = staff.generalInfo.N_GIVEN + " " + staff.generalInfo.N_FAMILY;
			lbl_to.Text = receiver.generalInfo.N_GIVEN + " " + receiver.generalInfo.N_FAMILY;
			tb_message.Text = note.NOTE_TEXT;
			
			lb_attach.Items.Clear();
			if (note_attachment != null)
			{
				// "S" lists the student's name from the enrolment record, "R" lists the
				// requirement description; any other value leaves the list empty.
				if (note_attachment.ATTACH_WHAT == "S")
				{
					Cyroza.Middleware.Students st = new Cyroza.Middleware.Students(STUDENTS_TAKE_CLASSES.Retrieve(note_attachment.STC_REF));
					if (st.generalInfo != null)
						lb_attach.Items.Add(st.generalInfo.N_GIVEN + " " + st.generalInfo.N_FAMILY);
				}
				else if (note_attachment.ATTACH_WHAT == "R")
					lb_attach.Items.Add(Cyroza.Middleware.Requirement.getReqDesc(note_attachment.REQUIREMENT_REF));
			}
			
			currUser = staff_name;
		}

		private void ReadNote_Load(object sender, System.EventArgs e)
		{
			// Reject is preselected so that pressing OK without a choice never applies the
			// attachment.
			rb_reject.Select();
		}

		private void b_ok_Click(object sender, System.EventArgs e)
		{
			if (note_attachment != null)
			{
				// With reject checked, or no attachment, control falls through to marking the note
				// read.
				if (rb_accept.Checked)
				{
					if (note_attachment.ATTACH_WHAT == "S")
					{
						STUDENTS_TAKE_CLASSES stc = Cyroza.Middleware.Students.GetSTC(note_attachment.STC_REF);
						Cyroza.Middleware.Classes c = Cyroza.Middleware.Classes.GetClass(stc.CLASS_REF);
						c.pullCourseInformation();
						string courseid = c.courseInfo == null ? null : c.courseInfo.COURSE_ID;
						ArrayList clist = Cyroza.Middleware.Classes.searchForTeacher(currUser);
						
						// The first of the user's classes whose course matches wins; if none
						// matches, the enrolment stays unchanged.
						foreach (Cyroza.Middleware.Classes cl in clist)
						{
							cl.pullCourseInformation();
							if (cl.courseInfo != null && cl.courseInfo.COURSE_ID == courseid)
							{
								stc.CLASS_REF = cl.generalInfo.CLASS_ID;
								Cyroza.Middleware.Utility.DefaultBroker.Persist(stc);
								break;
							}
						}
					}
					else if (note_attachment.ATTACH_WHAT == "R")
					{
                        STUDENT_WORK stu_work= Cyroza.Middleware.WorkRecord.generateSTUDENT_WORK();
                        // The requirement is looked up again from the description Init placed at
                        // index 0 of the list.
                        string reqref =Cyroza.Middleware.Requirement.getRequirementFromDesc(lb_attach.Items[0].ToString());
                        stu_work.REQUIREMENT_REF = reqref;
                        stu_work.STC_REF = note_attachment.STC_REF;
                        Cyroza.Middleware.Utility.DefaultBroker.Persist(stu_work);
       
                    }
					
				}
			}
			// Runs whether the attachment was accepted or rejected.
			note.NEW = "0";
			Cyroza.Middleware.Utility.DefaultBroker.Persist(note);
			this.Hide();
		}
	}
}
