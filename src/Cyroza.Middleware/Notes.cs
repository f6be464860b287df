/*
 * Helpers for NOTES and their attachments. They create new rows with fresh GUIDs and default
 * flags, and look rows up by loading the whole table and filtering it in memory.
 */
using System;
using System.Collections;
using Gentle.Framework;
using Cyroza.Database;
using System.Windows.Forms;

namespace Cyroza.Middleware
{
	public abstract class Notes
	{
		public static ArrayList GetAllNotes(string staffname){
			ArrayList return_List = new ArrayList();
			try{
				// Every note is loaded and compared exactly against RECIEVER_REF, so the cost
				// grows with the whole table, not with one user's notes.
				IList allNotes = Utility.DefaultBroker.RetrieveList(typeof(NOTES));
				foreach(NOTES n in allNotes){
					if (n.RECIEVER_REF == staffname){
						return_List.Add(n);
					}
				}
				return return_List;
			} catch(Exception exc){
				// On a failure the error is shown and the list is returned as it stands, which may
				// be partial or empty.
				MessageBox.Show("Error: " + exc.Message);
				return return_List;
			}
		}

		public static NOTES GetNote(string note_id) {
			return NOTES.Retrieve( note_id );
		}

		public static NOTE_ATTACHMENTS GetAttachment(string noteID){
			try{
				IList allNotes = Utility.DefaultBroker.RetrieveList(typeof(NOTE_ATTACHMENTS));
				foreach(NOTE_ATTACHMENTS n in allNotes){
					if (n.NOTE_REF == noteID){
						// Only the first attachment found for the note is returned, and null means
						// the note has none.
						return n;
					}
				}
				return null;
			} catch(Exception exc){
				MessageBox.Show("Error: " + exc.Message);
				return null;
			}
		}


		/// <summary>
		/// Generates a new standard note for given user
		/// </summary>
		/// <returns>NOTE CLASS</returns>
		public static NOTES generateNote(string sender) {
			NOTES note = new NOTES( Guid.NewGuid().ToString() );
			note.IS_INACTIVE = Utility.serializeBoolean( false );
			note.NEW="1";
			note.SENDER_REF = sender;
			return note;
		}

		/// <summary>
		/// Generates a new note attachment
		/// </summary>
		public static NOTE_ATTACHMENTS generateAttachment(string note_ref)
		{
			NOTE_ATTACHMENTS na = new NOTE_ATTACHMENTS(Guid.NewGuid().ToString());
			na.IS_INACTIVE = Utility.serializeBoolean(false);
			na.NOTE_REF = note_ref;
			return na;
		}
	}
}
