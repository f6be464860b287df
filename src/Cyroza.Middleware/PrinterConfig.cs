/*
 * Holds one printer's four page margins. They are stored as a comma-separated string in the NAME
 * of a LIST_SPECIAL_TAGS row whose id is the printer name. saveToDB writes that string and the
 * string constructor parses it back, so the two formats must stay in step.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Cyroza.Database;
using System.Windows.Forms;

namespace Cyroza.Middleware
{
	public class PrinterConfig
	{
		private string printerName_i;
		private float leftMargin, rightMargin, upperMargin, lowerMargin;
		public string printerName { get { return printerName_i; } set { printerName_i = value; } }
		public float left { get { return leftMargin; } set { leftMargin = value; } }
		public float right { get { return rightMargin; } set { rightMargin = value; } }
		public float upper { get { return upperMargin; } set { upperMargin = value; } }
		public float lower { get { return lowerMargin; } set { lowerMargin = value; } }
		public PrinterConfig( string printerName, float left, float right, float upper, float lower )
		{
			printerName_i = printerName;
			leftMargin = left;
			rightMargin = right;
			upperMargin = upper;
			lowerMargin = lower;
		}
		public PrinterConfig( string printerName, string settings ) {
			printerName_i = printerName;
			// Each number may have a minus sign and a decimal point. The four numbers are read in
			// the order left, right, upper, lower. For example, "1.5,0.5,2,2" gives left 1.5,
			// right 0.5, upper 2 and lower 2.
			string numPattern = "(-?[0-9]*\\.?[0-9]*)";
			Match match = Regex.Match( settings, numPattern + "," + numPattern + "," + numPattern + "," + numPattern );
			// When the string does not match, the margins keep their default of 0.
			if( !match.Success )
				MessageBox.Show( "Error, invalid printer string: \n" + settings );
			else {
				// The invariant culture makes '.' the decimal separator in every locale, which
				// matches how saveToDB writes the numbers.
				leftMargin = (float)Double.Parse( match.Groups[1].ToString(), CultureInfo.InvariantCulture );
				rightMargin = (float)Double.Parse( match.Groups[2].ToString(), CultureInfo.InvariantCulture );
				upperMargin = (float)Double.Parse( match.Groups[3].ToString(), CultureInfo.InvariantCulture );
				lowerMargin = (float)Double.Parse( match.Groups[4].ToString(), CultureInfo.InvariantCulture );
			}
		}

		public void saveToDB() {
			string[] vals = { printerName_i };
			// If no row exists for this printer name, a new one is created, so saving either
			// inserts or updates.
			LIST_SPECIAL_TAGS lst = (LIST_SPECIAL_TAGS)Utility.searchForUnique( "LIST_SPECIAL_TAGS", new string[] { "STAG_ID" }, vals, false );
			if( lst == null )
				lst = new LIST_SPECIAL_TAGS( printerName_i );
			// Saving also reactivates a row that disable had marked inactive.
			lst.IS_INACTIVE = Utility.serializeBoolean( false );
			// "F" in the invariant culture writes two decimals, so 1.5 is stored as "1.50", giving
			// NAME values like "1.50,0.50,2.00,2.00".
			lst.NAME = leftMargin.ToString("F", CultureInfo.InvariantCulture) + "," + rightMargin.ToString("F", CultureInfo.InvariantCulture)
				+ "," + upperMargin.ToString("F", CultureInfo.InvariantCulture) + "," + lowerMargin.ToString("F", CultureInfo.InvariantCulture);
			Utility.DefaultBroker.Persist( lst );
		}

		public override string ToString() {
			// Margins are rounded to one decimal for display, for example 1.46 shows as 1.5.
			return printerName + "(" + Math.Round(left,1) + "," + Math.Round(right,1) + "," + Math.Round(upper,1) + "," + Math.Round(lower,1) + ")";
		}

		/// <summary>
		/// This function disables a printer from saving margin information in the DB
		/// </summary>
		public void disable() {
			string[] vals = { printerName_i };
			LIST_SPECIAL_TAGS lst = (LIST_SPECIAL_TAGS)Utility.searchForUnique( "LIST_SPECIAL_TAGS", new string[] { "STAG_ID" }, vals, true );
			// If the printer has no stored row, nothing is changed.
			if( lst == null )
				return;
			lst.IS_INACTIVE = Utility.serializeBoolean( true );
			Utility.DefaultBroker.Persist( lst );
		}
		
	}
}
