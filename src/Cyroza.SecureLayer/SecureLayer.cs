using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using Gentle.Framework;

namespace Cyroza.SecureLayer
{
	/// <summary>
	/// Reaches the database and keeps the users' passwords one-way.
	/// </summary>
	public abstract class SecureLayer
	{
		/// <summary>
		/// Builds the broker from the "CyrozaDatabase" connection string of the program's config file.
		/// </summary>
		public static PersistenceBroker getDefaultProvider()
		{
			return new PersistenceBroker(ConfigurationManager.ConnectionStrings["CyrozaDatabase"].ConnectionString);
		}

		/// <summary>
		/// One-way hash of a user's guid, username and password, as kept in STAFFMEN.LOGIN_PASSWORD.
		/// </summary>
		public static string hashPass(string userGUID, string userID, string password)
		{
			byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(userGUID + "\n" + userID + "\n" + password));
			return BitConverter.ToString(hash).Replace("-", "");
		}
	}
}
