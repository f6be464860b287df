using System;
using System.Collections;
using System.Windows.Forms;
using Cyroza.Database;
using Cyroza.Forms;
using Cyroza.Middleware;
using Xunit;
using static Cyroza.Tests.Helpers;

namespace Cyroza.Tests
{
	public class NoteTests
	{
		private static void Send(ManageNotes notes, Staffman to, string message)
		{
			Get<TextBox>(notes, "tb_to").Text = to.generalInfo.N_USERNAME;
			Get<TextBox>(notes, "tb_message").Text = message;
			Call(notes, "button2_Click", null, EventArgs.Empty);
		}

		/// <summary>The reader gets their notes, reads the only one and accepts its attachment.</summary>
		private static ReadNote ReadAndAccept(Staffman reader)
		{
			ManageNotes notes = new ManageNotes();
			notes.ShowControl(reader);
			Call(notes, "b_getnotes_Click", null, EventArgs.Empty);
			ListBox list = Get<ListBox>(notes, "lb_notes");
			// The reader is a fresh teacher, so the single note is the one this test sent.
			Assert.Single(list.Items);
			list.SelectedIndex = 0;
			Call(notes, "b_read_note_Click", null, EventArgs.Empty);
			// frm_read_note is the form that b_read_note_Click opened.
			ReadNote read = Get<ReadNote>(notes, "frm_read_note");
			Get<RadioButton>(read, "rb_accept").Checked = true;
			Call(read, "b_ok_Click", null, EventArgs.Empty);
			return read;
		}

		[Fact]
		public void AcceptedStudentMovesIntoTheReadersClassOfTheCourse()
		{
			COURSES course = NewCourse();
			Staffman sender = NewTeacher(), reader = NewTeacher();
			Classes from = NewClass(course, sender, 2044, 1, "9:00 AM");
			// each teacher also has a class that has lost its syllabus, the reader's listed first: it is passed over
			NewClassWithoutSyllabus(course, sender);
			NewClassWithoutSyllabus(course, reader);
			NewClass(course, reader, 2044, 1, "10:00 AM");
			NewClass(course, reader, 2044, 1, "11:00 AM");
			string family = Letters();
			Students student = AddStudent(from, "Dee", family);

			// on a shown form, as MainMenu shows it, the Student panel is readied when it is shown; a repaint keeps the attachment
			ManageNotes notes = new ManageNotes();
			Form host = new Form();
			host.Controls.Add(notes);
			notes.Hide();
			host.Show();
			notes.ShowControl(sender);
			Get<RadioButton>(notes, "rb_att_student").Checked = true;
			Get<ListBox>(notes, "lb_att_stud_class").SelectedItem = course.NAME;
			Get<ListBox>(notes, "lb_att_stud_stud").SelectedIndex = 0;
			Call(notes, "b_att_stud_Click", null, EventArgs.Empty);
			Get<Panel>(notes, "panel1").Refresh();
			// Deselecting the class must also empty the student list.
			Get<ListBox>(notes, "lb_att_stud_class").SelectedIndex = -1;
			Assert.Empty(Get<ListBox>(notes, "lb_att_stud_stud").Items);

			// a username that nobody has is refused, and the note is kept for a corrected one
			Get<TextBox>(notes, "tb_to").Text = "nobody" + Letters();
			Assert.Single(Answering(delegate { Call(notes, "button2_Click", null, EventArgs.Empty); }));
			// No note from the sender is stored, so the refused note was not sent.
			Assert.Equal(0L, Scalar("select count(*) from NOTES where SENDER_REF = '" + sender.generalInfo.STAFFMAN + "'"));
			// The same form is reused, and the attachment chosen above is still pending.
			Send(notes, reader, "Dee joins you");

			// The attachment refers to the student's roster row, and it is this row's class that
			// changes on acceptance.
			string stc = Classes.getSTCRecord(student, from).STC_ID;
			Assert.Equal("S", Scalar("select a.ATTACH_WHAT from NOTES n join NOTE_ATTACHMENTS a on a.NOTE_REF = n.NOTE_ID where n.RECIEVER_REF = '" + reader.generalInfo.STAFFMAN + "' and a.STC_REF = '" + stc + "'"));

			ReadNote read = ReadAndAccept(reader);
			// NewTeacher sets only a given name, so the label ends with the space between the two
			// names.
			Assert.Equal(sender.generalInfo.N_GIVEN + " ", Get<Label>(read, "lbl_from").Text);
			Assert.Equal("Dee joins you", Get<TextBox>(read, "tb_message").Text);
			Assert.Equal("Dee " + family, Get<ListBox>(read, "lb_attach").Items[0]);
			// the reader has two sections of the course: the student joins the first one listed
			Assert.Equal(((Classes)Classes.searchForTeacher(reader.generalInfo.N_GIVEN)[1]).generalInfo.CLASS_ID, Scalar("select CLASS_REF from STUDENTS_TAKE_CLASSES where STC_ID = '" + stc + "'"));
			// NEW reads "0" once the note has been read.
			Assert.Equal("0", Scalar("select NEW from NOTES where RECIEVER_REF = '" + reader.generalInfo.STAFFMAN + "'"));
		}

		[Fact]
		public void AcceptedRequirementIsRecordedAsTheStudentsWork()
		{
			COURSES course = NewCourse();
			string knots = Unique("Knots");
			// This creates two leaf requirements, lettered "0" (knots) and "1".
			NewBadge(course, knots, Unique("Fire"));
			Staffman sender = NewTeacher(), reader = NewTeacher();
			Classes theClass = NewClass(course, sender, 2044, 2, "9:00 AM");
			Students student = AddStudent(theClass, "Eve", Letters()), other = AddStudent(theClass, "Fay", Letters());

			// on a shown form, as in the program, emptying the tree raises AfterSelect for the nodes after the selected one
			ManageNotes notes = new ManageNotes();
			Form host = new Form();
			host.Controls.Add(notes);
			notes.Hide();
			host.Show();
			notes.ShowControl(sender);
			Get<RadioButton>(notes, "rb_att_student").Checked = true;
			Get<RadioButton>(notes, "rb_att_work").Checked = true;
			// StudentRefs runs parallel to the items of lb_stud, so a student's id gives that
			// student's list index.
			Get<ListBox>(notes, "lb_stud").SelectedIndex = Get<ArrayList>(notes, "StudentRefs").IndexOf(student.generalInfo.STUDENT_ID);
			Get<ListBox>(notes, "lb_class").SelectedItem = course.NAME;
			TreeView tree = Get<TreeView>(notes, "tree_reqs");
			Assert.Equal(2, tree.Nodes.Count);
			tree.SelectedNode = tree.Nodes[0];
			// button1 is Attach.
			Call(notes, "button1_Click", null, EventArgs.Empty);
			Get<Panel>(notes, "panel2").Refresh();
			Assert.Single(Get<ListBox>(notes, "lb_attachment").Items);
			Send(notes, reader, "Eve tied her knots");

			// another student empties the requirement tree and leaves Attach disabled; the next note is a note of its own
			Button attach = Get<Button>(notes, "button1");
			tree.SelectedNode = tree.Nodes[0];
			Get<ListBox>(notes, "lb_stud").SelectedIndex = Get<ArrayList>(notes, "StudentRefs").IndexOf(other.generalInfo.STUDENT_ID);
			Assert.Empty(tree.Nodes);
			Assert.False(attach.Enabled);
			Send(notes, sender, "Fay next");
			// Two notes exist but only one attachment, so "Fay next" carried nothing left over
			// from the first note.
			Assert.Equal(2L, Scalar("select count(*) from NOTES where SENDER_REF = '" + sender.generalInfo.STAFFMAN + "'"));
			Assert.Equal(1L, Scalar("select count(*) from NOTES n join NOTE_ATTACHMENTS a on a.NOTE_REF = n.NOTE_ID where n.SENDER_REF = '" + sender.generalInfo.STAFFMAN + "'"));

			// coming back to the Work panel empties the tree and the attachment shown
			Get<ListBox>(notes, "lb_class").SelectedItem = course.NAME;
			tree.SelectedNode = tree.Nodes[0];
			Call(notes, "button1_Click", null, EventArgs.Empty);
			Get<RadioButton>(notes, "rb_att_student").Checked = true;
			Get<RadioButton>(notes, "rb_att_work").Checked = true;
			Assert.Empty(tree.Nodes);
			Assert.False(attach.Enabled);
			Assert.Empty(Get<ListBox>(notes, "lb_attachment").Items);

			// a list losing its selection, as emptying it does, leaves nothing hanging on it
			Get<ListBox>(notes, "lb_stud").SelectedIndex = Get<ArrayList>(notes, "StudentRefs").IndexOf(other.generalInfo.STUDENT_ID);
			Get<ListBox>(notes, "lb_class").SelectedItem = course.NAME;
			Get<ListBox>(notes, "lb_class").SelectedIndex = -1;
			Assert.Empty(tree.Nodes);
			Get<ListBox>(notes, "lb_stud").SelectedIndex = -1;

			// logging out empties the tree and the notes list too, so the next user finds no stale requirement or note
			Get<ListBox>(notes, "lb_stud").SelectedIndex = Get<ArrayList>(notes, "StudentRefs").IndexOf(other.generalInfo.STUDENT_ID);
			Get<ListBox>(notes, "lb_class").SelectedItem = course.NAME;
			// Filling the notes list and the tree first lets ClearContents be seen to empty both.
			Call(notes, "b_getnotes_Click", null, EventArgs.Empty);
			Assert.NotEmpty(tree.Nodes);
			notes.ClearContents();
			Assert.Empty(tree.Nodes);
			Assert.Empty(Get<ListBox>(notes, "lb_notes").Items);

			// The second note went to the sender, so the reader still holds exactly one.
			ReadAndAccept(reader);
			string stc = Classes.getSTCRecord(student, theClass).STC_ID;
			// Only active work counts.
			Assert.Equal(knots, Scalar("select r.DESCRIPTION from STUDENT_WORK w join REQUIREMENTS r on r.REQUIREMENT_ID = w.REQUIREMENT_REF where w.STC_REF = '" + stc + "' and w.IS_INACTIVE = 'F'"));
		}
	}
}
