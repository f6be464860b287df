using System;
using System.Collections;
using Gentle.Framework;
using Cyroza.Database;
using System.Windows.Forms;

namespace Cyroza.Middleware
{
	public abstract class Requirement
	{
		public static ArrayList GetAllRequirements(string badge_ref){
			IList allReq = Utility.DefaultBroker.RetrieveList(typeof(REQUIREMENTS));
			ArrayList return_list = new ArrayList();
			foreach(REQUIREMENTS r in allReq){
				if (r.BADGE_REF == badge_ref){
					return_list.Add(r);
				}
			}
			return return_list;
		}

		public static ArrayList GetRequirementList(string syllabus_ref){
			IList allReq = Utility.DefaultBroker.RetrieveList(typeof(REQUIREMENT_LIST ));
			ArrayList return_list = new ArrayList();
			foreach(REQUIREMENT_LIST r in allReq){
				if (r.SYLLABUS_REF == syllabus_ref){
					return_list.Add(r);
				}
			}
			return return_list;
		}

		public static ArrayList getRequirements(ArrayList reqList){
			IList allReq = Utility.DefaultBroker.RetrieveList(typeof(REQUIREMENTS));
			ArrayList return_list = new ArrayList();
			foreach(REQUIREMENTS r in allReq){
				// Results follow the order of allReq, not reqList. If reqList holds duplicate
				// references, the matching requirement is added once per duplicate.
				foreach(REQUIREMENT_LIST i in reqList)
					if (r.REQUIREMENT_ID == i.REQUIREMENT_REF){
						return_list.Add(r);
					}
			}
			return return_list;
		}

		public static REQUIREMENT_LIST generateRequirementList() {
			REQUIREMENT_LIST reqList = new REQUIREMENT_LIST( Guid.NewGuid().ToString());
			reqList.REQUIREMENT_REF = "";
			reqList.SYLLABUS_REF = "";
			// C_DAY is set to -1 here, and CHILD_THRESHHOLD below, rather than left at 0.
			reqList.C_DAY = -1;
			reqList.IS_INACTIVE = Utility.serializeBoolean( false );
			reqList.REQUIREMENT_REF = "";
			return reqList;
		}

		public static REQUIREMENTS generateRequirement() {
			REQUIREMENTS req = new REQUIREMENTS( Guid.NewGuid().ToString() );
			req.BADGE_REF = "";
			req.PARENT_REQ_REF = "";
			req.REQ_LETTER = "";
			req.DESCRIPTION = "";
			req.CHILD_THRESHHOLD = -1;
			req.IS_INACTIVE = Utility.serializeBoolean( false );
			req.DESCRIPTION_FULL = "";
			req.AUTO_COMPLETE_VIA_CHILDREN = Utility.serializeBoolean( false );
			return req;
			
		}

		/// <summary>
		/// This function returns the requirement guid from a text description
		/// </summary>
		/// <param name="desc">Description of requirement to work with</param>
		/// <returns>string of a requirement guid or empty upon error</returns>
		public static string getRequirementFromDesc( string desc ) {
			IList all = Utility.DefaultBroker.RetrieveList(typeof(REQUIREMENTS));

			// The first requirement whose description matches wins. Duplicate descriptions resolve
			// to whichever row the broker yields first. Inactive rows are not skipped.
			foreach( REQUIREMENTS temp in all )
				if( temp.DESCRIPTION == desc )
					return temp.REQUIREMENT_ID;

			return "";
		}

		/// <summary>
		/// This function returns the requirement description of a given req guid
		/// </summary>
		/// <param name="req_id">Requirement to find description of</param>
		/// <returns>string description</returns>
		public static string getReqDesc( string req_id ) {
			
			return REQUIREMENTS.Retrieve( req_id ).DESCRIPTION;
		}

		/// <summary>
		/// This function determines if a given requirement currently has a child
		/// </summary>
		/// <param name="req">Requirement to explore</param>
		/// <returns>bool representing if that requirement has a child</returns>
		public static bool hasChild( REQUIREMENTS req ) {
			IList all = Utility.DefaultBroker.RetrieveList(typeof(REQUIREMENTS));

			foreach( REQUIREMENTS temp in all )
				if( temp.REQUIREMENT_ID != req.REQUIREMENT_ID && temp.PARENT_REQ_REF == req.REQUIREMENT_ID )
					return true;
			
			return false;
		}
	}
}
