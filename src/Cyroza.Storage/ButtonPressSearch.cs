namespace Cyroza.Storage {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Cyroza.Forms;
    using Cyroza.Middleware;

    /// <summary>
    /// Summary description for ButtonPressSearch.
    /// </summary>
    public class ButtonPressSearch : System.Windows.Forms.UserControl {
        /// <summary>
        /// Looks up the classes that match one button's text; one is given per row.
        /// </summary>
        public delegate ArrayList ClassesByTopicRetriever(string searchVal);
        public delegate void SearchUpdateHandler();
        private SearchUpdateHandler SearchUpdate = null;

        /// <summary>
        /// Raised once after every check change, class add and class removal, so a caller can
        /// refresh its results.
        /// </summary>
        public event SearchUpdateHandler UpdateAfterSearch {
            add { SearchUpdate += value; }
            remove { SearchUpdate -= value; }
        }

        /// <summary>
        /// Indexed by row ID, with null in any unused slot. Holds ButtonRow structs boxed, so a
        /// changed copy has to be stored back.
        /// </summary>
        private ArrayList rows;
        private ClassLookup classBundle;

        private Hashtable matchedClasses_i;
        public Hashtable MatchedClasses { get { return matchedClasses_i; } }


        /// <summary>
        /// A value type: changing btnNextX on a copy doesn't reach the stored row. The panel and
        /// the table are shared references.
        /// </summary>
        struct ButtonRow {
            public Panel buttonsPanel;
            public Label rowText;
            public int btnNextX;
            public int btnY;
            public Hashtable buttonsByText;
            public ClassesByTopicRetriever getSearchClasses;

            /// <summary>
            /// Lays the buttons out left to right from x = 0, so btnNextX ends as the row's total
            /// width. A repeated text in btnTextList makes Hashtable.Add throw.
            /// </summary>
            public ButtonRow(Panel btnPanel, string text, int rowY, int rowID, ArrayList btnTextList, ClassesByTopicRetriever searchFor, Graphics g, EventHandler aBtnClick) {
                buttonsPanel = btnPanel;
                rowText = new Label();
                rowText.Text = text;

                btnNextX = 0;
                btnY = rowY;
                buttonsByText = new Hashtable();
                getSearchClasses = searchFor;

                foreach (string btnText in btnTextList) {
                    SearcherCheckBox btn = new SearcherCheckBox(btnText, btnNextX, rowID, g);
                    btn.Click += aBtnClick;
                    buttonsByText.Add(btnText, btn);
                    buttonsPanel.Controls.Add(btn);
                    btnNextX += btn.Width;
                }

                // textEl should be 100 wide by 23 high
                rowText.Size = new Size(100, 23);

                rowText.Font = Utility.fontLabelText;
                rowText.Location = new Point(0, btnY);

                // btnPanel is 720 wide by 23 high
                buttonsPanel.Size = new Size(720, 23);
                // The label takes x 0 to 100 and the buttons start at 104, leaving a 4 px gap.
                buttonsPanel.Location = new Point(104, btnY);
            }
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Row y is rowID * 24. Rows 0 to 4 sit at y 0 to 96, inside the 136 px high control.
        /// </summary>
        private int pnlRowHeight = 24;

        public ButtonPressSearch() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // init vars
            rows = new ArrayList();
            matchedClasses_i = new Hashtable();
            // There is one flag slot per catIDs value, so every row ID given to addRow must be
            // below that count.
            classBundle = new ClassLookup(ClassSearcher.SEARCH_THRESHHOLD, Enum.GetValues(typeof(ClassSearcher.catIDs)).Length);

            // rowIDs are hard-coded; could instead determine size of search columns in db
            // and set up rows dynamically...that'd be cool for flexibility
            // instead we've defined enum in ClassSerarcher class (catIDs).
            // at least one enum entry must be defined alongside each call to addRow
            addRow((int)ClassSearcher.catIDs.COURSE, "Course:", Utility.getSearchCourses(), new ClassesByTopicRetriever(Classes.searchForCourse));
            // Rows may be added in any order, because addRow pads the list with nulls up to the
            // row ID.
            addRow((int)ClassSearcher.catIDs.TEACHER, "Teacher:", Utility.getSearchTeachers(), new ClassesByTopicRetriever(Classes.searchForTeacher));
            addRow((int)ClassSearcher.catIDs.YEAR, "Year:", Utility.getSearchYears(), new ClassesByTopicRetriever(Classes.searchForYear));
            addRow((int)ClassSearcher.catIDs.WEEK, "Week:", Utility.getSearchWeeks(), new ClassesByTopicRetriever(Classes.searchForWeek));
            addRow((int)ClassSearcher.catIDs.TIMESLOT, "Timeslot:", Utility.getSearchTimeslots(), new ClassesByTopicRetriever(Classes.searchForTimeslot));
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            // 
            // ButtonPressSearch
            // 
            this.Name = "ButtonPressSearch";
            this.Size = new System.Drawing.Size(856, 136);
        }
        #endregion

        /// <summary>
        /// Adds a row of buttons to the panel.
        /// </summary>
        /// <param name="rowID">Unique ID for this row.</param>
        /// <param name="rowTitle">Row's title.</param>
        /// <param name="searchOptions">The text that shows up on the buttons.</param>
        /// <param name="getSearchClasses">Looks up the classes matching a button's text.</param>
        public void addRow(int rowID, string rowTitle, ArrayList searchOptions, ClassesByTopicRetriever getSearchClasses) {
            while (rows.Count <= rowID) rows.Add(null);
            // The graphics object is used only to measure button text, and it is disposed once the
            // row is built.
            Graphics g = CreateGraphics();
            ButtonRow toInsert = new ButtonRow(
                new Panel(), rowTitle, rowID * pnlRowHeight, rowID, searchOptions,
                getSearchClasses, g, new EventHandler(anyButtonClicked));
            g.Dispose();

            // Adding a row ID that already exists replaces the stored row.
            rows[rowID] = toInsert;

            Controls.Add(toInsert.rowText);
            Controls.Add(toInsert.buttonsPanel);
        }

        private void anyButtonClicked(object sender, EventArgs e) {
            SearcherCheckBox thisSearcher = (SearcherCheckBox)sender;

            // An empty list means the classes haven't been looked up yet, so the lookup runs on
            // the first click. It runs again while the list stays empty.
            if (thisSearcher.MatchedClasses == null || thisSearcher.MatchedClasses.Count == 0)
                thisSearcher.MatchedClasses = ((ButtonRow)rows[thisSearcher.RowID]).getSearchClasses(thisSearcher.Text);

            // once we've got our classes, all of them need to be incremented
            foreach (Classes c in thisSearcher.MatchedClasses) {
                // The box has already toggled when Click fires, so Checked is the new state.
                // Checking adds one per matched class for this row and unchecking takes it away.
                if (thisSearcher.Checked) classBundle.incClass(c, thisSearcher.RowID, ref matchedClasses_i);
                else classBundle.decClass(c, thisSearcher.RowID, ref matchedClasses_i);
            }

            if (SearchUpdate != null) SearchUpdate();
        }

        public void AddClass(Classes newClass) {
            // Stops at the first null row, so the rows must fill IDs from 0 without gaps.
            for (int i = 0; i < rows.Count; i++) {
                if (rows[i] == null) return;
                // This class's text for row i is also the key of the button it belongs under.
                string currSearchable = newClass.genSearchString(i);

                ButtonRow currRow = (ButtonRow)rows[i];

                SearcherCheckBox currCheck = (SearcherCheckBox)currRow.buttonsByText[currSearchable];
                // A new button starts unchecked, so the class isn't counted until it is clicked.
                if (currCheck != null) {
                    // if the button already exists, add to our list (an unclicked button looks its list up on its first click)
                    if (currCheck.MatchedClasses.Count > 0) currCheck.MatchedClasses.Add(newClass);

                    // update matches if currently checked
                    if (currCheck.Checked) classBundle.incClass(newClass, i, ref matchedClasses_i);
                }
                else {
                    // if the button doesn't exist in the panel, add it...
                    Graphics g = CreateGraphics();
                    SearcherCheckBox newBtn = new SearcherCheckBox(currSearchable, currRow.btnNextX, i, g);
                    g.Dispose();
                    newBtn.Click += new EventHandler(this.anyButtonClicked);
                    currRow.buttonsByText.Add(currSearchable, newBtn);
                    currRow.buttonsPanel.Controls.Add(newBtn);
                    currRow.btnNextX += newBtn.Width;
                    // Stores the copy back so the next new button starts after this one.
                    rows[i] = currRow;
                }
            }
            if (SearchUpdate != null) SearchUpdate();
        }

        public void RemClass(Classes delClass) {
            for (int i = 0; i < rows.Count; i++) {
                if (rows[i] == null) return;
                string currSearchable = delClass.genSearchString(i);

                ButtonRow currRow = (ButtonRow)rows[i];

                // Throws if no button has this class's text.
                SearcherCheckBox currCheck = ((SearcherCheckBox)currRow.buttonsByText[currSearchable]);

                // an unclicked button looks its classes up first, so that an empty list means no class is left
                if (currCheck.MatchedClasses.Count == 0) currCheck.MatchedClasses = currRow.getSearchClasses(currSearchable);

                // remove the class from our list
                for (int j = currCheck.MatchedClasses.Count - 1; j >= 0; j--)
                    if (((Classes)currCheck.MatchedClasses[j]).generalInfo.CLASS_ID == delClass.generalInfo.CLASS_ID) currCheck.MatchedClasses.RemoveAt(j);

                // if after this deletion, there are no matches left, remove button
                if (currCheck.MatchedClasses.Count == 0) {
                    // Assumes the panel's control order is left-to-right order, which holds
                    // because buttons are only appended.
                    int indexOfChk = currRow.buttonsPanel.Controls.IndexOf(currCheck);
                    currRow.buttonsPanel.Controls.Remove(currCheck);
                    currRow.buttonsByText.Remove(currSearchable);
                    // Moves every later button left to close the gap. With widths 40, 50, 60 at x
                    // 0, 40, 90, removing the middle one puts the last at x 40 and btnNextX at
                    // 100.
                    currRow.btnNextX = currCheck.Location.X;

                    // go through each control, shift left 'deleted width' pixels
                    for (int j = indexOfChk; j < currRow.buttonsPanel.Controls.Count; j++) {
                        Control currCtrl = currRow.buttonsPanel.Controls[j];
                        currCtrl.Location = new Point(currRow.btnNextX, currCtrl.Location.Y);
                        currRow.btnNextX += currCtrl.Width;
                    }
                    rows[i] = currRow;
                }
            }
            // Drops all of the class's counts, whichever of its buttons were checked.
            classBundle.remClass(delClass, ref matchedClasses_i);
            if (SearchUpdate != null) SearchUpdate();
        }

        /// <summary>
        /// Checks a row.  ie, every col (*every col) on given row
        /// ID is simulateClicked, simulating a press with all checks
        /// filled.
        /// </summary>
        /// <param name="rowID"></param>
        public void checkRow(int rowID) {
            // Throws if rowID is at or past the end of the row list; a null slot is ignored.
            if (rows[rowID] == null) return;
            ButtonRow r = (ButtonRow)rows[rowID];
            foreach (string key in r.buttonsByText.Keys) {
                SearcherCheckBox curr = (SearcherCheckBox)r.buttonsByText[key];
                // Setting Checked in code doesn't raise Click, so the handler is called directly.
                // Skipping boxes that are already checked keeps a class from being counted twice.
                if (!curr.Checked) {
                    curr.Checked = true;
                    anyButtonClicked(curr, null);
                }
            }
        }

        /// <summary>
        /// Leaves only the button with this text checked, then sends each change through the
        /// handler so the counts stay balanced. If no button has the text, the row just ends up
        /// unchecked.
        /// </summary>
        public void checkOneItem(int rowID, string buttonText) {
            if (rows[rowID] == null) return;
            ButtonRow r = (ButtonRow)rows[rowID];
            foreach (string key in r.buttonsByText.Keys) {
                SearcherCheckBox curr = (SearcherCheckBox)r.buttonsByText[key];
                if (curr.Text.Equals(buttonText)) {
                    if (!curr.Checked) {
                        curr.Checked = true;
                        anyButtonClicked(curr, null);
                    }
                }
                else if (curr.Checked) {
                    curr.Checked = false;
                    anyButtonClicked(curr, null);
                }
            }

        }

        /// <summary>
        /// Removes all checks, runs anyButtonClicked for all
        /// rows that were checked.
        /// </summary>
        public void removeAllChecks() {
            // Each unchecked button raises the update event once, so listeners may refresh several
            // times.
            foreach (ButtonRow r in rows) {
                foreach (string key in r.buttonsByText.Keys) {
                    SearcherCheckBox curr = (SearcherCheckBox)r.buttonsByText[key];
                    if (curr.Checked) {
                        curr.Checked = false;
                        anyButtonClicked(curr, null);
                    }
                }
            }
        }
    }
}
