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
			// The indexer gives null when "CyrozaDatabase" is absent, so a config without it fails
			// here with a NullReferenceException.
			return new PersistenceBroker(ConfigurationManager.ConnectionStrings["CyrozaDatabase"].ConnectionString);
		}

		/// <summary>
		/// One-way hash of a user's password, as kept in STAFFMEN.LOGIN_PASSWORD: PBKDF2 (HMAC-SHA256,
		/// 100000 rounds) salted with the user's guid and username.
		/// </summary>
		public static string hashPass(string userGUID, string userID, string password)
		{
			// Changing the encoding, salt layout, round count or algorithm makes every stored hash
			// stop matching. The 32 bytes come out as 64 upper-case hex digits.
			using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(userGUID + "\n" + userID), 100000, HashAlgorithmName.SHA256))
				return BitConverter.ToString(pbkdf2.GetBytes(32)).Replace("-", "");
		}
	}
}
