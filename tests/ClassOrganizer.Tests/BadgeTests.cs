/*
 * Tests badge handling through the AddBadge and ManageBadges forms. The tests call the forms'
 * private click handlers by name, then check the database with SQL. The first test builds a nested
 * requirement tree, saves it, reads it back through ManageBadges, and checks that a second badge's
 * flat requirements become printable columns. The second test changes a course's badge and checks
 * the link in both tables.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Cyroza.Database;
using Cyroza.Forms;
using Cyroza.Middleware;
using Xunit;
using static Cyroza.Tests.Helpers;

namespace Cyroza.Tests
{
	public class BadgeTests
	{
		/// <summary>
		/// Each requirement is added as a child of the node given, so the node is selected before
		/// every click: Add Sub Req adds nothing when no node is picked.
		/// </summary>
		private static void AddRequirements(AddBadge add, TreeNode under, params string[] reqs)
		{
			foreach (string req in reqs)
			{
				Get<TreeView>(add, "tree_reqs").SelectedNode = under;
				Get<TextBox>(add, "tb_new_req").Text = req;
				Call(add, "b_add_sub_req_Click", null, EventArgs.Empty);
			}
		}

		/// <summary>Picks the course and date, then "Exit &amp; Save" as MainMenu joins it: the save, then addNewBadge.</summary>
		private static BADGES Save(AddBadge add, string name, COURSES course, string date)
		{
			Get<ListBox>(add, "lb_course").SelectedItem = course.NAME;
			Get<TextBox>(add, "tb_date").Text = date;
			Call(add, "b_save_Click", null, EventArgs.Empty);
			add.addNewBadge();
			return Badges.getBadgeByName(name);
		}

		[Fact]
		public void BadgesAddedOneAfterAnotherAreSavedAsTheTreeManageBadgesShows()
		{
			AddBadge add = new AddBadge();
			COURSES course = NewCourse();
			add.ShowControl(Admin());
			string name = Unique("Badge");
			TreeView tree = Get<TreeView>(add, "tree_reqs");
			// Submit on an empty name leaves the name box and Submit open
			Call(add, "b_submit_Click_1", null, EventArgs.Empty);
			// An empty name must leave the name box and Submit enabled, so the user can still type
			// a name.
			Assert.True(Get<TextBox>(add, "tb_badge_name").Enabled && Get<Button>(add, "b_submit").Enabled);
			Get<TextBox>(add, "tb_badge_name").Text = name;
			Call(add, "b_submit_Click_1", null, EventArgs.Empty);
			// Add Sub Req with no requirement picked adds nothing
			Get<TextBox>(add, "tb_new_req").Text = "Loose";
			Call(add, "b_add_sub_req_Click", null, EventArgs.Empty);
			Assert.Empty(tree.Nodes[0].Nodes);
			AddRequirements(add, tree.Nodes[0], "Safety", "Shooting");
			AddRequirements(add, tree.Nodes[0].Nodes[0], "Range commands");
			BADGES saved = Save(add, name, course, "2006-05-01");

			Assert.Equal(course.COURSE_ID, saved.COURSE_REF);
			Assert.Equal("2006-05-01", saved.REVISION_DATE);
			// Three rows in all: Safety and Shooting under the root, and Range commands under
			// Safety.
			Assert.Equal(3L, Scalar("select count(*) from REQUIREMENTS where BADGE_REF = '" + saved.BADGE_ID + "'"));

			ManageBadges manage = new ManageBadges();
			// fill_reqs rebuilds the tree from the database, so the nesting checked below is the
			// stored one.
			Call(manage, "fill_reqs", name);
			TreeNodeCollection shown = Get<TreeView>(manage, "tree_reqs").Nodes;
			Assert.Equal(2, shown.Count);
			Assert.Equal("Safety", shown[0].Text);
			Assert.Equal("Range commands", shown[0].Nodes[0].Text);
			Assert.Equal("Shooting", shown[1].Text);

			// the form is ready for the next badge, whose plain requirements are roster columns
			add.ShowControl(Admin());
			// Shown again, the form lists the course exactly once.
			Assert.Single(Get<ListBox>(add, "lb_course").Items.Cast<string>(), n => n == course.NAME);
			Assert.Empty(tree.Nodes);
			Assert.True(Get<TextBox>(add, "tb_badge_name").Enabled && Get<Button>(add, "b_submit").Enabled);
			string next = Unique("Badge");
			Get<TextBox>(add, "tb_badge_name").Text = next;
			Call(add, "b_submit_Click_1", null, EventArgs.Empty);
			AddRequirements(add, tree.Nodes[0], "Knots", "Fire");
			BADGES second = Save(add, next, course, "2007-01-01");

			Classes theClass = NewClass(course, NewTeacher(), 2043, 6, "9:00 AM");
			Students student = AddStudent(theClass, "Ann", Letters());
			ArrayList printables = WorkRecord.getPrintables(second, new ArrayList(new object[] { new StudentInClass(student, theClass) }));
			// The second badge's two flat requirements come back as printables in the order they
			// were added.
			Assert.Equal(new string[] { "Knots", "Fire" }, printables.Cast<REQUIREMENTS>().Select(r => r.DESCRIPTION));
		}

		[Fact]
		public void ChangeBadgeSetsTheCoursesBadgeAndTheBadgesCourse()
		{
			COURSES course = NewCourse();
			BADGES badge = Badges.generateBadge();
			badge.NAME = Unique("Badge");
			badge.COURSE_REF = course.COURSE_ID;
			Utility.DefaultBroker.Persist(badge);

			ManageBadges manage = new ManageBadges();
			Get<ListBox>(manage, "lb_class_list").SelectedItem = course.NAME;
			// The course has no class yet, so the change affects only the COURSES and BADGES rows.
			Assert.Equal(0L, Scalar("select count(*) from CLASS c join SYLLABUS s on s.SYLLABUS_ID = c.SYLLABUS_REF where s.COURSE_ID = '" + course.COURSE_ID + "'"));
			Get<ListBox>(manage, "lb_curr_badge").SelectedItem = badge.NAME;
			Call(manage, "b_change_badge_Click", null, EventArgs.Empty);

			// The link is written both ways: COURSES.BADGE_REF and BADGES.COURSE_REF.
			Assert.Equal(badge.BADGE_ID, Scalar("select BADGE_REF from COURSES where COURSE_ID = '" + course.COURSE_ID + "'"));
			Assert.Equal(course.COURSE_ID, Scalar("select COURSE_REF from BADGES where BADGE_ID = '" + badge.BADGE_ID + "'"));
		}
	}
}
