using System;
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
		[Fact]
		public void AddedBadgeIsSavedAsTheTreeManageBadgesShows()
		{
			COURSES course = NewCourse();
			string name = Unique("Badge");
			AddBadge add = new AddBadge();
			TreeView tree = Get<TreeView>(add, "tree_reqs");
			Get<TextBox>(add, "tb_badge_name").Text = name;
			Call(add, "b_submit_Click_1", null, EventArgs.Empty);
			foreach (string req in new string[] { "Safety", "Shooting" })
			{
				tree.SelectedNode = tree.Nodes[0];
				Get<TextBox>(add, "tb_new_req").Text = req;
				Call(add, "b_add_sub_req_Click", null, EventArgs.Empty);
			}
			tree.SelectedNode = tree.Nodes[0].Nodes[0];
			Get<TextBox>(add, "tb_new_req").Text = "Range commands";
			Call(add, "b_add_sub_req_Click", null, EventArgs.Empty);
			Get<ListBox>(add, "lb_course").SelectedItem = course.NAME;
			Get<TextBox>(add, "tb_date").Text = "2006-05-01";
			Call(add, "b_save_Click", null, EventArgs.Empty);

			BADGES saved = Badges.getBadgeByName(name);
			Assert.Equal(course.COURSE_ID, saved.COURSE_REF);
			Assert.Equal("2006-05-01", saved.REVISION_DATE);
			Assert.Equal(3L, Scalar("select count(*) from REQUIREMENTS where BADGE_REF = '" + saved.BADGE_ID + "'"));

			ManageBadges manage = new ManageBadges();
			Call(manage, "fill_reqs", name);
			TreeNodeCollection shown = Get<TreeView>(manage, "tree_reqs").Nodes;
			Assert.Equal(2, shown.Count);
			Assert.Equal("Safety", shown[0].Text);
			Assert.Equal("Range commands", shown[0].Nodes[0].Text);
			Assert.Equal("Shooting", shown[1].Text);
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
			Get<ListBox>(manage, "lb_curr_badge").SelectedItem = badge.NAME;
			Call(manage, "b_change_badge_Click", null, EventArgs.Empty);

			Assert.Equal(badge.BADGE_ID, Scalar("select BADGE_REF from COURSES where COURSE_ID = '" + course.COURSE_ID + "'"));
			Assert.Equal(course.COURSE_ID, Scalar("select COURSE_REF from BADGES where BADGE_ID = '" + badge.BADGE_ID + "'"));
		}
	}
}
