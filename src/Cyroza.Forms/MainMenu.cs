/*
 * Runs the main window of a Windows Forms app: a toolbar, a login panel, a user-status panel, and
 * a set of full-size child controls that are swapped in and out. On load it builds every child
 * control once and stores it in one of two ArrayLists, each indexed by an enum value cast to int.
 * It then adds the controls to the form and hides them. Toolbar clicks and child-control events
 * all pass through showControl, which hides everything and shows one control for the current user.
 * Logging in compares a hash of the typed password with the stored one, reveals toolbar buttons
 * and swaps panels; logging out clears the user and every control's contents. Child controls
 * report database state through the UpdateDBStatus delegate, which sets a status image and text.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Cyroza.Middleware;
using Cyroza.Database;

namespace Cyroza.Forms
{
    /// <summary>
    /// Summary description for MainMenu.
    /// </summary>
    public class MainMenu : System.Windows.Forms.Form
    {
        #region global_vars
            #region machine_generated_code_for_global_vars
            private System.Windows.Forms.ToolBarButton tbClassSearch;
            private System.Windows.Forms.ToolBarButton tbStudentSearch;
            private System.Windows.Forms.ToolBarButton tbManageBadges;
            private System.Windows.Forms.ToolBarButton tbManageUsers;
            /// <summary>
            /// Button order here matters: the code indexes Buttons by MENU_CONTROL_IDS values, so
            /// the seven buttons must stay in the same order as that enum.
            /// </summary>
            private System.Windows.Forms.ToolBar tbMainMenu;
            private System.Windows.Forms.ToolBarButton tbLogoutLogin;
            private System.Windows.Forms.ToolBarButton tbCurrWeek;
            private System.Windows.Forms.ImageList ilToolButtons;
            private System.Windows.Forms.Label label1;
            private System.Windows.Forms.Label label2;
            private System.Windows.Forms.Panel pnlLogin;
            private System.Windows.Forms.TextBox tbLoginUserpass;
            private System.Windows.Forms.TextBox tbLoginUsername;
            private System.Windows.Forms.Button userLogin;
            /// <summary>
            /// Required designer variable.
            /// </summary>
            private System.ComponentModel.IContainer components;

            private System.Windows.Forms.Panel pnlUserStatus;
            private System.Windows.Forms.Label label4;
            private System.Windows.Forms.LinkLabel linkLabel1;
            private System.Windows.Forms.LinkLabel lbCurrentUser;
            private System.Windows.Forms.Label label3;
            private System.Windows.Forms.Label lbDBStatus;
            /// <summary>
            /// Images are picked by casting a DB_STATUS value to int, so this list needs at least
            /// one image per enum member, in enum order.
            /// </summary>
            private System.Windows.Forms.ImageList ilDBStates;
            private System.Windows.Forms.PictureBox pbDBStatusPic;
            private System.Windows.Forms.ToolBarButton tbManageNotes;
            #endregion

            /// <summary>
            /// Only NO_USER and TEACHER have their own branches in showToolbarOptions; any other
            /// value reaches the default branch.
            /// </summary>
            private enum TOOLBAR_OPTS { NO_USER, TEACHER, DIRECTOR, ADMIN };
            public enum DB_STATUS { INDEX_DB_OKAY, INDEX_DB_CHANGED, INDEX_DB_UNSURE };
            /// <summary>
            /// Each child control exposes a DBStatusChanged event of this type, and initAllControls
            /// subscribes databaseUpdate to every one of them.
            /// </summary>
            public delegate void UpdateDBStatus(DB_STATUS status, string message);

            //make sure these numbers go sequentially down from the controls on the form.
            // and with the tollbar buttons..
            private enum MENU_CONTROL_IDS { CLASS_SEARCH,
                                            STUDENT_SEARCH,
                                            MANAGE_NOTE,
                                            MANAGE_BADGES,
                                            MANAGE_USERS,
                                            LOGOUT_LOGIN,
                                            /// <summary>
                                            /// VOID_DATE is 6, which indexes the seventh toolbar
                                            /// button, tbCurrWeek; its menuControls slot keeps its
                                            /// placeholder object.
                                            /// </summary>
                                            VOID_DATE}; //void date is at the end of tb array, no control

            /// <summary>
            /// Only CLASS_RECORD_VIEW and ADD_NEW_BADGE get real controls in initAllControls; the
            /// STUDENT_RECORD_VIEW and LOGIN slots keep placeholder objects.
            /// </summary>
            private enum NON_MENU_CONTROL_IDS { CLASS_RECORD_VIEW,
                                                  STUDENT_RECORD_VIEW,
                                                  LOGIN,
                                                  ADD_NEW_BADGE };

            // this is the current user that is logged into the system.
            private Staffman currUser = null;

            //have one array of menu controls
            //     and one array of non-menu controls
            //primarilly so we don't need to refresh (and creat) all of them anytime we want to free a little bit of memory
            private ArrayList menuControls;
            /// <summary>
            /// Both lists are created and filled in initAllControls, so they are null until
            /// MainMenu_Load has run.
            /// </summary>
            private ArrayList nonMenuControls;
        #endregion

        /// <summary>
        /// Only the designer controls are built here; the child controls are created later, in
        /// MainMenu_Load.
        /// </summary>
        public MainMenu()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Runs the message loop on this form until it closes.
            Application.Run(new MainMenu());
        }
        #region cleanup_resources
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // components owns the two ImageLists, which were created with it as their
                // container.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        #region machine_generated
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainMenu));
            this.tbMainMenu = new System.Windows.Forms.ToolBar();
            this.tbClassSearch = new System.Windows.Forms.ToolBarButton();
            this.tbStudentSearch = new System.Windows.Forms.ToolBarButton();
            this.tbManageNotes = new System.Windows.Forms.ToolBarButton();
            this.tbManageBadges = new System.Windows.Forms.ToolBarButton();
            this.tbManageUsers = new System.Windows.Forms.ToolBarButton();
            this.tbLogoutLogin = new System.Windows.Forms.ToolBarButton();
            this.tbCurrWeek = new System.Windows.Forms.ToolBarButton();
            this.ilToolButtons = new System.Windows.Forms.ImageList(this.components);
            this.pnlLogin = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.tbLoginUserpass = new System.Windows.Forms.TextBox();
            this.tbLoginUsername = new System.Windows.Forms.TextBox();
            this.userLogin = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlUserStatus = new System.Windows.Forms.Panel();
            this.pbDBStatusPic = new System.Windows.Forms.PictureBox();
            this.lbCurrentUser = new System.Windows.Forms.LinkLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.label4 = new System.Windows.Forms.Label();
            this.lbDBStatus = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ilDBStates = new System.Windows.Forms.ImageList(this.components);
            this.pnlLogin.SuspendLayout();
            this.pnlUserStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbMainMenu
            // 
            this.tbMainMenu.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.tbClassSearch,
																						   this.tbStudentSearch,
																						   this.tbManageNotes,
																						   this.tbManageBadges,
																						   this.tbManageUsers,
																						   this.tbLogoutLogin,
																						   this.tbCurrWeek});
            this.tbMainMenu.ButtonSize = new System.Drawing.Size(100, 56);
            this.tbMainMenu.Dock = System.Windows.Forms.DockStyle.None;
            this.tbMainMenu.DropDownArrows = true;
            this.tbMainMenu.ImageList = this.ilToolButtons;
            this.tbMainMenu.Location = new System.Drawing.Point(0, 0);
            this.tbMainMenu.Name = "tbMainMenu";
            this.tbMainMenu.ShowToolTips = true;
            this.tbMainMenu.Size = new System.Drawing.Size(800, 62);
            this.tbMainMenu.TabIndex = 10;
            this.tbMainMenu.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.openSubMenu);
            // 
            // tbClassSearch
            // 
            this.tbClassSearch.ImageIndex = 0;
            this.tbClassSearch.Text = "Class Search";
            // 
            // tbStudentSearch
            // 
            this.tbStudentSearch.Text = "Student Search";
            // 
            // tbManageNotes
            // 
            this.tbManageNotes.Text = "Manage Notes";
            // 
            // tbManageBadges
            // 
            this.tbManageBadges.Text = "Manage Badges";
            // 
            // tbManageUsers
            // 
            this.tbManageUsers.ImageIndex = 1;
            this.tbManageUsers.Text = "Manage Users";
            // 
            // tbLogoutLogin
            // 
            this.tbLogoutLogin.Enabled = false;
            this.tbLogoutLogin.Text = "Logout";
            // 
            // tbCurrWeek
            // 
            this.tbCurrWeek.ImageIndex = 2;
            this.tbCurrWeek.Text = "Week, Year";
            // 
            // ilToolButtons
            // 
            this.ilToolButtons.ImageSize = new System.Drawing.Size(32, 32);
            this.ilToolButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilToolButtons.ImageStream")));
            this.ilToolButtons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pnlLogin
            // 
            this.pnlLogin.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.pnlLogin.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.label2,
																				   this.tbLoginUserpass,
																				   this.tbLoginUsername,
																				   this.userLogin,
																				   this.label1});
            this.pnlLogin.Location = new System.Drawing.Point(826, 6);
            this.pnlLogin.Name = "pnlLogin";
            this.pnlLogin.Size = new System.Drawing.Size(185, 50);
            this.pnlLogin.TabIndex = 9;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(78, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 16);
            this.label2.TabIndex = 12;
            this.label2.Text = "Password";
            // 
            // tbLoginUserpass
            // 
            this.tbLoginUserpass.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbLoginUserpass.Location = new System.Drawing.Point(80, 24);
            this.tbLoginUserpass.Name = "tbLoginUserpass";
            this.tbLoginUserpass.PasswordChar = '*';
            this.tbLoginUserpass.Size = new System.Drawing.Size(56, 20);
            this.tbLoginUserpass.TabIndex = 2;
            this.tbLoginUserpass.Text = "";
            this.tbLoginUserpass.WordWrap = false;
            this.tbLoginUserpass.Enter += new System.EventHandler(this.selectAll);
            // 
            // tbLoginUsername
            // 
            this.tbLoginUsername.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tbLoginUsername.Location = new System.Drawing.Point(4, 24);
            this.tbLoginUsername.Name = "tbLoginUsername";
            this.tbLoginUsername.Size = new System.Drawing.Size(72, 20);
            this.tbLoginUsername.TabIndex = 1;
            this.tbLoginUsername.Text = "";
            this.tbLoginUsername.Enter += new System.EventHandler(this.selectAll);
            // 
            // userLogin
            // 
            this.userLogin.BackColor = System.Drawing.SystemColors.Control;
            this.userLogin.Location = new System.Drawing.Point(140, 24);
            this.userLogin.Name = "userLogin";
            this.userLogin.Size = new System.Drawing.Size(40, 20);
            this.userLogin.TabIndex = 3;
            this.userLogin.Text = "Login";
            this.userLogin.Click += new System.EventHandler(this.loginCurrUser);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(2, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 16);
            this.label1.TabIndex = 11;
            this.label1.Text = "Username";
            // 
            // pnlUserStatus
            // 
            this.pnlUserStatus.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.pnlUserStatus.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.pbDBStatusPic,
																						this.lbCurrentUser,
																						this.linkLabel1,
																						this.label4,
																						this.lbDBStatus,
																						this.label3});
            this.pnlUserStatus.Location = new System.Drawing.Point(824, 64);
            this.pnlUserStatus.Name = "pnlUserStatus";
            this.pnlUserStatus.Size = new System.Drawing.Size(185, 50);
            this.pnlUserStatus.TabIndex = 11;
            // 
            // pbDBStatusPic
            // 
            this.pbDBStatusPic.BackColor = System.Drawing.Color.Transparent;
            this.pbDBStatusPic.Image = ((System.Drawing.Image)(resources.GetObject("pbDBStatusPic.Image")));
            this.pbDBStatusPic.Location = new System.Drawing.Point(2, 22);
            this.pbDBStatusPic.Name = "pbDBStatusPic";
            this.pbDBStatusPic.Size = new System.Drawing.Size(17, 26);
            this.pbDBStatusPic.TabIndex = 16;
            this.pbDBStatusPic.TabStop = false;
            this.pbDBStatusPic.Click += new System.EventHandler(this.highlightDBInconsistencies);
            // 
            // lbCurrentUser
            // 
            this.lbCurrentUser.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lbCurrentUser.Location = new System.Drawing.Point(68, 8);
            this.lbCurrentUser.Name = "lbCurrentUser";
            this.lbCurrentUser.Size = new System.Drawing.Size(108, 16);
            this.lbCurrentUser.TabIndex = 15;
            this.lbCurrentUser.TabStop = true;
            this.lbCurrentUser.Text = "<username>";
            this.lbCurrentUser.VisitedLinkColor = System.Drawing.Color.Blue;
            // 
            // linkLabel1
            // 
            this.linkLabel1.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabel1.Location = new System.Drawing.Point(128, 24);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(40, 16);
            this.linkLabel1.TabIndex = 14;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Logout";
            this.linkLabel1.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.logoutCurrUser);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(2, 8);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(78, 16);
            this.label4.TabIndex = 11;
            this.label4.Text = "Logged in as:";
            // 
            // lbDBStatus
            // 
            this.lbDBStatus.BackColor = System.Drawing.Color.Transparent;
            this.lbDBStatus.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lbDBStatus.Location = new System.Drawing.Point(20, 34);
            this.lbDBStatus.Name = "lbDBStatus";
            this.lbDBStatus.Size = new System.Drawing.Size(78, 16);
            this.lbDBStatus.TabIndex = 18;
            this.lbDBStatus.Text = "Up-to-date";
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.Location = new System.Drawing.Point(20, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 16);
            this.label3.TabIndex = 17;
            this.label3.Text = "Database";
            // 
            // ilDBStates
            // 
            this.ilDBStates.ImageSize = new System.Drawing.Size(17, 26);
            this.ilDBStates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilDBStates.ImageStream")));
            this.ilDBStates.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // MainMenu
            // 
            this.AcceptButton = this.userLogin;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1016, 706);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.pnlUserStatus,
                                                                          this.pnlLogin,
                                                                          this.tbMainMenu});
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainMenu";
            this.Text = "Visual CyroZa";
            this.Load += new System.EventHandler(this.MainMenu_Load);
            this.Activated += new System.EventHandler(this.DoneLoadingForm);
            this.pnlLogin.ResumeLayout(false);
            this.pnlUserStatus.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        //////
        // util methods start here.. ///////
        /////

        ///  NOTE: The system should be controlled in a two step manner.
        ///     1) Show toolbar options for user's security level
        ///     2) individually call show operations for submenus.
        #region switch/menu_navigations
        // this method automatically checks which options should be displayed to the user given 'privelages'
        // once we have the user logged in, we show the toolbar options they have correct access to.
        //
        //this is a bit inefficient due to the fact that only one of four things can be done at the moment
        // but this is the prefered method due to the fact that we really want the user to control this, not the
        // system. user input w/ a radio switch to turn on/off is also more efficient in the long run.
        private void showToolbarOptions(TOOLBAR_OPTS showWhat)
        {
            // Every button is hidden first, so each call starts from a blank toolbar. TEACHER then
            // shows six of the seven buttons and leaves LOGOUT_LOGIN hidden.
            foreach (ToolBarButton tb in tbMainMenu.Buttons)
                tb.Visible = false;

            switch (showWhat)
            {
                // No user means no buttons at all, including the week/year button.
                case TOOLBAR_OPTS.NO_USER:
                    break;
                case TOOLBAR_OPTS.TEACHER:
                    tbMainMenu.Buttons[(int) MENU_CONTROL_IDS.CLASS_SEARCH].Visible = true;
                    tbMainMenu.Buttons[(int) MENU_CONTROL_IDS.STUDENT_SEARCH].Visible = true;
                    tbMainMenu.Buttons[(int) MENU_CONTROL_IDS.MANAGE_NOTE].Visible = true;
                    tbMainMenu.Buttons[(int) MENU_CONTROL_IDS.MANAGE_BADGES].Visible = true;
                    tbMainMenu.Buttons[(int) MENU_CONTROL_IDS.MANAGE_USERS].Visible = true;
                    tbMainMenu.Buttons[(int) MENU_CONTROL_IDS.VOID_DATE].Visible = true;
                    break;

                default:
                    MessageBox.Show("Case not coded yet.");
                    break;
            }
        }

        private void resetCurrentDateButton()
        {
            // The label reads as "Week(n) Year(m)", built from Utility's current values. It is
            // refreshed on load and after each edit through the VOID_DATE button.
            tbMainMenu.Buttons[(int) MENU_CONTROL_IDS.VOID_DATE].Text = "Week(" + Utility.currentWeek + ") Year(" + Utility.currentYear + ")";
        }

        private void hideAllControls()
        {
            // The casts are wrapped in try/catch because some slots still hold plain placeholder
            // objects. Casting those to Control throws, and the exception is swallowed so the loop
            // continues.
            foreach (object o in menuControls)
            {
                try
                {
                    ((Control) o).Hide();
                }
                catch (Exception) {}
            }
            foreach (object o in nonMenuControls)
            {
                try
                {
                    ((Control) o).Hide();
                }
                catch (Exception) {}
            }

            // Every screen switch also resets the database indicator to the okay image with
            // Utility.dbOkay as its text.
            databaseUpdate(DB_STATUS.INDEX_DB_OKAY, Utility.dbOkay);
        }

        private void initAllControls()
        {
            // The counts are 7 menu IDs and 4 non-menu IDs, so the lists get 7 and 4 slots.
            int numMenus = Enum.GetValues(typeof(MENU_CONTROL_IDS)).Length;
            int numNonMenus = Enum.GetValues(typeof(NON_MENU_CONTROL_IDS)).Length;

            //init the arrays..
            menuControls = new ArrayList();
            // Placeholder objects are added because ArrayList's indexer can only replace existing
            // slots. Without them, the indexed assignments below would be out of range.
            for (int i = 0; i < numMenus; i++)
                menuControls.Add(new object()); //inst, to transfer later

            nonMenuControls = new ArrayList();
            for (int i = 0; i < numNonMenus; i++)
                nonMenuControls.Add(new object()); //inst, to transfer later

            //init all of the menu controls...
            ClassSearcher control = new ClassSearcher();
            // Every child control is placed at the same point, so they stack on top of each other
            // and only the one that is shown is visible.
            control.Location = Utility.pointControlLocations;
            control.DBStatusChanged += new UpdateDBStatus(databaseUpdate);
            menuControls[(int) MENU_CONTROL_IDS.CLASS_SEARCH] = control;

            StudentSearcher ss = new StudentSearcher();
            ss.Location = Utility.pointControlLocations;
            ss.DBStatusChanged += new UpdateDBStatus(databaseUpdate);
            menuControls[(int) MENU_CONTROL_IDS.STUDENT_SEARCH] = ss;

            ManageBadges mb = new ManageBadges();
            mb.Location = Utility.pointControlLocations;
            mb.DBStatusChanged += new UpdateDBStatus(databaseUpdate);
            menuControls[(int) MENU_CONTROL_IDS.MANAGE_BADGES] = mb;

            ManageUsers mu = new ManageUsers();
            mu.Location = Utility.pointControlLocations;
            mu.DBStatusChanged += new UpdateDBStatus(databaseUpdate);
            menuControls[(int)MENU_CONTROL_IDS.MANAGE_USERS] = mu;

            Login ll = new Login();
            ll.Location = Utility.pointControlLocations;
            ll.DBStatusChanged += new UpdateDBStatus(databaseUpdate);
            // The Login control fills the LOGOUT_LOGIN slot, but openSubMenu only hides controls
            // for that index; logging in goes through pnlLogin instead.
            menuControls[(int) MENU_CONTROL_IDS.LOGOUT_LOGIN] = ll;

            ManageNotes mn = new ManageNotes();
            mn.Location = Utility.pointControlLocations;
            mn.DBStatusChanged += new UpdateDBStatus(databaseUpdate);
            menuControls[(int) MENU_CONTROL_IDS.MANAGE_NOTE] = mn;

            //init new 'options' menu controls
            // these are child OF mc[0] control but are their own 'menuControl'
            // these one s are NOT in the toolbar menu yet.

            AddBadge ab = new AddBadge();
            ab.Location = Utility.pointControlLocations;
            ab.DBStatusChanged += new UpdateDBStatus(databaseUpdate);
            // AddBadge is not on the toolbar; it is reached only through ManageBadges'
            // AddBadgeButton.
            nonMenuControls[(int) NON_MENU_CONTROL_IDS.ADD_NEW_BADGE] = ab;

            ViewClass vc = new ViewClass();
            vc.Location = Utility.pointControlLocations;
            vc.DBStatusChanged += new UpdateDBStatus(databaseUpdate);
            nonMenuControls[(int) NON_MENU_CONTROL_IDS.CLASS_RECORD_VIEW] = vc;

            //add event handlers
            mb.AddBadgeButton.Click += new EventHandler(this.addBadgeButtonClicked);
            // These two handlers form a loop: ManageBadges opens AddBadge, and AddBadge's save
            // button saves and returns to ManageBadges.
            ab.SaveAndExitButton.Click += new EventHandler(this.exitAndSaveButtonClicked);

            //set up openFile/CM_dblClick coding per classSearcher.
            control.openFileButton.Click += new EventHandler(openFileClick);
            // The open button, the context-menu item and a double-click on the list all open the
            // selected classes in ViewClass through openRecord.
            control.openFileMenuItem.Click += new EventHandler(cmOpenFileClick);
            control.openFileListViewDC.DoubleClick += new EventHandler(doubleClickItem);



            //all of the menu controls.. add to form...
            this.Controls.Add(control);
            // Controls are added here while still visible; MainMenu_Load hides them right after,
            // inside the same suspended-layout block.
            this.Controls.Add(ss);
            this.Controls.Add(mb);
            this.Controls.Add(mu);
            this.Controls.Add(ab);
            this.Controls.Add(ll);
            this.Controls.Add(vc);
            this.Controls.Add(mn);
        }
        #endregion


        #region state_managers
        /// <summary>
        /// All screen switches go through this method, so only one child control is visible at a
        /// time. The current user, possibly null, is passed to the control being shown.
        /// </summary>
        private void showControl(CyroZaControl newControl)
        {
            hideAllControls();
            newControl.ShowControl(currUser);
        }

        private void openRecord(ArrayList selClasses, Classes currClass)
        {
            // ViewClass is shown first and only then given the selection and the current class to
            // load.
            ViewClass viewClass = (ViewClass) nonMenuControls[(int) NON_MENU_CONTROL_IDS.CLASS_RECORD_VIEW];

            showControl(viewClass);
            viewClass.init(selClasses, currClass);
        }
        #endregion

        #region events
        /////////
        // Event Methods from here on.../////
        /////////
        private void MainMenu_Load(object sender, System.EventArgs e)
        {
             // Layout stays suspended while the controls are built, added and hidden, then resumes
             // once at the end.
             suspendAllLayouts(true);

            initAllControls();
            resetCurrentDateButton();
            // The form starts with no user, so no toolbar buttons are visible until a login
            // succeeds.
            showToolbarOptions(TOOLBAR_OPTS.NO_USER);
            hideAllControls();

            //show login over the top of user control
            pnlUserStatus.Location = pnlLogin.Location;
            // The status panel is moved onto the login panel's position, so toggling Visible on
            // the two swaps them in the same place.
            pnlUserStatus.Visible = false;

             suspendAllLayouts(false);
        }

        /// <summary>
        /// Calls must come in pairs, true then false, because each suspend raises a layout-suspend
        /// count that only a matching resume lowers. ResumeLayout(false) does not force an
        /// immediate layout pass.
        /// </summary>
        private void suspendAllLayouts(bool suspend)
        {
            if (suspend)
            {
                this.pnlLogin.SuspendLayout();
                this.pnlUserStatus.SuspendLayout();
                this.SuspendLayout();
            }
            else
            {
                this.pnlLogin.ResumeLayout(false);
                this.pnlUserStatus.ResumeLayout(false);
                this.ResumeLayout(false);                
            }
            
        }

        /// <summary>
        /// Opens the add-badge screen from the ManageBadges button.
        /// </summary>
        private void addBadgeButtonClicked(object sender, EventArgs e)
        {
            showControl((CyroZaControl) nonMenuControls[(int) NON_MENU_CONTROL_IDS.ADD_NEW_BADGE]);
        }

        /// <summary>
        /// Saves the new badge first, then returns to the ManageBadges screen.
        /// </summary>
        private void exitAndSaveButtonClicked(object sender, EventArgs e)
        {
            ((AddBadge)nonMenuControls[(int)NON_MENU_CONTROL_IDS.ADD_NEW_BADGE]).addNewBadge();

            showControl((CyroZaControl)menuControls[(int)MENU_CONTROL_IDS.MANAGE_BADGES]);
        }

        /// <summary>
        /// A double-click opens every selected class, with no current class.
        /// </summary>
        private void doubleClickItem(object sender, EventArgs e)
        {
            openRecord(((ClassSearcher)menuControls[(int) MENU_CONTROL_IDS.CLASS_SEARCH]).getAllSelectedItems(), null);
        }

        private void openFileClick(object sender,  EventArgs e)
        {
            openRecord(((ClassSearcher) menuControls[(int) MENU_CONTROL_IDS.CLASS_SEARCH]).getAllSelectedItems(), null);
        }

        /// <summary>
        /// Unlike the button and double-click paths, the context-menu path also passes the list
        /// item that was right-clicked as the current class.
        /// </summary>
        private void cmOpenFileClick(object sender, EventArgs e)
        {
            openRecord(((ClassSearcher)menuControls[(int) MENU_CONTROL_IDS.CLASS_SEARCH]).getAllSelectedItems(),
                ((ClassSearcher)menuControls[(int) MENU_CONTROL_IDS.CLASS_SEARCH]).currentContextLvItem);
        }

        //this opens a submenu when one of the toolbar buttons is clicked
        private void openSubMenu(object sender, ToolBarButtonClickEventArgs e)
        {
            // The button's position in the toolbar is used as the ID, which only works while the
            // button order matches MENU_CONTROL_IDS.
            int indexPressed = tbMainMenu.Buttons.IndexOf(e.Button);

            switch (indexPressed)
            {
                case (int) MENU_CONTROL_IDS.CLASS_SEARCH:
                case (int) MENU_CONTROL_IDS.STUDENT_SEARCH:
                case (int) MENU_CONTROL_IDS.MANAGE_NOTE:
                case (int) MENU_CONTROL_IDS.MANAGE_BADGES:
                case (int) MENU_CONTROL_IDS.MANAGE_USERS:
                    // The button index is used directly as the menuControls index; for example,
                    // MANAGE_BADGES is 3, which is both the fourth button and the ManageBadges
                    // slot.
                    showControl((CyroZaControl) menuControls[indexPressed]);
                    break;

                // This only hides all controls; it neither logs the user out nor shows the Login
                // control.
                case (int) MENU_CONTROL_IDS.LOGOUT_LOGIN:
                    hideAllControls();
                    break;

                // The year and week prompts have separate try blocks, so bad input for the year
                // still lets the week prompt run.
                case (int) MENU_CONTROL_IDS.VOID_DATE:
                    //change year or week.

                    try
                    {
                        //change year
                        Taltadex.InputBoxResult res = Taltadex.InputBox.Show("Please type the current year.", "Year Change");
                        // Cancelling leaves the value unchanged; non-numeric text makes int.Parse
                        // throw, and the catch shows an error box.
                        if (res.ReturnCode == DialogResult.OK)
                            Utility.currentYear = int.Parse(res.Text);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Error: 1");
                    }

                    try
                    {
                        //change week
                        Taltadex.InputBoxResult res = Taltadex.InputBox.Show("Please type the current week.", "Week Change");
                        if (res.ReturnCode == DialogResult.OK)
                        {
                            int val = int.Parse(res.Text);
                            Utility.currentWeek = val;
                            // Only a week change is logged, together with the current user; a year
                            // change is not logged.
                            LogGenerator.logCurrentWeekChanged(currUser, val);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error: 2\n" + ex.ToString() + "\n" + ex.StackTrace);
                    }

                    // The label is refreshed whether or not either value changed.
                    resetCurrentDateButton();
                    break;

                // Buttons.IndexOf returns -1 for a button not in the toolbar, which ends up here.
                default:
                    hideAllControls();
                    break;
            }            
        }

        private void databaseUpdate(DB_STATUS status, string message)
        {
            // The enum value picks the image; for example, INDEX_DB_UNSURE is 2, so the third
            // image in ilDBStates is shown.
            pbDBStatusPic.Image = ilDBStates.Images[(int) status];
            this.lbDBStatus.Text = message;
        }

        private void logoutCurrUser(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The user is cleared first, so any control shown later receives a null user.
            currUser = null;

            showToolbarOptions(TOOLBAR_OPTS.NO_USER);

            //hide all controls that have user-dependant actions
            // this is basically clear all.
            hideAllControls();
            // Each control's contents are cleared; placeholder slots fail the cast to
            // CyroZaControl, and that exception is swallowed.
            foreach (object o in menuControls)
            {
                try
                {
                    ((CyroZaControl) o).ClearContents();
                }
                catch (Exception) {}
            }
            foreach (object o in nonMenuControls)
            {
                try
                {
                    ((CyroZaControl) o).ClearContents();
                }
                catch (Exception) {}
            }

            //clear password box..
            this.tbLoginUserpass.Text = "";
            // Resets the label to its designer text, and only the password box is emptied; the
            // username stays for the next login.
            this.lbCurrentUser.Text = "<username>";

            //show login bar..
            pnlUserStatus.Visible = false;
            // Swaps the panels back, undoing the swap in loginCurrUser.
            pnlLogin.Visible = true;         
        }

        private void loginCurrUser(object sender, System.EventArgs e)
        {
            // A null result covers both an unknown username and a wrong password, so both cases
            // show the same message.
            currUser = validateLogin();

            if (currUser == null)
                MessageBox.Show("Invalid username/password.");
            else
            {
                //user is logged in so call show toolbar options again with new user
                showToolbarOptions(TOOLBAR_OPTS.TEACHER);
                // Hides any screen left open before login and resets the database indicator.
                hideAllControls();

                ((ManageUsers) menuControls[(int) MENU_CONTROL_IDS.MANAGE_USERS]).nLogin = true;

                //init the 'user status' panel
                this.lbCurrentUser.Text = currUser.generalInfo.N_GIVEN + " " + currUser.generalInfo.N_FAMILY;

                //hide login bar, show the 'user status' panel..
                pnlLogin.Visible = false;
                // Shows the status panel in the place where the login panel was.
                pnlUserStatus.Visible = true;    
            }
        }

        /// <summary>
        /// Looks up a single STAFFMEN row whose N_USERNAME equals the typed name. It then hashes
        /// the typed password through Utility.hashPass, using that row's STAFFMAN and N_USERNAME
        /// values, and compares the result with the stored LOGIN_PASSWORD. It returns a Staffman
        /// built from the row on a match and null otherwise.
        /// </summary>
        private Staffman validateLogin()
        {
            string table = "STAFFMEN";
            string[] searchPatterns = {"N_USERNAME"};
            string[] searchCriteria = {tbLoginUsername.Text};

            STAFFMEN toCheck = (STAFFMEN) Utility.searchForUnique(table, searchPatterns, searchCriteria, true);

            // No unique matching row means no user.
            if (toCheck == null) return null;

            string storedHash = toCheck.LOGIN_PASSWORD;
            string givenHash = Utility.hashPass(toCheck.STAFFMAN, toCheck.N_USERNAME, tbLoginUserpass.Text);

            // string.Equals is case-sensitive and ordinal, so the two hash strings must match
            // exactly.
            if (storedHash.Equals(givenHash)) return new Staffman(toCheck);

            return null;
        }

        /// <summary>
        /// Both login boxes use this handler on Enter, so tabbing into a box selects its whole text
        /// and typing replaces it.
        /// </summary>
        private void selectAll(object sender, EventArgs e)
        {
            ((TextBox) sender).SelectionStart = 0;
            ((TextBox) sender).SelectionLength = ((TextBox) sender).Text.Length;
        }

        /// <summary>
        /// This handler is wired to Activated, which fires each time the window becomes active, not
        /// only on first display.
        /// </summary>
        private void DoneLoadingForm(object sender, EventArgs e)
        {
            tbLoginUsername.Focus();
        }
        #endregion


        private void highlightDBInconsistencies(object sender, EventArgs e)
        {
            MessageBox.Show("In the future, clicking on this will highlight all things that are currently NOT saved to the DB.");
        }

        private void dbBorderOn(object sender, EventArgs e)
        {
            pbDBStatusPic.BorderStyle = BorderStyle.FixedSingle;
        }

        private void dbBorderOff(object sender, EventArgs e)
        {
            pbDBStatusPic.BorderStyle = BorderStyle.None;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            StreamWriter sw = new StreamWriter("guids.txt", false);
            for (int i = 0; i < 1000; i++)
                sw.WriteLine("'" + Guid.NewGuid().ToString().ToUpper() + "',");
            sw.Flush();
            sw.Close();
        }
    }
}
