/*
 * Holds shared middleware helpers used through static members. The broker is set first, and the
 * static constructor then loads or creates the single GLOBALS record that backs the currentYear
 * and currentWeek properties. The getSearch methods query active rows and return sorted lists of
 * distinct values. searchForMultiple and searchForUnique find rows of any table by name through
 * reflection and SQL. printRoster draws a one-page roster table on a Graphics surface, using
 * DayInitials and a few private drawing helpers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Reflection;
using System.Windows.Forms;
using Gentle.Framework;
using Cyroza.Database;

namespace Cyroza.Middleware
{
	public abstract class Utility
	{
		/// <summary>
		/// Static field initializers run before the static constructor body, so this broker is
		/// already set when the constructor queries GLOBALS through DefaultBroker.
		/// </summary>
		private static PersistenceBroker default_broker = Cyroza.SecureLayer.SecureLayer.getDefaultProvider();
		public static PersistenceBroker DefaultBroker
		{
			get{ return default_broker;}
		}
		private static GLOBALS globalRecord;

		/// <summary>
		/// Five weekday labels, indexed 0 to 4; printRoster reads DayInitials by these indexes to
		/// label its five attendance columns.
		/// </summary>
		private static string [] day_initials = new string [] {"M","T","W","Th","F"};
		public static string [] DayInitials
		{
			get {return day_initials;}
		}

		private static string [] long_day_initials = new string [] {"Mon","Tues","Wed","Thur","Fri"};
		public static string [] LongDayInitials
		{
			get {return long_day_initials;}
		}

		public static readonly string dbUncertain = "Uncertain";
		public static readonly string dbOkay = "Up-to-date";
		public static readonly string dbChanged = "Changed";

		/// <summary>
		/// Loads the GLOBALS row whose GLOBALS_ID matches magicGUID. If more than one row matches,
		/// it throws and the type cannot initialise. If none matches, it creates the row with
		/// CURR_WEEK 8 and CURR_YEAR 2005 and persists it, so globalRecord is set for the getters
		/// below.
		/// </summary>
		static Utility()
		{
			//create the global record object from the database
			GLOBALS globals_tmp = new GLOBALS("");
			string sql = "select * from GLOBALS where GLOBALS_ID LIKE '"+magicGUID+"';";
			SqlStatement stmt = new SqlStatement(DefaultBroker,Gentle.Framework.StatementType.Select,globals_tmp.SessionBroker.Provider.GetSqlFactory().GetCommand(),sql,typeof(GLOBALS));

			foreach(GLOBALS curr in ObjectFactory.GetCollection(typeof(GLOBALS),stmt.Execute()))
			{
				if(globalRecord == null)
					globalRecord = curr;
				else
					throw new Exception("Error! Two global records exist in the Database with the magic guid!");
			}

			if(globalRecord == null)
			{
				globalRecord = new GLOBALS(magicGUID);
				globalRecord.CURR_WEEK = 8;	//set some default values
				globalRecord.CURR_YEAR = 2005;
				DefaultBroker.Persist(globalRecord);
			}
		}

		/// <summary>
		/// Treats null and the empty string alike; for example, both isVoid(null) and isVoid("")
		/// return true.
		/// </summary>
		public static bool isVoid(string val)
		{
			if(val == null || val.Length == 0)
				return true;
			return false;
		}

		/// <summary>
		/// Produces the "T"/"F" text used in the IS_INACTIVE conditions of the queries below, so
		/// serializeBoolean(false) selects active rows.
		/// </summary>
		public static string serializeBoolean(bool val)
		{
			if(val)
				return "T";
			return "F";
		}

		public static string serializeDateTime(DateTime val)
		{
			return val.ToString();
		}

		/// <summary>
		/// Reads every active CLASS row and collects each distinct C_WEEK as a string. The list is
		/// compared with a numeric comparer, so "10" sorts after "9" rather than before it.
		/// </summary>
		public static ArrayList getSearchWeeks()
		{
			CLASS curr = new CLASS("");
			ArrayList retVal = new ArrayList();
			string sql = "select * from CLASS where IS_INACTIVE LIKE '"+serializeBoolean(false)+"';";
			SqlStatement stmt = new SqlStatement(DefaultBroker,Gentle.Framework.StatementType.Select,curr.SessionBroker.Provider.GetSqlFactory().GetCommand(),sql,typeof(CLASS));
			foreach(CLASS curr_obj in ObjectFactory.GetCollection(typeof(CLASS),stmt.Execute()))
			{
				if(!retVal.Contains(curr_obj.C_WEEK.ToString()))
					retVal.Add(curr_obj.C_WEEK.ToString());
			}
			// int.Parse throws if any week string is not an integer; every entry here comes from
			// C_WEEK.ToString().
			retVal.Sort(System.Collections.Generic.Comparer<string>.Create(delegate(string a, string b) { return int.Parse(a).CompareTo(int.Parse(b)); }));
			return retVal;
		}

		/// <summary>
		/// Same scan as getSearchWeeks but on C_YEAR. The default string sort orders four-digit
		/// years the same way a numeric sort would.
		/// </summary>
		public static ArrayList getSearchYears()
		{
			CLASS curr = new CLASS("");
			ArrayList retVal = new ArrayList();
			string sql = "select * from CLASS where IS_INACTIVE LIKE '"+serializeBoolean(false)+"';";
			SqlStatement stmt = new SqlStatement(DefaultBroker,Gentle.Framework.StatementType.Select,curr.SessionBroker.Provider.GetSqlFactory().GetCommand(),sql,typeof(CLASS));
			foreach(CLASS curr_obj in ObjectFactory.GetCollection(typeof(CLASS),stmt.Execute()))
			{
				if(!retVal.Contains(curr_obj.C_YEAR.ToString()))
					retVal.Add(curr_obj.C_YEAR.ToString());
			}
			retVal.Sort();
			return retVal;
		}

		/// <summary>
		/// Skips active CLASS_TEACHER rows with an empty TEACHER_REF. For each other row, it builds
		/// a Staffman from the reference and collects generalInfo.N_GIVEN, with duplicates removed
		/// and the result sorted.
		/// </summary>
		public static ArrayList getSearchTeachers()
		{
			CLASS_TEACHER curr = new CLASS_TEACHER("");
			ArrayList retVal = new ArrayList();
			string sql = "select * from CLASS_TEACHER where IS_INACTIVE LIKE '"+serializeBoolean(false)+"';";
			SqlStatement stmt = new SqlStatement(DefaultBroker,Gentle.Framework.StatementType.Select,curr.SessionBroker.Provider.GetSqlFactory().GetCommand(),sql,typeof(CLASS_TEACHER));
			string toAdd;
			foreach(CLASS_TEACHER curr_obj in ObjectFactory.GetCollection(typeof(CLASS_TEACHER),stmt.Execute()))
			{
				if(isVoid(curr_obj.TEACHER_REF))
					continue;
				toAdd = new Staffman(curr_obj.TEACHER_REF).generalInfo.N_GIVEN;
				if(!retVal.Contains(toAdd))
					retVal.Add(toAdd);
			}
			retVal.Sort();
			return retVal;
		}

		/// <summary>
		/// Returns the distinct NAME values of active COURSES rows, sorted.
		/// </summary>
		public static ArrayList getSearchCourses()
		{
			COURSES curr = new COURSES("");
			ArrayList retVal = new ArrayList();
			string sql = "select * from COURSES where IS_INACTIVE LIKE '"+serializeBoolean(false)+"';";
			SqlStatement stmt = new SqlStatement(DefaultBroker,Gentle.Framework.StatementType.Select,curr.SessionBroker.Provider.GetSqlFactory().GetCommand(),sql,typeof(COURSES));
			foreach(COURSES curr_obj in ObjectFactory.GetCollection(typeof(COURSES),stmt.Execute()))
			{
				if(!retVal.Contains(curr_obj.NAME))
					retVal.Add(curr_obj.NAME);
			}
			retVal.Sort();
			return retVal;
		}

		/// <summary>
		/// Returns the distinct TIMESLOT values of active CLASS rows, with duplicates removed and
		/// the result sorted.
		/// </summary>
		public static ArrayList getSearchTimeslots()
		{
			CLASS curr = new CLASS("");
			ArrayList retVal = new ArrayList();
			string sql = "select * from CLASS where IS_INACTIVE LIKE '"+serializeBoolean(false)+"';";
			SqlStatement stmt = new SqlStatement(DefaultBroker,Gentle.Framework.StatementType.Select,curr.SessionBroker.Provider.GetSqlFactory().GetCommand(),sql,typeof(CLASS));
			foreach(CLASS curr_obj in ObjectFactory.GetCollection(typeof(CLASS),stmt.Execute()))
			{
				if(!retVal.Contains(curr_obj.TIMESLOT))
					retVal.Add(curr_obj.TIMESLOT);
			}
			retVal.Sort();
			return retVal;
		}

		public static float textToWidth(string txt, Font fnt, Graphics g)
		{
			return g.MeasureString(txt, fnt).Width;
		}

		public static Color colorTextBoxInvalid
		{
			get { return Color.Crimson; }
		}
		
		public static Color colorTextBoxValid
		{
			get { return SystemColors.Window; }
		}

		public static Color colorButtonInvalid
		{
			get { return Color.Red; }
		}

		public static Color colorButtonValid
		{
			get { return SystemColors.Control; }
		}

		/// <summary>
		/// Each access builds a new Font object, so callers get their own instance.
		/// </summary>
		public static System.Drawing.Font fontSearchButton 
		{
			get { return new Font("Trebuchet MS",10.0F,FontStyle.Regular,GraphicsUnit.Point,0); }
		}
		public static System.Drawing.Font fontLabelText 
		{
			get { return new System.Drawing.Font("Trebuchet MS",9.75F,FontStyle.Regular,GraphicsUnit.Point,0); }
		}

		public static Size sizeMainMenuControl
		{
			get { return new System.Drawing.Size(1024, 645); }
		}

		public static Point pointControlLocations
		{
			get { return new Point(0,62); }
		}


		/// <summary>
		/// The setter writes the new value and persists the global record at once, so each
		/// assignment is a database write.
		/// </summary>
		public static int currentYear
		{
			get {return globalRecord.CURR_YEAR; }
			set {globalRecord.CURR_YEAR = value; DefaultBroker.Persist(globalRecord);}
		}

		public static int currentWeek
		{
			get {return globalRecord.CURR_WEEK;}
			set {globalRecord.CURR_WEEK = value; DefaultBroker.Persist(globalRecord);}
		}

		/// <summary>
		/// Key of the single GLOBALS row that the static constructor loads or creates.
		/// </summary>
		public static string magicGUID
		{
			get {return "ocAdrta.wo.lrr^t=.btttnenaomf";}
		}

		//////////////reflection stuff
		public static IList searchForMultiple(string tableName, string [] fields, string [] vals, bool getOnlyActive)
		{
			Type tableType = Type.GetType("Cyroza.Database."+tableName);
			ConstructorInfo ctorInfo = null;
			Type [] ctorParamTypes = null;
			Persistent blankItem = null;
			object [] twoParamConstArgs = new object [2]{"",""};
			object [] oneParamConstArgs = new object [1]{""};
			object [] zeroParamConstArgs = new object [0]{};
			ctorParamTypes = new Type [2]{typeof(string),typeof(string)};
			ctorInfo = tableType.GetConstructor(ctorParamTypes);
			if(ctorInfo != null)
				blankItem = (Persistent)ctorInfo.Invoke(twoParamConstArgs);
			else
			{
				ctorParamTypes = new Type [1]{typeof(string)};
				ctorInfo = tableType.GetConstructor(ctorParamTypes);
				if(ctorInfo != null)
					blankItem = (Persistent)ctorInfo.Invoke(oneParamConstArgs);
				else
				{
					ctorInfo = tableType.GetConstructor(Type.EmptyTypes);
					if(ctorInfo != null)
						blankItem = (Persistent)ctorInfo.Invoke(zeroParamConstArgs);
					else
					{
						MessageBox.Show("Error! No constructor exists for the type \""+tableName+"\" that takes 2, 1, or zero strings as parameters");
						return null;
					}
				}
			}

			/*lookup statement*/
			string lookupStmt = "select * from "+tableName+" ";
			string whereOrAnd = "where";
			for(int i=0;i<fields.Length;i++)
			{
				// Single quotes in a value are doubled. A null value concatenates as empty text
				// and gives like ''. LIKE wildcards in a value are passed through unchanged.
				lookupStmt += whereOrAnd+" "+fields[i]+" like '"+(vals[i] == null ? null : vals[i].Replace("'","''"))+"' ";
				whereOrAnd = "and";
			}

			if(getOnlyActive)
				lookupStmt += whereOrAnd+" IS_INACTIVE like '"+serializeBoolean(false)+"' ";
			lookupStmt += ";";
			SqlStatement stmt = new SqlStatement(DefaultBroker,Gentle.Framework.StatementType.Select,blankItem.SessionBroker.Provider.GetSqlFactory().GetCommand(),lookupStmt,tableType);
			return ObjectFactory.GetCollection(tableType,stmt.Execute());
		}

		/// <summary>
		/// Returns null when nothing matches and throws when more than one row matches, so a caller
		/// gets either exactly one row or null.
		/// </summary>
		public static Persistent searchForUnique(string tableName, string [] fields, string [] vals, bool getOnlyActive)
		{
			IList resultList = searchForMultiple(tableName, fields, vals,getOnlyActive);
			if(resultList.Count == 0)
				return null;
			if(resultList.Count > 1)
				throw new Exception("Error! More than one records exist in search.");
			return (Persistent)resultList[0];
		}

		/// <summary>
		/// Each match is an alphanumeric run, with the commas or spaces before it skipped. For
		/// example, "1a, 2b 3" gives the captures "1a", "2b" and "3".
		/// </summary>
		public static string RegexSyllabusItems
		{
			get { return @"[, ]*([0-9a-zA-Z]+)"; }
		}

		/// <summary>
		/// Centres str horizontally between startX and endX. For example, startX 100, endX 160 and
		/// a text width of 20 give x = 100 + (60 - 20)/2 = 120.
		/// </summary>
		private static void drawCenteredString (Graphics g, string str, Font fnt, float startX, float endX, float startY)
		{
			g.DrawString(str, fnt, Brushes.Black, new PointF(startX+((endX-startX)-g.MeasureString(str,fnt).Width)/2,startY));
		}
		/// <summary>
		/// Same centring, but the text's bottom sits on startY + rowHeight, so labels drawn with
		/// different fonts share a baseline row.
		/// </summary>
		private static void drawCenteredString (Graphics g, string str, Font fnt, float startX, float endX, float startY, float rowHeight)
		{
			g.DrawString(str, fnt, Brushes.Black, new PointF(startX+((endX-startX)-g.MeasureString(str,fnt).Width)/2,startY+rowHeight-g.MeasureString(str,fnt).Height));
		}

		/// <summary>
		/// Lays the page out from the top and bottom margins inward. It places the titles, then the
		/// footer labels, then sizes the table columns and fills rows until botY. attendance is
		/// indexed [student, day 0..4], reqsDone is indexed [student, requirement], and passes is
		/// indexed per student. Students beyond the rows that fit on the page are not drawn.
		/// </summary>
		public static void printRoster (Graphics g, Rectangle margins, string [] studentNames, string [] campsiteNames, bool [,] attendance, bool [,] reqsDone, bool [] passes, string [] requirementNames, string badgeName, string instructorName, string timeslot, int weekNum, int yearNum, int numPass, int numPart, string longestReqName, int firstDay)
		{
			Font bold10 = new Font("Arial",10,FontStyle.Bold);
			Font dataRegular = new Font("Arial",10,FontStyle.Regular);

			float topY = 0, botY = 0;

			// The row height is 12% taller than text containing an ascender and a descender.
			float tableRowHeight = 1.12f*g.MeasureString("Gy",bold10).Height;
			// Wide enough for the largest row number; for example, 12 students gives "88.".
			float numberColWidth = g.MeasureString(new String('8',studentNames.Length.ToString().Length)+".",bold10).Width;

			string label_badgeName = "BADGE: "+badgeName;
			string label_instructorName = "INSTRUCTOR: "+instructorName;
			string label_pagenums = "PAGE: 1 OF 1";
			string label_timeslot = "TIME: "+timeslot;
			string label_weeknum = "WEEK: "+weekNum;
			string label_yearnum = "YEAR: "+yearNum;
			string label_numpass = "PASS: "+numPass;
			string label_numpart = "PARTIAL: "+numPart;

			/*title*/
			float heightOfTitle;
			heightOfTitle = g.MeasureString("Pinecrest Summer Camp", new Font("Script MT Bold",26)).Height;
			SizeF sizeOfTitle2 = g.MeasureString("Merit Badge Roster", new Font("Arial",16,FontStyle.Bold));

			float t1TopY = margins.Top + (0.2f)*heightOfTitle;
			topY = t1TopY + 1.1f*heightOfTitle;

			float t1LeftX = 45+margins.Left;
			float t2LeftX = (margins.Right-(18+sizeOfTitle2.Width));
			float tTopY = margins.Top;

			g.DrawString("Pinecrest Summer Camp", new Font("Script MT Bold",26), Brushes.Black, new PointF(t1LeftX,t1TopY));
			g.DrawString("Merit Badge Roster", new Font("Arial",16,FontStyle.Bold), Brushes.Black, new PointF(t2LeftX,tTopY));

			float rowHeight = g.MeasureString("BADGE",bold10).Height;
			// Reserves 5.5 text rows above the bottom margin for the two label rows, placed 2 and
			// 4.5 rows below botY.
			botY = margins.Bottom - 5.5f*rowHeight;
			float labelRow1Y = botY+2.0f*rowHeight;
			float labelRow2Y = labelRow1Y + 2.5f*rowHeight;

			float labelsLeftX = numberColWidth+margins.Left;
			float passLabelX = margins.Right - g.MeasureString(label_numpass,dataRegular).Width;
			float partLabelX = margins.Right - g.MeasureString(label_numpart,dataRegular).Width;
			float rightmostValue = System.Math.Min(passLabelX,partLabelX);
			float dataValuePlaceX = System.Math.Max(g.MeasureString(label_pagenums,dataRegular).Width,g.MeasureString(label_timeslot,dataRegular).Width);
			float dataLabelPlaceX = System.Math.Max(g.MeasureString(label_weeknum,dataRegular).Width,g.MeasureString(label_yearnum,dataRegular).Width);
			// The space left between the first label column and the PASS/PARTIAL labels is shared
			// out: 40% goes before the second column and 20% before the third.
			float availableWidth = rightmostValue-labelsLeftX-dataValuePlaceX-dataLabelPlaceX;
			float secondColLeftX = labelsLeftX+dataValuePlaceX+.4f*availableWidth;
			float thirdColLeftX = secondColLeftX+dataLabelPlaceX+.2f*availableWidth;

			/*labels*/
			g.DrawString(label_badgeName,bold10,Brushes.Black,labelsLeftX,labelRow1Y);
			g.DrawString(label_instructorName,bold10,Brushes.Black,labelsLeftX,labelRow2Y);
			
			/*data*/
			g.DrawString(label_pagenums,bold10,Brushes.Black,secondColLeftX,labelRow1Y);
			g.DrawString(label_timeslot,bold10,Brushes.Black,secondColLeftX,labelRow2Y);
			g.DrawString(label_weeknum,bold10,Brushes.Black,thirdColLeftX,labelRow1Y);
			g.DrawString(label_yearnum,bold10,Brushes.Black,thirdColLeftX,labelRow2Y);
			g.DrawString(label_numpass,bold10,Brushes.Black,passLabelX,labelRow1Y);
			g.DrawString(label_numpart,bold10,Brushes.Black,partLabelX,labelRow2Y);

			/*time to define visual elements of report*/
			Pen plainblack1 = new Pen(Brushes.Black, 1.0F);

			//titles all in one row (only right-justified title does not fit cols)
			int space_size = 6;
			// The name column is as wide as the widest student name or "Name", plus six underscore
			// widths of padding.
			float nameColTitleWidth = g.MeasureString("Name"+new String('_',space_size),bold10).Width;
			foreach(string s in studentNames)
				nameColTitleWidth = System.Math.Max(nameColTitleWidth, g.MeasureString(s+new String('_',space_size),dataRegular).Width);
			float campsiteColTitleWidth;

			space_size = 1;
			campsiteColTitleWidth = g.MeasureString("Site"+new String('_',space_size),bold10).Width;
			campsiteColTitleWidth = System.Math.Max(campsiteColTitleWidth,g.MeasureString("WW"+new String('_',space_size),dataRegular).Width);//for the sake of left justifying candidates

			float nameColEnd = nameColTitleWidth+labelsLeftX;
			float campsiteColEnd = campsiteColTitleWidth+nameColEnd;

			//req width dependencies
			float reqWidths = System.Math.Max(tableRowHeight,g.MeasureString(longestReqName,bold10).Width);
			float [] reqLeftsX = new float [5];
			for(int i=0;i<5;i++)
				reqLeftsX[i] = campsiteColEnd+reqWidths*i;
			float rightmostReqX = reqLeftsX[4]+reqWidths;

			//title width dependencies
			space_size = 2;
			float passWidth = g.MeasureString("Pass"+new String('_',space_size),bold10).Width;	
			passWidth = System.Math.Max(passWidth,g.MeasureString("Part."+new String('_',space_size),bold10).Width);
			// Fits as many whole requirement columns as possible before two Pass/Part columns. The
			// Pass/Part width is then widened to use the remainder. For example, Right 800,
			// passWidth 40, rightmostReqX 500 and reqWidths 30 give (800-80-500)/30 = 7 columns,
			// and passWidth becomes (800-710)/2 = 45.
			int numberOfReqCols = (int)((margins.Right-2.0f*passWidth-rightmostReqX)/reqWidths);
			passWidth = (margins.Right-(numberOfReqCols*reqWidths+rightmostReqX))/2;
			float partLeftX = margins.Right - passWidth;
			float passLeftX = partLeftX - passWidth;

			/*shadows*/
			//horizontal (by row)
			g.FillRectangle(Brushes.Gray,margins.Left,topY+tableRowHeight,labelsLeftX-margins.Left,tableRowHeight);
			g.FillRectangle(Brushes.Gray,labelsLeftX,topY+tableRowHeight,nameColEnd-labelsLeftX,tableRowHeight);
			g.FillRectangle(Brushes.Gray,nameColEnd,topY+tableRowHeight,campsiteColEnd-nameColEnd,tableRowHeight);
			g.FillRectangle(Brushes.Gray,passLeftX,topY+tableRowHeight,partLeftX-passLeftX,tableRowHeight);
			g.FillRectangle(Brushes.Gray,partLeftX,topY+tableRowHeight,margins.Right-partLeftX,tableRowHeight);
			// Days before firstDay are shaded across all student rows. The attendance loop below
			// skips them, so they get no crosses.
			int daysToPrint = System.Math.Min(firstDay,5);
			if (daysToPrint != 0)
				g.FillRectangle(Brushes.Gray,campsiteColEnd,topY+(2f*tableRowHeight),daysToPrint*reqWidths,studentNames.Length*tableRowHeight);

			/*first row titles*/
			g.DrawString("Name",bold10,Brushes.Black,new PointF(labelsLeftX,topY+tableRowHeight-g.MeasureString("Name",dataRegular).Height));//offset because of bold
			drawCenteredString(g,"Site",bold10,nameColEnd,campsiteColEnd,topY,tableRowHeight);
			drawCenteredString(g,"ATTENDANCE",bold10,campsiteColEnd,rightmostReqX,topY,tableRowHeight);
			drawCenteredString(g,"REQUIREMENTS",bold10,rightmostReqX,passLeftX,topY,tableRowHeight);
			drawCenteredString(g,"Pass",bold10,passLeftX,partLeftX,topY,tableRowHeight);
			drawCenteredString(g,"Part.",bold10,partLeftX,margins.Right,topY,tableRowHeight);

			g.DrawLine(plainblack1,margins.Left,topY,margins.Left+margins.Width,topY);

			topY += tableRowHeight;
			g.DrawLine(plainblack1,margins.Left,topY,margins.Left+margins.Width,topY);
			topY += tableRowHeight;
			g.DrawLine(plainblack1,margins.Left,topY,margins.Left+margins.Width,topY);

			// Only whole rows that fit above botY are counted. tableBottomY is the lower edge of
			// the last of them.
			int numberOfEntries = (int)((botY-topY)/tableRowHeight);
			float tableBottomY = (topY+(numberOfEntries*tableRowHeight));
			float secondRowTopY = topY - tableRowHeight;
			float firstRowTopY = secondRowTopY-tableRowHeight;

			// Every fitted requirement column gets a grid line, but only the first numberOfReqs
			// get a label; later requirementNames are not printed.
			int numberOfReqs = System.Math.Min(numberOfReqCols,requirementNames.Length);
			for(int i=0;i<numberOfReqCols;i++)
			{
				float reqPlaceX = rightmostReqX+i*reqWidths;
				
				//draw lines the lengths of the whole table
				g.DrawLine(plainblack1,reqPlaceX,secondRowTopY,reqPlaceX,tableBottomY);

				//print requirement #
				if(i<numberOfReqs)
				{
					string currLabel = requirementNames[i];
					SizeF currDims = g.MeasureString(currLabel,dataRegular);
					float labelYStart = topY-currDims.Height;
					float labelXStart = reqPlaceX +(reqWidths-currDims.Width)/2;
					g.DrawString(currLabel,dataRegular,Brushes.Black,new PointF(labelXStart,labelYStart));
				}
			}

			g.DrawLine(plainblack1,margins.Left,firstRowTopY,margins.Left,tableBottomY);
			g.DrawLine(plainblack1,margins.Right,firstRowTopY,margins.Right,tableBottomY);
			g.DrawLine(plainblack1,labelsLeftX,firstRowTopY,labelsLeftX,tableBottomY);
			g.DrawLine(plainblack1,nameColEnd,firstRowTopY,nameColEnd,tableBottomY);
			for(int i=0;i<5;i++)
			{
				float y_loc = secondRowTopY+tableRowHeight-g.MeasureString(DayInitials[i],dataRegular).Height;
				if(i==0)
					g.DrawLine(plainblack1,reqLeftsX[i],firstRowTopY,reqLeftsX[i],tableBottomY);
				else
					g.DrawLine(plainblack1,reqLeftsX[i],secondRowTopY,reqLeftsX[i],tableBottomY);
				drawCenteredString(g,DayInitials[i],dataRegular, reqLeftsX[i],reqLeftsX[i]+reqWidths,y_loc);
				g.DrawLine(plainblack1,reqLeftsX[i],secondRowTopY,reqLeftsX[i],tableBottomY);
			}
			// A 2-pixel line separates the attendance block from the requirements block.
			g.DrawLine(new Pen(Brushes.Black, 2.0F),rightmostReqX,firstRowTopY,rightmostReqX,tableBottomY);
			g.DrawLine(plainblack1,passLeftX,firstRowTopY,passLeftX,tableBottomY);
			g.DrawLine(plainblack1,partLeftX,firstRowTopY,partLeftX,tableBottomY);

			/*second row labels*/
			int numberOfStudents = System.Math.Min(numberOfEntries,studentNames.Length); 
			// Runs once more than numberOfEntries so the bottom border of the last row is drawn.
			// Only rows below numberOfStudents get data.
			for(int i=0;i<=numberOfEntries;i++)
			{
				float y_loc = topY+i*tableRowHeight;
				g.DrawLine(plainblack1,margins.Left,y_loc,margins.Left+margins.Width,y_loc);

				if(i<numberOfStudents)
				{
					string currLabel = (i+1)+".";
					SizeF currDims = g.MeasureString(currLabel,dataRegular,int.MaxValue);
					float labelYStart = y_loc + tableRowHeight-currDims.Height;
					g.DrawString(currLabel,dataRegular,Brushes.Black,new PointF(labelsLeftX-currDims.Width,labelYStart));
					g.DrawString(studentNames[i],dataRegular,Brushes.Black,new PointF(labelsLeftX,labelYStart));
					drawCenteredString(g,campsiteNames[i],dataRegular,nameColEnd,campsiteColEnd,labelYStart);
					SizeF boxSize = new SizeF(reqWidths,tableRowHeight);
					for(int j=0;j<5;j++)
					{
						if(j<firstDay) continue;
						if(attendance[i,j])
							drawCross(g,plainblack1,reqLeftsX[j],y_loc,boxSize);
					}
					for(int j=0;j<numberOfReqs;j++)
						if(reqsDone[i,j])
							drawCross(g,plainblack1,rightmostReqX+(j*reqWidths),y_loc,boxSize);					
					float passSpecificLoc = partLeftX;
					// Each printed student gets one cross in either the Pass column or the Part.
					// column, depending on passes[i].
					if(passes[i])
						passSpecificLoc = passLeftX;
					drawCross(g,plainblack1,passSpecificLoc,y_loc,new SizeF(passWidth,tableRowHeight));
				}
			}
		}

		/// <summary>
		/// Draws both diagonals of the box whose top-left corner is (startX, startY), forming an X.
		/// </summary>
		private static void drawCross(Graphics g, Pen pen, float startX, float startY, SizeF boxSize)
		{
			g.DrawLine(pen, startX, startY, startX+boxSize.Width, startY+boxSize.Height);
			g.DrawLine(pen, startX+boxSize.Width, startY, startX, startY+boxSize.Height);
		}

		/// <summary>
		/// Passes the arguments to SecureLayer.hashPass and returns its result unchanged.
		/// </summary>
		public static string hashPass(string userGUID, string userID, string currPass)
		{
			return Cyroza.SecureLayer.SecureLayer.hashPass(userGUID,userID,currPass);
		}
	}
}
