/*
 * Tests user management and login: a user added to STAFFMEN can log in through MainMenu, and
 * ManageUsers refuses to make inactive a teacher who still has a class. ManageUsers is placed on a
 * shown host form by Shown, driven through its members by name, and checked against the database
 * with Scalar.
 */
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
	public class UserTests
	{
		/// <summary>Manage Users on a shown form, as MainMenu keeps it, after a login.</summary>
		private static ManageUsers Shown(Staffman user)
		{
			ManageUsers users = new ManageUsers();
			Form host = new Form();
			host.Controls.Add(users);
			host.Show();
			// The host form is shown and nLogin is set before ShowControl, so the control loads
			// for the given user as it does after a login.
			users.nLogin = true;
			users.ShowControl(user);
			return users;
		}

		[Fact]
		public void NewUserWithAPasswordCanLogIn()
		{
			string name = Unique("user");
			ManageUsers users = Shown(Admin());
			Assert.False((bool)Call(users, "isNewUserName", "admin"));
			Assert.True((bool)Call(users, "isNewUserName", name));

			STAFFMEN added = Staffman.generateSTAFFMEN();
			added.N_USERNAME = name;
			// The password is hashed from the STAFFMAN id, the user name and the plain text that
			// is typed into the login box below.
			added.LOGIN_PASSWORD = Utility.hashPass(added.STAFFMAN, name, "campfire");
			added.N_GIVEN = "Fay";
			added.N_NICKNAME = "Fay";
			added.USER_ROLE = "Teacher";
			Utility.DefaultBroker.Persist(added);

			using (Forms.MainMenu menu = new Forms.MainMenu())
			{
				Get<TextBox>(menu, "tbLoginUsername").Text = name;
				Get<TextBox>(menu, "tbLoginUserpass").Text = "campfire";
				// validateLogin reads both text boxes and returns the matching Staffman. The using
				// block disposes the menu afterwards.
				Assert.Equal(added.STAFFMAN, ((Staffman)Call(menu, "validateLogin")).generalInfo.STAFFMAN);
			}
		}

		[Fact]
		public void TeacherOfAnActiveClassCannotBeMadeInactive()
		{
			Staffman teacher = NewTeacher();
			Classes taught = NewClass(NewCourse(), teacher, 2045, 1, "9:00 AM");
			ManageUsers users = Shown(teacher);
			// Call returns a boxed count, which matches 1 for the single class made above.
			Assert.Equal(1, Call(users, "numClassesTaught", teacher.generalInfo.STAFFMAN));

			// the teacher sees their own role; unchecking their active box is refused with one message and saves nothing
			int index = Get<ArrayList>(users, "allUsers").Cast<Staffman>().ToList().FindIndex(s => s.generalInfo.STAFFMAN == teacher.generalInfo.STAFFMAN);
			Assert.Equal("Teacher", ((ComboBox)Get<ArrayList>(users, "userRoles")[index]).SelectedItem);
			((TextBox)Get<ArrayList>(users, "nickNames")[index]).Text = "Renamed";
			CheckBox active = (CheckBox)Get<ArrayList>(users, "activeBoxes")[index];
			Assert.Single(Answering(delegate { active.Checked = false; }));
			Assert.True(active.Checked);
			// The nickname typed before the box was unchecked was not stored.
			Assert.NotEqual("Renamed", Scalar("select N_NICKNAME from STAFFMEN where STAFFMAN = '" + teacher.generalInfo.STAFFMAN + "'"));

			taught.deleteThisClass();
			// Deleting the class drops the count to 0.
			Assert.Equal(0, Call(users, "numClassesTaught", teacher.generalInfo.STAFFMAN));
		}
	}
}
