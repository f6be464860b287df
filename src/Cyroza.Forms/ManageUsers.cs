/*
 * Shows every staff record as one editable row in a scrolling panel, and writes edits back through
 * the default broker one row at a time. ManageUsers_Load creates the parallel control lists and
 * column headers, and fillPanel rebuilds the rows from Staffman.getAllStaffmen("N_FAMILY"). Each
 * row handler finds its record through the index stored on the control that raised the event.
 * Edits, password changes and activation changes touch only in-memory records until the row's save
 * handler persists them. A status pair is set to changed on edits and to okay after a rebuild or a
 * save, and is passed to updateDBStat when it changes or when the control is shown.
 */
using System;
using System.Collections;

using Cyroza.SecureLayer;

using Cyroza.Database;
using Cyroza.Middleware;
using Cyroza.Storage;

namespace Cyroza.Forms
{
	/// <summary>
	/// Keeps the shown users and their row controls in parallel ArrayLists. Position x in each list
	/// belongs to allUsers[x], and the indexed controls in row x carry x, so the lists must be
	/// rebuilt together and never reordered.
	/// </summary>
	public class ManageUsers : Cyroza.Forms.CyroZaControl
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button addUser;
		
		/// <summary>
		/// Status kind and message last sent to updateDBStat, kept so ShowControl can send them
		/// again when the control reappears.
		/// </summary>
		private MainMenu.DB_STATUS lastStatus;
		private string lastMessage;

		private ArrayList allUsers;
		private ArrayList activeBoxes;
		private ArrayList userNames;
		private ArrayList loginPWButtons;
		private ArrayList firstNames, nickNames, middleNames, lastNames;
		private ArrayList userRoles;
		private ArrayList saveButtons;

		/// <summary>
		/// Per row, the password hash that a save will write: the stored LOGIN_PASSWORD at load, an
		/// empty string for an added user, or a new hash from loginPWButtonClicked.
		/// </summary>
		private ArrayList currentLoginPWs;
		/// <summary>
		/// Per row, the first name as last seen by firstNameLostFocus, used to tell a real edit
		/// from a mere focus change.
		/// </summary>
		private ArrayList currentFirstNames;

		/// <summary>
		/// When set, the next ShowControl reloads and rebuilds the rows, then clears the flag.
		/// </summary>
		private bool newLogin;
		public bool nLogin
		{
			get { return newLogin; }
			set { newLogin = value; }
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ManageUsers()
		{
			// This call is required by the Win Form Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.Location = new System.Drawing.Point(0, 20);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(850, 569);
			this.panel1.TabIndex = 0;
			// 
			// ManageUsers
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1});
			this.Name = "ManageUsers";
			this.Size = new System.Drawing.Size(1024, 645);
			this.Load += new System.EventHandler(this.ManageUsers_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Rebuilds the rows only when nLogin is set, and in every case sends the stored status
		/// again.
		/// </summary>
		public override void ShowControl(Staffman currUser)
		{
			base.ShowControl(currUser);

			if (newLogin)
			{
				allUsers.Clear();
				allUsers = Staffman.getAllStaffmen("N_FAMILY");
				fillPanel();
				newLogin = false;
			}

			checkAndUpdateDB();
		}

		/// <summary>
		/// Marks the status as uncertain; it reaches updateDBStat on the next ShowControl or status
		/// change.
		/// </summary>
		public override void ClearContents()
		{
			lastStatus = MainMenu.DB_STATUS.INDEX_DB_UNSURE;
			lastMessage = Utility.dbUncertain;
		}

		private void checkAndUpdateDB()
		{
			updateDBStat(lastStatus, lastMessage);
		}

		/// <summary>
		/// Called after edits in the rows so the status reports unsaved changes.
		/// </summary>
		private void invalidateDB()
		{
			lastStatus = MainMenu.DB_STATUS.INDEX_DB_CHANGED;
			lastMessage = Utility.dbChanged;

			checkAndUpdateDB();
		}

		private void validateDB()
		{
			lastStatus = MainMenu.DB_STATUS.INDEX_DB_OKAY;
			lastMessage = Utility.dbOkay;
			
			checkAndUpdateDB();
		}

		/// <summary>
		/// Disposes and recreates all row controls from a fresh user list. Every parallel list is
		/// cleared first, so row indexes restart at 0 and match the new allUsers.
		/// </summary>
		private void fillPanel()
		{
			// Disposing a child control removes it from panel1.Controls, so the count falls on
			// each pass and the loop ends.
			while (panel1.Controls.Count > 0)
				panel1.Controls[0].Dispose();
			panel1.Controls.Clear();

			activeBoxes.Clear();
			userNames.Clear();
			loginPWButtons.Clear();
			firstNames.Clear();
			nickNames.Clear();
			middleNames.Clear();
			lastNames.Clear();
			userRoles.Clear();
			saveButtons.Clear();

			currentLoginPWs.Clear();
			currentFirstNames.Clear();

			allUsers = Staffman.getAllStaffmen("N_FAMILY");

			for (int x=0; x<allUsers.Count; x++)
			{
				ExtendedCheckBox box = new ExtendedCheckBox(x);
				box.Appearance = System.Windows.Forms.Appearance.Normal;
				// The check box shows the active state: it is checked only when IS_INACTIVE equals
				// the serialized false value. When it is unchecked, the other controls in the row
				// are disabled.
				if (((Staffman)allUsers[x]).generalInfo.IS_INACTIVE != Utility.serializeBoolean(false))
					box.Checked = false;
				else
					box.Checked = true;
				box.CheckedChanged += new EventHandler(activeBoxCheckedChanged);
				// Rows are 30 pixels apart, so row 3 sits at y 90 inside the scrolling panel.
				box.Location = new System.Drawing.Point(0, x*30);
				box.Size = new System.Drawing.Size(15, 15);
				panel1.Controls.AddRange(new System.Windows.Forms.CheckBox[] {box});
				activeBoxes.Add(box);

				System.Windows.Forms.Label nameLabel = new System.Windows.Forms.Label();
				nameLabel.Text = ((Staffman)allUsers[x]).generalInfo.N_USERNAME;
				nameLabel.Location = new System.Drawing.Point(20,x*30);
				nameLabel.Size = new System.Drawing.Size(70,30);
				if (!box.Checked)
					nameLabel.Enabled = false;
				panel1.Controls.AddRange(new System.Windows.Forms.Label[] {nameLabel});
				userNames.Add(nameLabel);

				IndexedButton loginPWButton = new IndexedButton(x);
				loginPWButton.Click += new EventHandler(loginPWButtonClicked);
				loginPWButton.Location = new System.Drawing.Point(90, x*30);
				loginPWButton.Size = new System.Drawing.Size(115, 20);
				// Each row takes seven tab stops, 1 to 7 plus x*7. Row 2 gets 15 through 21, which
				// keeps the tab order row by row from left to right.
				loginPWButton.TabIndex = 1 + (x*7);
				loginPWButton.Text = "Change Password";
				if (!box.Checked)
					loginPWButton.Enabled = false;
				panel1.Controls.AddRange(new System.Windows.Forms.Button[] {loginPWButton});
				loginPWButtons.Add(loginPWButton);

				IndexedTextBox firstNameBox = new IndexedTextBox(x);
				firstNameBox.LostFocus += new EventHandler(firstNameLostFocus);
				firstNameBox.Text = ((Staffman)allUsers[x]).generalInfo.N_GIVEN;
				firstNameBox.Location = new System.Drawing.Point(220, x*30);
				firstNameBox.Size = new System.Drawing.Size(100, 30);
				firstNameBox.TabIndex = 2 + (x*7);
				if (!box.Checked)
					firstNameBox.Enabled = false;
				panel1.Controls.AddRange(new System.Windows.Forms.TextBox[] {firstNameBox});
				firstNames.Add(firstNameBox);

				System.Windows.Forms.TextBox nickNameBox = new System.Windows.Forms.TextBox();
				nickNameBox.LostFocus += new EventHandler(anyComponentLostFocus);
				nickNameBox.Text = ((Staffman)allUsers[x]).generalInfo.N_NICKNAME;
				nickNameBox.Location = new System.Drawing.Point(320, x*30);
				nickNameBox.Size = new System.Drawing.Size(100, 30);
				nickNameBox.TabIndex = 3 + (x*7);
				if (!box.Checked)
					nickNameBox.Enabled = false;
				panel1.Controls.AddRange(new System.Windows.Forms.TextBox[] {nickNameBox});
				nickNames.Add(nickNameBox);

				System.Windows.Forms.TextBox middleNameBox = new System.Windows.Forms.TextBox();
				middleNameBox.LostFocus += new EventHandler(anyComponentLostFocus);
				middleNameBox.Text = ((Staffman)allUsers[x]).generalInfo.N_MIDDLE;
				middleNameBox.Location = new System.Drawing.Point(420, x*30);
				middleNameBox.Size = new System.Drawing.Size(100, 30);
				middleNameBox.TabIndex = 4 + (x*7);
				if (!box.Checked)
					middleNameBox.Enabled = false;
				panel1.Controls.AddRange(new System.Windows.Forms.TextBox[] {middleNameBox});
				middleNames.Add(middleNameBox);

				System.Windows.Forms.TextBox lastNameBox = new System.Windows.Forms.TextBox();
				lastNameBox.LostFocus += new EventHandler(anyComponentLostFocus);
				lastNameBox.Text = ((Staffman)allUsers[x]).generalInfo.N_FAMILY;
				lastNameBox.Location = new System.Drawing.Point(520, x*30);
				lastNameBox.Size = new System.Drawing.Size(100, 30);
				lastNameBox.TabIndex = 5 + (x*7);
				if (!box.Checked)
					lastNameBox.Enabled = false;
				panel1.Controls.AddRange(new System.Windows.Forms.TextBox[] {lastNameBox});
				lastNames.Add(lastNameBox);

				System.Windows.Forms.ComboBox roleBox = new System.Windows.Forms.ComboBox();
				roleBox.SelectedIndexChanged += new EventHandler(anyCBChanged);
				roleBox.Items.AddRange(new Object[] {"Teacher", "Counselor", "Director", "Admin"});
				roleBox.Text = "(Roles)";
				// Setting SelectedIndex here raises SelectedIndexChanged and so invalidateDB; the
				// validateDB call at the end of the method resets the status once all rows are
				// built. A record matching no role keeps the "(Roles)" text with no selection.
				if (((Staffman)allUsers[x]).isTeacher())
					roleBox.SelectedIndex = 0;
				else if (((Staffman)allUsers[x]).isCounselor())
					roleBox.SelectedIndex = 1;
				else if (((Staffman)allUsers[x]).isDirector())
					roleBox.SelectedIndex = 2;
				else if (((Staffman)allUsers[x]).isAdmin())
					roleBox.SelectedIndex = 3;
				roleBox.Location = new System.Drawing.Point(620, x*30);
				roleBox.Size = new System.Drawing.Size(100, 30);
				roleBox.TabIndex = 6 + (x*7);
				if (!box.Checked)
					roleBox.Enabled = false;
				panel1.Controls.AddRange(new System.Windows.Forms.ComboBox[] {roleBox});
				userRoles.Add(roleBox);

				IndexedButton saveButton = new IndexedButton(x);
				saveButton.Click += new EventHandler(saveButtonClicked);
				saveButton.Location = new System.Drawing.Point(720, x*30);
				saveButton.Size = new System.Drawing.Size(100, 20);
				saveButton.TabIndex = 7 + (x*7);
				saveButton.Text = "Save Changes";
				if (!box.Checked)
					saveButton.Enabled = false;	
				panel1.Controls.AddRange(new System.Windows.Forms.Button[] {saveButton});
				saveButtons.Add(saveButton);

				// Appending "" turns a null field into an empty string, so later Equals and isVoid
				// calls receive a string.
				currentLoginPWs.Add(((Staffman)allUsers[x]).generalInfo.LOGIN_PASSWORD + "");
				currentFirstNames.Add(((Staffman)allUsers[x]).generalInfo.N_GIVEN + "");

				// Users other than Admin get limited role choices. Teacher and Counselor rows may
				// only be set to those two roles, the user's own Director or Admin row may go up
				// to Director, and any other Director or Admin row is fully disabled.
				if (currUser.generalInfo.USER_ROLE != "Admin")
				{
					if ( !(((Staffman)allUsers[x]).generalInfo.USER_ROLE == "Director" || 
						((Staffman)allUsers[x]).generalInfo.USER_ROLE == "Admin") )
					{
						// The shorter lists are prefixes of the full list, so saveButtonClicked's
						// mapping of indexes 0 to 3 still yields the matching role name.
						roleBox.Items.Clear();
						roleBox.Items.AddRange(new Object[] {"Teacher", "Counselor"});
					}	
					else
					{
						// Allow equivalent staffmen level user to modify their own information
						if (((Staffman)allUsers[x]).generalInfo.STAFFMAN == currUser.generalInfo.STAFFMAN)
						{
							roleBox.Items.Clear();
							roleBox.Items.AddRange(new Object[] {"Teacher", "Counselor", "Director"});
						}
						else
						{
							// Disabling the check box as well keeps this user from making the row
							// inactive.
							box.Enabled = false;
							nameLabel.Enabled = false;
							loginPWButton.Enabled = false;
							firstNameBox.Enabled = false;
							nickNameBox.Enabled = false;
							middleNameBox.Enabled = false;
							lastNameBox.Enabled = false;
							roleBox.Enabled = false;
							saveButton.Enabled = false;
						}
					}
					// the rebuilt list shows the user's current role again
					roleBox.SelectedItem = ((Staffman)allUsers[x]).generalInfo.USER_ROLE;
				}
			}

			// Resets the status to okay after the role boxes raised change events during the
			// build.
			validateDB();
		}

		/// <summary>
		/// Column headers go on the control itself at y 0, above panel1, which starts at y 20, so
		/// they stay put while the rows scroll.
		/// </summary>
		private void addColumnLabel(string theText, int xCoord)
		{
			System.Windows.Forms.Label label = new System.Windows.Forms.Label();
			label.Text = theText;
			label.Location = new System.Drawing.Point(xCoord, 0);
			label.Size = new System.Drawing.Size(100, 20);
			Controls.AddRange(new System.Windows.Forms.Label[] {label});
		}

		/// <summary>
		/// Counts the CLASS_TEACHER rows whose TEACHER_REF is the given staff ID and whose
		/// IS_INACTIVE matches the serialized false value. activeBoxCheckedChanged uses the count
		/// to block deactivating someone who still teaches.
		/// </summary>
		private int numClassesTaught(string userID)
		{
			// This instance only supplies its session broker's provider, from which the command
			// object for the statement is taken.
			CLASS_TEACHER ct = new CLASS_TEACHER("");
			// Doubling single quotes keeps an ID that contains one inside the quoted literal; for
			// example a'b becomes a''b.
			string safeUserID = (userID == null) ? null : userID.Replace("'", "''");
			string sql = "SELECT * FROM CLASS_TEACHER where TEACHER_REF = '" + safeUserID + 
				"' and IS_INACTIVE LIKE '" + Utility.serializeBoolean(false) + "';";
			Gentle.Framework.SqlStatement stmt = new Gentle.Framework.SqlStatement(
				Utility.DefaultBroker, 
				Gentle.Framework.StatementType.Select, 
				ct.SessionBroker.Provider.GetSqlFactory().GetCommand(), 
				sql, 
				typeof(CLASS_TEACHER)
				);

			// The number of returned rows is the result; zero means no active classes.
			return stmt.Execute().Rows.Count; 
		}

		/// <summary>
		/// Returns false when the name equals, case-sensitively, the username of any user from
		/// Staffman.getAllStaffmen() or the text of any row label.
		/// </summary>
		private bool isNewUserName(string userName)
		{
			ArrayList users = Staffman.getAllStaffmen();

			foreach (Staffman user in users)
				if (user.generalInfo.N_USERNAME.Equals(userName))
					return false;

			// Row labels also cover users added in this session, which are not in the database
			// until saved.
			for (int x=0; x<userNames.Count; x++)
				if (((System.Windows.Forms.Label)userNames[x]).Text.Equals(userName))
					return false;

			return true;
		}

		/// <summary>
		/// Creates the Add User button and the empty parallel lists. fillPanel and the row handlers
		/// depend on these lists, so this must run before the first rebuild; the rows themselves
		/// are built by ShowControl when nLogin is set.
		/// </summary>
		private void ManageUsers_Load(object sender, System.EventArgs e)
		{
			this.addUser = new System.Windows.Forms.Button();
			this.addUser.Click += new EventHandler(addUserButtonClicked);
			// At x 880 the button sits to the right of panel1, which is 850 wide.
			this.addUser.Location = new System.Drawing.Point(880, 0);
			this.addUser.Size = new System.Drawing.Size(100,20);
			this.addUser.TabIndex = 0;
			this.addUser.Text = "Add User";
			this.Controls.AddRange(new System.Windows.Forms.Button[] {this.addUser});

			allUsers = Staffman.getAllStaffmen("N_FAMILY");
			activeBoxes = new ArrayList();
			userNames = new ArrayList();
			loginPWButtons = new ArrayList();
			firstNames = new ArrayList();
			nickNames = new ArrayList();
			middleNames = new ArrayList();
			lastNames = new ArrayList();
			userRoles = new ArrayList();
			saveButtons = new ArrayList();

			currentLoginPWs = new ArrayList();
			currentFirstNames = new ArrayList();

			addColumnLabel("Username:", 20);
			addColumnLabel("First Name:", 220);
			addColumnLabel("Nickname:", 320);
			addColumnLabel("Middle Name:", 420);
			addColumnLabel("Last Name:", 520);
			addColumnLabel("User Role:", 620);
		}

		/// <summary>
		/// Asks for a username and, when it is non-empty and unused, appends a row for a new
		/// in-memory record with a new GUID as its ID. Nothing is stored until that row is saved.
		/// </summary>
		private void addUserButtonClicked(object sender, System.EventArgs e)
		{
			Taltadex.InputBoxResult userName = Taltadex.InputBox.Show("Please type in the new user's username.","New User");

			if(userName.ReturnCode == System.Windows.Forms.DialogResult.OK)
				if(userName.Text != "")
					if (isNewUserName(userName.Text))
					{
						// The new row's index is the count before the add, so it matches the row's
						// position in every parallel list.
						int x = allUsers.Count;
						// The row is placed 30 pixels below the last row's check box; for example,
						// it goes at y 120 after a last row at y 90.
						int yPos = ((ExtendedCheckBox)activeBoxes[x-1]).Location.Y + 30;
						Staffman newStaff = new Staffman(new STAFFMEN(System.Guid.NewGuid().ToString(), ""));
						newStaff.generalInfo = Staffman.generateSTAFFMEN();
						newStaff.generalInfo.N_USERNAME = userName.Text;
						allUsers.Add(newStaff);

						ExtendedCheckBox box = new ExtendedCheckBox(x);
						box.Appearance = System.Windows.Forms.Appearance.Normal;
						box.Checked = true;
						box.CheckedChanged += new EventHandler(activeBoxCheckedChanged);
						box.Location = new System.Drawing.Point(0, yPos);
						box.Size = new System.Drawing.Size(15, 15);
						panel1.Controls.AddRange(new System.Windows.Forms.CheckBox[] {box});
						activeBoxes.Add(box);

						System.Windows.Forms.Label nameLabel = new System.Windows.Forms.Label();
						nameLabel.Text = ((Staffman)allUsers[x]).generalInfo.N_USERNAME;
						nameLabel.Location = new System.Drawing.Point(20,yPos);
						nameLabel.Size = new System.Drawing.Size(70,30);
						panel1.Controls.AddRange(new System.Windows.Forms.Label[] {nameLabel});
						userNames.Add(nameLabel);

						IndexedButton loginPWButton = new IndexedButton(x);
						loginPWButton.Click += new EventHandler(loginPWButtonClicked);
						loginPWButton.Location = new System.Drawing.Point(90, yPos);
						loginPWButton.Size = new System.Drawing.Size(115, 20);
						loginPWButton.TabIndex = 1 + (x*7);
						loginPWButton.Text = "Change Password";
						panel1.Controls.AddRange(new System.Windows.Forms.Button[] {loginPWButton});
						loginPWButtons.Add(loginPWButton);

						IndexedTextBox firstNameBox = new IndexedTextBox(x);
						firstNameBox.LostFocus += new EventHandler(firstNameLostFocus);
						firstNameBox.Location = new System.Drawing.Point(220, yPos);
						firstNameBox.Size = new System.Drawing.Size(100, 30);
						firstNameBox.TabIndex = 2 + (x*7);
						panel1.Controls.AddRange(new System.Windows.Forms.TextBox[] {firstNameBox});
						firstNames.Add(firstNameBox);

						System.Windows.Forms.TextBox nickNameBox = new System.Windows.Forms.TextBox();
						nickNameBox.Location = new System.Drawing.Point(320, yPos);
						nickNameBox.Size = new System.Drawing.Size(100, 30);
						nickNameBox.TabIndex = 3 + (x*7);
						panel1.Controls.AddRange(new System.Windows.Forms.TextBox[] {nickNameBox});
						nickNames.Add(nickNameBox);

						System.Windows.Forms.TextBox middleNameBox = new System.Windows.Forms.TextBox();
						middleNameBox.Location = new System.Drawing.Point(420, yPos);
						middleNameBox.Size = new System.Drawing.Size(100, 30);
						middleNameBox.TabIndex = 4 + (x*7);
						panel1.Controls.AddRange(new System.Windows.Forms.TextBox[] {middleNameBox});
						middleNames.Add(middleNameBox);

						System.Windows.Forms.TextBox lastNameBox = new System.Windows.Forms.TextBox();
						lastNameBox.Location = new System.Drawing.Point(520, yPos);
						lastNameBox.Size = new System.Drawing.Size(100, 30);
						lastNameBox.TabIndex = 5 + (x*7);
						panel1.Controls.AddRange(new System.Windows.Forms.TextBox[] {lastNameBox});
						lastNames.Add(lastNameBox);

						System.Windows.Forms.ComboBox roleBox = new System.Windows.Forms.ComboBox();
						roleBox.Items.AddRange(new Object[] {"Teacher", "Counselor", "Director", "Admin"});
						roleBox.Text = "(Roles)";
						roleBox.Location = new System.Drawing.Point(620, yPos);
						roleBox.Size = new System.Drawing.Size(100, 30);
						roleBox.TabIndex = 6 + (x*7);
						panel1.Controls.AddRange(new System.Windows.Forms.ComboBox[] {roleBox});
						userRoles.Add(roleBox);

						IndexedButton saveButton = new IndexedButton(x);
						saveButton.Click += new EventHandler(saveButtonClicked);
						saveButton.Location = new System.Drawing.Point(720, yPos);
						saveButton.Size = new System.Drawing.Size(100, 20);
						saveButton.TabIndex = 7 + (x*7);
						saveButton.Text = "Save Changes";
						panel1.Controls.AddRange(new System.Windows.Forms.Button[] {saveButton});
						saveButtons.Add(saveButton);

						// An empty pending password makes saveButtonClicked refuse to save until a
						// password is set.
						currentLoginPWs.Add("");
						currentFirstNames.Add("");

						// A user other than Admin may give the new account only the Teacher or
						// Counselor role.
						if (currUser.generalInfo.USER_ROLE != "Admin")
						{
							roleBox.Items.Clear();
							roleBox.Items.AddRange(new Object[] {"Teacher", "Counselor"});
						}
					}
					else
						System.Windows.Forms.MessageBox.Show("Username already exists.");
				else
					System.Windows.Forms.MessageBox.Show("Invalid Username.");

			// Runs for every outcome of the dialog, including cancel or a rejected name.
			invalidateDB();
		}

		private void anyComponentLostFocus(object sender, System.EventArgs e)
		{
			invalidateDB();
		}

		private void anyCBChanged(object sender, System.EventArgs e)
		{
			invalidateDB();
		}

		/// <summary>
		/// Copies a changed first name into the nickname box, then marks the status changed.
		/// </summary>
		private void firstNameLostFocus(object sender, System.EventArgs e)
		{
			int index = ((IndexedTextBox)sender).index;

			// Comparing with the last seen value means focus leaving an unchanged box keeps a
			// hand-edited nickname; only a real first-name edit overwrites it.
			if (!((IndexedTextBox)sender).Text.Equals((string)currentFirstNames[index]))
			{
				currentFirstNames[index] = ((IndexedTextBox)sender).Text;
				((System.Windows.Forms.TextBox)nickNames[index]).Text = ((IndexedTextBox)sender).Text;
			}

			invalidateDB();
		}

		/// <summary>
		/// Handles a click on a row's active check box. Activating enables the row and saves it;
		/// deactivating is allowed only when the user teaches no active class, and otherwise the
		/// box is set back.
		/// </summary>
		private void activeBoxCheckedChanged(object sender, System.EventArgs e)
		{
			int index = ((ExtendedCheckBox)sender).IndexID;

			int numClasses = numClassesTaught(((Staffman)allUsers[index]).generalInfo.STAFFMAN);

			// Both branches save through saveButtonClicked via PerformClick, which the framework
			// ignores on a disabled button. The deactivate branch therefore enables the save
			// button just for the click and disables it again. If that save fails its checks, the
			// new IS_INACTIVE value stays only in the in-memory record.
			if (((ExtendedCheckBox)sender).Checked)
			{
				((Staffman)allUsers[index]).generalInfo.IS_INACTIVE = Utility.serializeBoolean(false);

				((System.Windows.Forms.Label)userNames[index]).Enabled = true;
				((IndexedButton)loginPWButtons[index]).Enabled = true;
				((IndexedTextBox)firstNames[index]).Enabled = true;
				((System.Windows.Forms.TextBox)nickNames[index]).Enabled = true;
				((System.Windows.Forms.TextBox)middleNames[index]).Enabled = true;
				((System.Windows.Forms.TextBox)lastNames[index]).Enabled = true;
				((System.Windows.Forms.ComboBox)userRoles[index]).Enabled = true;
				((IndexedButton)saveButtons[index]).Enabled = true;
				((IndexedButton)saveButtons[index]).Enabled = true;
				((IndexedButton)saveButtons[index]).PerformClick();

				invalidateDB();
			}
			else if (numClasses == 0)
			{
				((Staffman)allUsers[index]).generalInfo.IS_INACTIVE = Utility.serializeBoolean(true);

				((System.Windows.Forms.Label)userNames[index]).Enabled = false;
				((IndexedButton)loginPWButtons[index]).Enabled = false;
				((IndexedTextBox)firstNames[index]).Enabled = false;
				((System.Windows.Forms.TextBox)nickNames[index]).Enabled = false;
				((System.Windows.Forms.TextBox)middleNames[index]).Enabled = false;
				((System.Windows.Forms.TextBox)lastNames[index]).Enabled = false;
				((System.Windows.Forms.ComboBox)userRoles[index]).Enabled = false;
				((IndexedButton)saveButtons[index]).Enabled = false;
				((IndexedButton)saveButtons[index]).Enabled = true;
				((IndexedButton)saveButtons[index]).PerformClick();
				((IndexedButton)saveButtons[index]).Enabled = false;

				invalidateDB();		
			}
			else
			{
				// The handler is detached while the box is re-checked, so setting Checked does not
				// re-enter this method.
				System.Windows.Forms.MessageBox.Show("There are " + numClasses.ToString() + 
					" active classes corresponding to this user. You must delete these classes in order to set this user to be inactive.");
				((ExtendedCheckBox)sender).CheckedChanged -= new EventHandler(activeBoxCheckedChanged);
				((ExtendedCheckBox)sender).Checked = true;
				((ExtendedCheckBox)sender).CheckedChanged += new EventHandler(activeBoxCheckedChanged);
			}
		}

		/// <summary>
		/// Asks twice for the new password and, when both entries match, stores its hash in
		/// currentLoginPWs. The record itself is only updated by a later save.
		/// </summary>
		private void loginPWButtonClicked(object sender, System.EventArgs e)
		{
			int index = ((IndexedButton)sender).index;
			Taltadex.InputBoxResult loginPW = Taltadex.InputBox.Show("Please type in the new password.",
				"New Password");
			if (loginPW.ReturnCode == System.Windows.Forms.DialogResult.OK)
			{
				string newPassword = loginPW.Text;
				Taltadex.InputBoxResult loginPW2 = Taltadex.InputBox.Show("Please type in the new password again.", "New Password Confirmation");
				if (loginPW2.ReturnCode == System.Windows.Forms.DialogResult.OK)
				{
					string passwordAgain = loginPW2.Text;
					if (newPassword == passwordAgain)
					{
						// The hash is computed from the staff ID, the username and the password,
						// using the username held in the record at this moment.
						currentLoginPWs[index] = Utility.hashPass(((Staffman)allUsers[index]).generalInfo.STAFFMAN, 
							((Staffman)allUsers[index]).generalInfo.N_USERNAME, newPassword);
						System.Windows.Forms.MessageBox.Show("Password Changed.");
						invalidateDB();
					}
					else
						System.Windows.Forms.MessageBox.Show("The two passwords entered did not match. Password not changed.");
				}
			}
		}

		/// <summary>
		/// Checks that the row has a pending password and a nickname, marking the failing control
		/// with the invalid color. It then copies the row's fields into the record and persists it.
		/// </summary>
		private void saveButtonClicked(object sender, System.EventArgs e)
		{
			int index = ((IndexedButton)sender).index;

			// Validations

			if (Utility.isVoid((string)currentLoginPWs[index]))
			{
				((System.Windows.Forms.Button)loginPWButtons[index]).BackColor = 
					Utility.colorButtonInvalid;
				System.Windows.Forms.MessageBox.Show("The user must have a non-null password for his information to be updated.");
			}
			else
			{
				((System.Windows.Forms.Button)loginPWButtons[index]).BackColor = 
					Utility.colorButtonValid;

				// Only the empty string fails this check; a nickname made of spaces passes.
				if (((System.Windows.Forms.TextBox)nickNames[index]).Text.Equals(""))
				{
					((System.Windows.Forms.TextBox)nickNames[index]).BackColor = Utility.colorTextBoxInvalid;
					System.Windows.Forms.MessageBox.Show("The user must have a nickname to have their information/changes saved.");
				}
				else
				{
					((System.Windows.Forms.TextBox)nickNames[index]).BackColor = Utility.colorTextBoxValid;

					((Staffman)allUsers[index]).generalInfo.LOGIN_PASSWORD = (string)currentLoginPWs[index];
					((Staffman)allUsers[index]).generalInfo.N_GIVEN = ((IndexedTextBox)firstNames[index]).Text;
					((Staffman)allUsers[index]).generalInfo.N_NICKNAME = ((System.Windows.Forms.TextBox)nickNames[index]).Text;
					((Staffman)allUsers[index]).generalInfo.N_MIDDLE = ((System.Windows.Forms.TextBox)middleNames[index]).Text;
					((Staffman)allUsers[index]).generalInfo.N_FAMILY = ((System.Windows.Forms.TextBox)lastNames[index]).Text;

					// The index maps to role names in the order of the full list; with no
					// selection (-1), USER_ROLE keeps its previous value.
					if (((System.Windows.Forms.ComboBox)userRoles[index]).SelectedIndex == 0)
						((Staffman)allUsers[index]).generalInfo.USER_ROLE = "Teacher";
					else if (((System.Windows.Forms.ComboBox)userRoles[index]).SelectedIndex == 1)
						((Staffman)allUsers[index]).generalInfo.USER_ROLE = "Counselor";
					else if (((System.Windows.Forms.ComboBox)userRoles[index]).SelectedIndex == 2)
						((Staffman)allUsers[index]).generalInfo.USER_ROLE = "Director";
					else if (((System.Windows.Forms.ComboBox)userRoles[index]).SelectedIndex == 3)
						((Staffman)allUsers[index]).generalInfo.USER_ROLE = "Admin";

					// Writes the whole record, including any IS_INACTIVE change made by
					// activeBoxCheckedChanged.
					Utility.DefaultBroker.Persist(((Staffman)allUsers[index]).generalInfo);

					// Marks the status okay after this one row is saved, even if other rows still
					// hold unsaved edits.
					validateDB();

					System.Windows.Forms.MessageBox.Show("User Information Updated.");
				}
			}
		}
	}
}
