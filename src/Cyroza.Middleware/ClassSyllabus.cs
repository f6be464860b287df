using System;
using System.Collections;
using System.Windows.Forms;
using Cyroza.Database;
using System.Text.RegularExpressions;

namespace Cyroza.Middleware
{
	/// <summary>
	/// This class is a way to organize requirements based on day
	/// on the syllabus for a given course.
	/// </summary>
	public class ClassSyllabus
	{
		private SYLLABUS genInfo;
		private COURSES crseInfo;
		private Hashtable dailyReqs;

		/// <summary>
		/// Generates a new syllabus with blank info and a new guid
		/// </summary>
		/// <returns>New syllabus</returns>
		public static SYLLABUS generateSyllabus() {
			// The syllabus is private and active and is not persisted here.
			SYLLABUS syll = new SYLLABUS( Guid.NewGuid().ToString() );
			syll.IS_INACTIVE = Utility.serializeBoolean( false );
			syll.IS_PRIVATE = Utility.serializeBoolean( true );
			syll.COURSE_ID = "";
			syll.NAME = "";
			syll.DESCRIPTION = "";
			
			return syll;
		}

		/// <summary>
		/// Generates an arraylist of requirements for the syllabus given
		/// </summary>
		/// <param name="fromSyll">Syllabus object defining list of requirements</param>
		/// <returns>ArrayList of type REQUIREMENT_LIST</returns>
		public static ArrayList findRequirements( SYLLABUS fromSyll ) {
			string[] crit = new string[] { "SYLLABUS_REF" };
			string[] att = new string[] { fromSyll.SYLLABUS_ID };
			
			return (ArrayList)Utility.searchForMultiple( "REQUIREMENT_LIST", crit, att, true );
		}

		/// <summary>
		/// Looks up a REQUIREMENTS item from the database based on GUID
		/// </summary>
		/// <param name="guid">GUID that needs to be retrieved</param>
		/// <returns>REQUIREMENTS</returns>
		public static REQUIREMENTS getRequirementItem( string guid ) {
			string[] crit = new string[] { "REQUIREMENT_ID" };
			string[] attr = new string[] { guid };

			return (REQUIREMENTS)Utility.searchForUnique( "REQUIREMENTS", crit, attr, true );
		}

		/// <summary>
		/// Generates a new REQUIREMENT_LIST
		/// </summary>
		/// <returns>New REQUIREMENT_LIST object</returns>
		public static REQUIREMENT_LIST generateREQUIREMENT_LIST() {
			REQUIREMENT_LIST req = new REQUIREMENT_LIST( Guid.NewGuid().ToString() );
			req.IS_INACTIVE = Utility.serializeBoolean( false );
			req.REQUIREMENT_REF = "";
			req.SYLLABUS_REF = "";
			// A C_DAY of -1 marks a row not yet assigned to a day.
			req.C_DAY = -1;

			return req;
		}

		/// <summary>
		/// Gets general info about this syllabus
		/// </summary>
		public SYLLABUS generalInfo {
			get { return genInfo; }
			set { genInfo = value; }
		}

		/// <summary>
		/// Gets a hash of requirements by day (int)
		/// Takes int of CLASS.DAYS
		/// </summary>
		public Hashtable dailyRequirements {
			get { return dailyReqs; }
		}

		/// <summary>
		/// Retreives the requirement list for a given day
		/// </summary>
		/// <param name="day">int of CLASS.DAYS</param>
		/// <returns>Comma delimited string of fully qualified requirement names</returns>
		public string getDailyRequirementList( int day ) {
			// An unknown day yields an empty string. Otherwise names are joined with ", ", so rows
			// for A and B give "A, B".
			if( !dailyReqs.ContainsKey( day ) )
				return "";

			ArrayList al = (ArrayList)dailyReqs[day];
			System.Text.StringBuilder ret = new System.Text.StringBuilder( "" );
			string name;
			foreach( REQUIREMENT_LIST req_list in al ) {
				name = WorkRecord.getFullyQualifiedName( req_list.REQUIREMENT_REF );
				if( ret.Length == 0 ) ret.Append( name );
				else ret.Append( ", " + name );
			}
			return ret.ToString();
		}

		/// <summary>
		/// Retreives the list of requirements objects for a given day
		/// </summary>
		/// <param name="day">int of CLASS.DAYS</param>
		/// <returns>ArrayList of type REQUIREMENTS</returns>
		public ArrayList getDailyRequirementItems( int day ) {
			ArrayList al = new ArrayList();
			if( !dailyReqs.ContainsKey( day ) )
				return al;

			ArrayList al_in = (ArrayList)dailyReqs[day];
			foreach( REQUIREMENT_LIST req in al_in )
				al.Add( WorkRecord.getRequirementFromGUID( req.REQUIREMENT_REF ) );

			return al;
		}

		/// <summary>
		/// Sets the requirements for a given day as specified by a string
		/// </summary>
		/// <param name="listOfReqs">String of comma delimited, fully qualified names for the requirements of a given day</param>
		/// <param name="day">int of CLASS.DAYS</param>
		/// <param name="currBadge">BADGES object to refrence regarding the given listOfReqs names (fully qualified names)</param>
		public void setDailyRequirementsAndSave(string listOfReqs, int day, BADGES currBadge, ref ArrayList requirementsNotMet) {			
			// An empty list for a day that has no rows yet needs no work. An empty list for a day
			// that already has rows still runs, so with nothing requested every old row ends up
			// inactive.
			if( listOfReqs.Length == 0 && !dailyReqs.ContainsKey( day ) ) return;
			if( !dailyReqs.ContainsKey( day ) ) dailyReqs.Add( day, new ArrayList() );
			ArrayList currReqs = (ArrayList)dailyReqs[day];
			Hashtable hash = new System.Collections.Hashtable();
			// Rows are keyed by fully qualified name so each newly requested name can claim the
			// row that already points at it.
			foreach( REQUIREMENT_LIST item in currReqs ) {
				// a second row of the same requirement is left over, to be reused or made inactive
				string qual = WorkRecord.getFullyQualifiedName(item.REQUIREMENT_REF);
				// Hashtable.Add throws on a duplicate key, so a repeat of a name is keyed by its
				// own REQ_LIST_ID instead and stays available below.
				hash.Add( hash.ContainsKey( qual ) ? item.REQ_LIST_ID : qual, item );
			}
			
			ArrayList add = new ArrayList();
			// Group 1 of each match is taken as one fully qualified name. Names that do not
			// resolve against currBadge are silently dropped.
			Match m = Regex.Match( listOfReqs, Utility.RegexSyllabusItems );
			while( m.Success ) {
				REQUIREMENTS foundReq = WorkRecord.getRequirementFromFullyQualName( m.Groups[1].ToString(), currBadge );
				if( foundReq != null )
					add.Add( foundReq );
				// The loop breaks right after Remove because changing an ArrayList while
				// enumerating it invalidates the enumerator. Only the first matching entry is
				// removed.
				foreach( REQUIREMENTS notMet in requirementsNotMet )
					if( foundReq != null && notMet.REQUIREMENT_ID == foundReq.REQUIREMENT_ID ) {
						requirementsNotMet.Remove( notMet );
						break;
					}
				
				m = m.NextMatch();
			}
			// currReqs is rebuilt from scratch below. It ends up holding only active rows, since
			// rows made inactive are never re-added.
			currReqs.Clear();
			
			ArrayList reuse = new ArrayList();
			foreach( REQUIREMENTS req in add ) {
				reuse.Add( req );
			}
			foreach( REQUIREMENTS newReq in add ) {
				string qual = WorkRecord.getFullyQualifiedName( newReq );

				// A row that already points at a requested requirement is kept as is and not
				// persisted again. The first occurrence of a name consumes its key, so a repeated
				// name in the list falls through to reuse.
				if( hash.ContainsKey( qual ) ) {
					currReqs.Add( hash[qual] );
					hash.Remove( qual );
					reuse.Remove( newReq );
				}
			}

			// Leftover old rows are repointed to still-unplaced requirements before any new row is
			// created. For example, rows A, B, C and list "A, D" keep A, repoint one of B or C to
			// D, and make the other inactive.
			while( hash.Keys.Count > 0 ) {
				// Rows that cannot be reused are soft-deleted through IS_INACTIVE rather than
				// removed.
				if( reuse.Count == 0 ) {
					// We've reused everything possible.
					// check for blank requirements, and other requirements left
					foreach( string test in hash.Keys ) {
						REQUIREMENT_LIST onWayOut = (REQUIREMENT_LIST)hash[test];
						onWayOut.IS_INACTIVE = Utility.serializeBoolean( true );
						Utility.DefaultBroker.Persist( onWayOut );
						MessageBox.Show( "Made inactive: " + WorkRecord.getFullyQualifiedName( onWayOut.REQUIREMENT_REF ) );
					}
					break;
				}
				string getKey = null;
				// Hashtable enumeration order is unspecified, so which leftover row gets repointed
				// is arbitrary.
				foreach( string test2 in hash.Keys ) {
					getKey = test2; // This is dirty, and will always get the first index
					break;
				}
				
				REQUIREMENT_LIST oldReq = (REQUIREMENT_LIST)hash[getKey];
				string name = WorkRecord.getFullyQualifiedName( oldReq.REQUIREMENT_REF );
				
				REQUIREMENTS newReq2 = (REQUIREMENTS)reuse[0];
				reuse.RemoveAt( 0 );
				hash.Remove( getKey );
				
				oldReq.REQUIREMENT_REF = newReq2.REQUIREMENT_ID;
				oldReq.SYLLABUS_REF = generalInfo.SYLLABUS_ID;
				oldReq.C_DAY = day;
				Utility.DefaultBroker.Persist( oldReq );
				currReqs.Add( oldReq );
				MessageBox.Show( "Changed " + name + " to: "
					+ WorkRecord.getFullyQualifiedName( oldReq.REQUIREMENT_REF ) );
			}
			
			// Only requirements with no row left to reuse get a brand-new REQUIREMENT_LIST.
			while( reuse.Count > 0 ) {
				REQUIREMENTS newReq = (REQUIREMENTS)reuse[0];
				reuse.RemoveAt(0);
				REQUIREMENT_LIST newReqList = generateREQUIREMENT_LIST();
				newReqList.REQUIREMENT_REF = newReq.REQUIREMENT_ID;
				newReqList.SYLLABUS_REF = generalInfo.SYLLABUS_ID;
				newReqList.C_DAY = day;
				Utility.DefaultBroker.Persist( newReqList );
				currReqs.Add( newReqList );
			}
		}

		/// <summary>
		/// A null course leaves every field, including dailyReqs, null. The new syllabus is
		/// persisted immediately so a CLASS can reference its id.
		/// </summary>
		public ClassSyllabus( COURSES currCourse ){
			if( currCourse != null ) {
				generalInfo = generateSyllabus();
				generalInfo.COURSE_ID = currCourse.COURSE_ID;
				crseInfo = currCourse;
				Utility.DefaultBroker.Persist( generalInfo );
				dailyReqs = new Hashtable();
			}
		}
		/// <summary>
		/// Rows are grouped by their C_DAY value, and the day lookups use the same int keys. Rows
		/// still at -1 land under key -1.
		/// </summary>
		public ClassSyllabus( CLASS currClass ) {
			string[] syll_crit = new string[] { "SYLLABUS_ID" };
			string[] syll_att = new string[] { currClass.SYLLABUS_REF };

			generalInfo = (SYLLABUS)Utility.searchForUnique( "SYLLABUS", syll_crit, syll_att, true );

			string[] course_crit = new string[] { "COURSE_ID" };
			string[] course_att = new string[] { generalInfo.COURSE_ID };

			crseInfo = (COURSES)Utility.searchForUnique(
				"COURSES", course_crit, course_att, true );

			dailyReqs = new Hashtable();
			
			ArrayList list = findRequirements( generalInfo );
			foreach( REQUIREMENT_LIST req_item in list )
			{
				if( !dailyReqs.ContainsKey( req_item.C_DAY ) )
					dailyReqs.Add( req_item.C_DAY, new ArrayList() );

				((ArrayList)dailyReqs[req_item.C_DAY]).Add( req_item );
			}
		}
	}
}
