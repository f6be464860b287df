using System;
using System.Configuration;
using System.Reflection;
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
				return value == DBNull.Value ? null : value;
			}
		}

		public static object Call(object target, string method, params object[] args)
		{
			try
			{
				return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public static T Get<T>(object target, string field)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (f != null)
					return (T)f.GetValue(target);
			}
			throw new MissingFieldException(field);
		}

		public static string Unique(string prefix)
		{
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		/// <summary>The account schema.sql seeds.</summary>
		public static Staffman Admin()
		{
			return new Staffman((STAFFMEN)Utility.searchForUnique("STAFFMEN", new string[] { "N_USERNAME" }, new string[] { "admin" }, true));
		}
	}
}
