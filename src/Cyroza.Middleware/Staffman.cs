using System;
using System.Collections;
using System.Text.RegularExpressions;
using Gentle.Framework;
using Cyroza.Database;
using System.Windows.Forms;

namespace Cyroza.Middleware
{
	/// <summary>
	/// Staffman class - note: users!
	/// </summary>
	public class Staffman
	{
		private static String TEACHER = "Teacher";
		private static String COUNSELOR = "Counselor";
		private static String DIRECTOR = "Director";
		private static String ADMIN = "Admin";

		private STAFFMEN genInfo;

		public static ArrayList getAllStaffmen() {
			return getAllStaffmen( null );
		}

		public static ArrayList getAllStaffmen(  string orderBy ) {
			ArrayList al = new ArrayList();
			try {
				// This instance is only used to reach its SessionBroker for a command object.
				STAFFMEN temp = new STAFFMEN("","");
				string sql = "select * from STAFFMEN";
				// orderBy is pasted into the SQL only if it contains just letters, digits,
				// underscores, commas and spaces. Anything else silently drops the ordering:
				// "N_FAMILY, N_GIVEN" sorts, while "N_FAMILY;x" does not.
				if( orderBy == null || !Regex.IsMatch( orderBy, "^[A-Za-z0-9_, ]+$" ) )
					sql += ";";
				else
					sql += " ORDER BY " + orderBy + ";";
				SqlStatement statement = new SqlStatement( Utility.DefaultBroker, StatementType.Select,
					temp.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof( STAFFMEN ) );
				IList collection = ObjectFactory.GetCollection( typeof( STAFFMEN ), statement.Execute() );

				foreach( STAFFMEN st in collection )
					al.Add( new Staffman(st) );
			}
			catch( Exception exc ) {
				// Errors are shown, and the rows built before the failure are still returned.
				MessageBox.Show( "Error: " + exc.Message );
			}
			return al;
		}

		public static STAFFMEN generateSTAFFMEN() {
			STAFFMEN staffman = new STAFFMEN( Guid.NewGuid().ToString(),"");
			staffman.IS_INACTIVE = Utility.serializeBoolean( false );
			staffman.LOGIN_PASSWORD = "";
			staffman.N_FAMILY = "";
			staffman.N_GIVEN = "";
			staffman.N_MIDDLE = "";
			staffman.N_NICKNAME = "";
			staffman.N_USERNAME = "";
			staffman.USER_ROLE = "";
			return staffman;
		}

		/// <summary>
		/// General information regarding this staffman.
		/// </summary>
		public STAFFMEN generalInfo {
			get {return genInfo;}
			set {genInfo=value;}
		}

		/// <summary>
		/// This function is used for some lookup based on a raw STAFFMEN information
		/// retreived from the database.
		/// </summary>
		/// <param name="item">Given STAFFMEN information</param>
		public Staffman( STAFFMEN item ) {
			genInfo = item;
		}

		/// <summary>
		/// This function is used for a prebuilt lookup based on a guid.
		/// </summary>
		/// <param name="guid">The guid to perform the lookup on.</param>
		public Staffman( string guid ) {
			STAFFMEN temp = new STAFFMEN("","");
			// Single quotes are doubled so the value stays inside the SQL literal: "a'b" becomes
			// "a''b". LIKE still treats % and _ in the guid as wildcards.
			string safeGuid = guid == null ? null : guid.Replace( "'", "''" );
			string sql = "select * from STAFFMEN where STAFFMAN LIKE '" + safeGuid + "' and IS_INACTIVE LIKE '"
				+ Utility.serializeBoolean(false) + "';";
			SqlStatement statement = new SqlStatement( Utility.DefaultBroker, StatementType.Select,
				temp.SessionBroker.Provider.GetSqlFactory().GetCommand(), sql, typeof( STAFFMEN ) );
			IList collection = ObjectFactory.GetCollection( typeof( STAFFMEN ), statement.Execute() );

			bool found = false;
			// Only active rows are queried, and exactly one must match. Zero matches throw below,
			// and a second match throws here after genInfo was already set.
			foreach( STAFFMEN st in collection )
				if( !found ) {
					genInfo = st;
					found = true;
				}
				else
					throw new Exception( "Two staffman exist with the guid \"" + guid + "\"." );

			if( !found )
				throw new Exception( "No staffman exists with guid \"" + guid + "\"." );
		}

		/// <summary>
		/// This accessor function determines if this staffman is a teacher.
		/// </summary>
		public bool isTeacher() {
			// The match is exact and case-sensitive. A record from generateSTAFFMEN has an empty
			// role, so it matches no role.
			return generalInfo.USER_ROLE.Equals( TEACHER );
		}
		
		/// <summary>
		/// This accessor function determines if this staffman is a Counselor.
		/// </summary>
		public bool isCounselor() {
			return generalInfo.USER_ROLE.Equals( COUNSELOR );
		}

		/// <summary>
		/// This accessor function determines if this staffman is a Director.
		/// </summary>
		public bool isDirector() {
			return generalInfo.USER_ROLE.Equals( DIRECTOR );
		}

		/// <summary>
		/// This accessor function determines if this staffman is an Admin.
		/// </summary>
		public bool isAdmin() {
			return generalInfo.USER_ROLE.Equals( ADMIN );
		}

		public bool hasEditAccess( Classes currClass ) {
			// Teacher and counselor data are pulled only once, before the first check needs them.
			if( !currClass.pulledTeacherInfo ) currClass.pullTeacherInformation();
			// Being the instructor grants access whatever the role. Being the counselor also
			// requires the Counselor role. Directors and admins always have access.
			if( currClass.instructor != null && currClass.instructor.generalInfo.STAFFMAN.Equals( generalInfo.STAFFMAN ) ) return true;
			else if( currClass.counselor != null && currClass.counselor.generalInfo.STAFFMAN.Equals( generalInfo.STAFFMAN ) && isCounselor() ) return true;
			else if( isDirector() || isAdmin() ) return true;
			else return false;
		}
	}
}
