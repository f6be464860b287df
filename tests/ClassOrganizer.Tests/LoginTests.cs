/*
 * Tests logging in through MainMenu's fields with the seeded admin account, and changing the
 * current week, which writes GLOBALS and a LOGGER entry. The second test sets static Utility
 * values and restores them at the end.
 */
using System.Windows.Forms;
using Cyroza.Forms;
using Cyroza.Middleware;
using Xunit;
using static Cyroza.Tests.Helpers;

namespace Cyroza.Tests
{
	public class LoginTests
	{
		/// <summary>
		/// The menu is disposed after use. validateLogin returns the user, or null when the login
		/// fails.
		/// </summary>
		private static Staffman LogIn(string username, string password)
		{
			using (Forms.MainMenu menu = new Forms.MainMenu())
			{
				Get<TextBox>(menu, "tbLoginUsername").Text = username;
				Get<TextBox>(menu, "tbLoginUserpass").Text = password;
				return (Staffman)Call(menu, "validateLogin");
			}
		}

		[Fact]
		public void SeededAdminLogsInOnlyWithItsPassword()
		{
			Staffman user = LogIn("admin", "admin");
			Assert.NotNull(user);
			Assert.Equal("Camp", user.generalInfo.N_GIVEN);
			// A wrong password and an unknown username are both refused.
			Assert.Null(LogIn("admin", "wrong"));
			Assert.Null(LogIn("nobody", "admin"));
		}

		[Fact]
		public void ChangingTheCurrentWeekStoresGlobalsAndLogsIt()
		{
			// The old week and year are kept so they can be restored, since Utility's values are
			// static and other tests read them.
			int week = new System.Random().Next(100, 100000), oldWeek = Utility.currentWeek, oldYear = Utility.currentYear;
			Utility.currentYear = 2031;
			Utility.currentWeek = week;
			LogGenerator.logCurrentWeekChanged(Admin(), week);

			Assert.Equal(week, Scalar("select CURR_WEEK from GLOBALS where GLOBALS_ID = '" + Utility.magicGUID + "'"));
			Assert.Equal(2031, Scalar("select CURR_YEAR from GLOBALS where GLOBALS_ID = '" + Utility.magicGUID + "'"));
			// GLOBALS keeps a single row, keyed by Utility.magicGUID.
			Assert.Equal(1L, Scalar("select count(*) from GLOBALS"));
			// The log entry keeps the exact update statement, found by its log text.
			Assert.Equal("update GLOBALS set CURR_WEEK=" + week + " where GLOBALS_ID like '" + Utility.magicGUID + "'",
				Scalar("select SQL_STMT from LOGGER where LOG_TEXT = 'User \"admin\" set current week to " + week + "'"));
			Utility.currentWeek = oldWeek;
			Utility.currentYear = oldYear;
		}
	}
}
