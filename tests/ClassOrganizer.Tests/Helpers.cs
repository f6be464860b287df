/*
 * Gives the tests shared tools. Scalar reads one value from the database named by the
 * "CyrozaDatabase" connection string. Call and Get reach private methods and fields through
 * reflection, as a click or a form would. Answering runs a step while closing the program's
 * message boxes. The remaining helpers create uniquely named courses, badges, teachers, classes
 * and students and persist them, so tests sharing one database do not collide.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Reflection;
using System.Windows.Forms;
using Cyroza.Database;
using Cyroza.Middleware;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyroza.Tests
{
	/// <summary>
	/// Reads what the database holds, and reaches the forms' private handlers as a click would.
	/// </summary>
	public static class Helpers
	{
		public static object Scalar(string sql)
		{
			using (MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["CyrozaDatabase"].ConnectionString))
			{
				conn.Open();
				object value = new MySqlCommand(sql, conn).ExecuteScalar();
				// SQL NULL comes back as null rather than DBNull. MySqlConnector returns COUNT as
				// a long, which is why the tests compare counts with 2L.
				return value == DBNull.Value ? null : value;
			}
		}

		public static object Call(object target, string method, params object[] args)
		{
			try
			{
				// Public and non-public instance methods are both searched, so private event
				// handlers can be called with a null sender and EventArgs.Empty.
				return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				// The reflection wrapper is unwrapped, so a test sees the handler's own exception
				// type.
				throw e.InnerException;
			}
		}

		public static T Get<T>(object target, string field)
		{
			// GetField with NonPublic does not return private fields declared on a base class, so
			// the loop walks up the base types until one declares the field. MissingFieldException
			// is thrown when none does.
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (f != null)
					return (T)f.GetValue(target);
			}
			throw new MissingFieldException(field);
		}

		/// <summary>Runs a step, pressing OK on each message box it shows as a person would; returns their texts.</summary>
		public static ArrayList Answering(Action step)
		{
			ArrayList texts = new ArrayList();
			using (Timer timer = new Timer())
			{
				timer.Interval = 50;
				// The Windows Forms timer ticks on the UI message loop, so it fires while the step
				// sits in a dialog's loop. Each tick closes at most one MessageBoxForm, after
				// storing its msgbox_text.
				timer.Tick += delegate
				{
					foreach (Form box in Application.OpenForms)
						if (box.GetType().Name == "MessageBoxForm")
						{
							texts.Add(Get<string>(box, "msgbox_text"));
							box.Close();
							return;
						}
				};
				timer.Start();
				step();
			}
			return texts;
		}

		public static string Unique(string prefix)
		{
			// The prefix plus the first 8 hex digits of a new GUID, for example "Course" followed
			// by 8 characters.
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		public static COURSES NewCourse()
		{
			COURSES course = Classes.generateCOURSE();
			course.NAME = Unique("Course");
			Utility.DefaultBroker.Persist(course);
			return course;
		}

		/// <summary>A badge for the course, with one leaf requirement a description, lettered 0, 1, ...</summary>
		public static BADGES NewBadge(COURSES course, params string[] descriptions)
		{
			BADGES badge = Badges.generateBadge();
			badge.NAME = Unique("Badge");
			badge.COURSE_REF = course.COURSE_ID;
			Utility.DefaultBroker.Persist(badge);
			for (int i = 0; i < descriptions.Length; i++)
			{
				REQUIREMENTS req = Requirement.generateRequirement();
				req.BADGE_REF = badge.BADGE_ID;
				req.REQ_LETTER = i.ToString();
				req.DESCRIPTION = descriptions[i];
				req.CHILD_THRESHHOLD = 0;
				Utility.DefaultBroker.Persist(req);
			}
			// The course is persisted again so that it points back at the new badge.
			course.BADGE_REF = badge.BADGE_ID;
			Utility.DefaultBroker.Persist(course);
			return badge;
		}

		public static Staffman NewTeacher()
		{
			STAFFMEN info = Staffman.generateSTAFFMEN();
			info.N_GIVEN = Unique("Teacher");
			info.N_USERNAME = info.N_GIVEN.ToLower();
			info.USER_ROLE = "Teacher";
			Utility.DefaultBroker.Persist(info);
			return new Staffman(info);
		}

		/// <summary>A class kept as Class Search's Add class keeps it.</summary>
		public static Classes NewClass(COURSES course, Staffman teacher, int year, int week, string timeslot)
		{
			Classes added = new Classes(course);
			// The teacher link from setInstructor is persisted before the class's own fields are
			// set and saved. A fresh Classes is then built from the saved CLASS_ID.
			Utility.DefaultBroker.Persist(added.setInstructor(teacher));
			added.generalInfo.C_YEAR = year;
			added.generalInfo.C_WEEK = week;
			added.generalInfo.TIMESLOT = timeslot;
			added.generalInfo.START_DAY = "0";
			Utility.DefaultBroker.Persist(added.generalInfo);
			return new Classes(added.generalInfo.CLASS_ID);
		}

		/// <summary>A class of the teacher's that has no syllabus reference.</summary>
		public static Classes NewClassWithoutSyllabus(COURSES course, Staffman teacher)
		{
			Classes bare = NewClass(course, teacher, 2045, 1, "2:00 PM");
			bare.generalInfo.SYLLABUS_REF = "";
			Utility.DefaultBroker.Persist(bare.generalInfo);
			return bare;
		}

		/// <summary>A student added to the class's roster and named there, as the class record view does.</summary>
		public static Students AddStudent(Classes toClass, string given, string family)
		{
			toClass.pullCourseInformation();
			StudentInClass added = new StudentInClass(toClass);
			added.PersistAll();
			StudentInClass.StudentRow row = added.getStudentRow();
			row.name = given + " " + family;
			// Setting the row's name saves it, so the student can then be found by family and
			// given name.
			return Students.searchByName(family, given);
		}

		public static string Letters()
		{
			string letters = "";
			foreach (char c in Guid.NewGuid().ToString("N").Substring(0, 8))
				letters += (char)('a' + Convert.ToInt32(c.ToString(), 16));
			return letters;
		}

		/// <summary>The account schema.sql seeds.</summary>
		public static Staffman Admin()
		{
			// The STAFFMEN row whose N_USERNAME is "admin".
			return new Staffman((STAFFMEN)Utility.searchForUnique("STAFFMEN", new string[] { "N_USERNAME" }, new string[] { "admin" }, true));
		}
	}
}
