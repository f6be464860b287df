/*
 * Lists courses, shows the badges tied to the selected course, and draws the selected badge's
 * requirements as a tree. The constructor loads the course list. Picking a course fills the badge
 * list and preselects the course's current badge, which in turn fills the requirement tree. The
 * Change button writes the link in both directions: the badge id onto the course and the course id
 * onto the badge. Courses and badges are matched by their display names, not by ids held in the
 * list boxes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Cyroza.Database;
using Cyroza.Middleware;
using Gentle.Framework;


namespace Cyroza.Forms
{
	/// <summary>
	/// Summary description for ManageBadges.
	/// </summary>
	public class ManageBadges : CyroZaControl
	{
        private System.Windows.Forms.ListBox lb_class_list;
        private System.Windows.Forms.Label lbl_class_name;
        private System.Windows.Forms.Label lbl_hy;
        private System.Windows.Forms.ListBox lb_hy;
        private System.Windows.Forms.Label lbl_curr_badge;
        private System.Windows.Forms.ListBox lb_curr_badge;
        private System.Windows.Forms.Button b_add_class;
        private System.Windows.Forms.Button b_add_badge;
        private System.Windows.Forms.TreeView tree_reqs;
		private System.Windows.Forms.Button b_change_badge;
		/// <summary>
		/// Exposes b_add_badge, which gets no Click handler in this class.
		/// </summary>
		public Button AddBadgeButton{ get {return b_add_badge;}}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ManageBadges()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The course list box is filled here, so it has items before the control is shown.
			refresh_courses();
		}


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.lb_class_list = new ListBox();
            this.lbl_class_name = new Label();
            this.lbl_hy = new Label();
            this.lb_hy = new ListBox();
            this.lbl_curr_badge = new Label();
            this.lb_curr_badge = new ListBox();
            this.b_add_class = new Button();
            this.b_add_badge = new Button();
            this.tree_reqs = new TreeView();
			this.b_change_badge = new Button();
            this.SuspendLayout();
            // 
            // lb_class_list
            // 
            this.lb_class_list.Location = new System.Drawing.Point(152, 48);
            this.lb_class_list.Name = "lb_class_list";
            this.lb_class_list.Size = new System.Drawing.Size(160, 30);
            this.lb_class_list.TabIndex = 0;
            this.lb_class_list.SelectedIndexChanged += new System.EventHandler(this.lb_class_list_SelectedIndexChanged);
            // 
            // lbl_class_name
            // 
            this.lbl_class_name.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
            this.lbl_class_name.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lbl_class_name.Location = new System.Drawing.Point(16, 48);
            this.lbl_class_name.Name = "lbl_class_name";
            this.lbl_class_name.Size = new System.Drawing.Size(112, 32);
            this.lbl_class_name.TabIndex = 1;
            this.lbl_class_name.Text = "Course Name";
            this.lbl_class_name.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_hy
            // 
            this.lbl_hy.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
            this.lbl_hy.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lbl_hy.Location = new System.Drawing.Point(16, 104);
            this.lbl_hy.Name = "lbl_hy";
            this.lbl_hy.Size = new System.Drawing.Size(112, 32);
            this.lbl_hy.TabIndex = 2;
            this.lbl_hy.Text = "History";
            this.lbl_hy.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lb_hy
            // 
            this.lb_hy.Location = new System.Drawing.Point(152, 104);
            this.lb_hy.Name = "lb_hy";
            this.lb_hy.Size = new System.Drawing.Size(160, 30);
            this.lb_hy.TabIndex = 6;
            // 
            // lbl_curr_badge
            // 
            this.lbl_curr_badge.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(0)));
            this.lbl_curr_badge.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lbl_curr_badge.Location = new System.Drawing.Point(16, 160);
            this.lbl_curr_badge.Name = "lbl_curr_badge";
            this.lbl_curr_badge.Size = new System.Drawing.Size(112, 32);
            this.lbl_curr_badge.TabIndex = 7;
            this.lbl_curr_badge.Text = "Current Badge";
            this.lbl_curr_badge.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lb_curr_badge
            // 
            this.lb_curr_badge.Location = new System.Drawing.Point(152, 160);
            this.lb_curr_badge.Name = "lb_curr_badge";
            this.lb_curr_badge.Size = new System.Drawing.Size(160, 30);
            this.lb_curr_badge.TabIndex = 8;
            this.lb_curr_badge.SelectedIndexChanged += new System.EventHandler(this.lb_curr_badge_SelectedIndexChanged);
            // 
            // b_add_class
            // 
            this.b_add_class.Location = new System.Drawing.Point(344, 48);
            this.b_add_class.Name = "b_add_class";
            this.b_add_class.Size = new System.Drawing.Size(104, 32);
            this.b_add_class.TabIndex = 10;
            this.b_add_class.Text = "Add";
            this.b_add_class.Click += new System.EventHandler(this.b_add_class_Click);
            // 
            // b_add_badge
            // 
            this.b_add_badge.Location = new System.Drawing.Point(472, 160);
            this.b_add_badge.Name = "b_add_badge";
            this.b_add_badge.Size = new System.Drawing.Size(104, 32);
            this.b_add_badge.TabIndex = 11;
            this.b_add_badge.Text = "Add Badge";
            // 
            // tree_reqs
            // 
            this.tree_reqs.ImageIndex = -1;
            this.tree_reqs.Location = new System.Drawing.Point(104, 224);
            this.tree_reqs.Name = "tree_reqs";
            this.tree_reqs.SelectedImageIndex = -1;
            this.tree_reqs.Size = new System.Drawing.Size(224, 296);
            this.tree_reqs.TabIndex = 12;
            // 
			// b_change_badge
			// 
			this.b_change_badge.Location = new System.Drawing.Point(336, 160);
			this.b_change_badge.Name = "b_change_badge";
			this.b_change_badge.Size = new System.Drawing.Size(104, 32);
			this.b_change_badge.TabIndex = 13;
			this.b_change_badge.Text = "Change";
			this.b_change_badge.Click += new System.EventHandler(this.b_change_badge_Click);
			// 
			// ManageBadges
			// 
			this.Controls.Add(this.b_change_badge);
            this.Controls.Add(this.tree_reqs);
            this.Controls.Add(this.b_add_badge);
            this.Controls.Add(this.b_add_class);
            this.Controls.Add(this.lb_curr_badge);
            this.Controls.Add(this.lbl_curr_badge);
            this.Controls.Add(this.lb_hy);
            this.Controls.Add(this.lbl_hy);
            this.Controls.Add(this.lbl_class_name);
            this.Controls.Add(this.lb_class_list);
            this.Name = "ManageBadges";
            this.Size = new System.Drawing.Size(1024, 645);
            this.Load += new System.EventHandler(this.ManageBadges_Load);
            this.ResumeLayout(false);
		}
		#endregion
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		private void refresh_courses()
		{
			System.Collections.ArrayList courses = new System.Collections.ArrayList();
			lb_class_list.Items.Clear();
			courses.Clear();

			String tableName = "COURSES";	
			ArrayList bl;
			
			string[] columns = new string[]{};
			string[] parameters = new string[]{};
			
			// Passes empty column and parameter arrays and adds every returned COURSES row's name
			// to the list box.
			bl = (ArrayList)Utility.searchForMultiple(tableName,columns,parameters, true);
			foreach(Cyroza.Database.COURSES item in bl)
			{
				lb_class_list.Items.Add(item.NAME);
				courses.Add(item);
			}
		}
		 
		#region refresh_badge_list
		/// <summary>
		/// Fills lb_curr_badge with the badges whose COURSE_REF equals c_ref, then selects the one
		/// whose BADGE_ID equals curr_badge_ref. Selecting it raises
		/// lb_curr_badge_SelectedIndexChanged, which redraws the tree.
		/// </summary>
		public void refresh_badge_list(string c_ref, string curr_badge_ref)
		{
			string select_str = "";

			lb_curr_badge.Items.Clear();
			
			lb_curr_badge.BeginUpdate();

			String tableName = "BADGES";
			ArrayList bl;
			
			string[] columns = new string[]{};
			string[] parameters = new string[]{};
			//This searches through the badges object.
			bl = (ArrayList)Utility.searchForMultiple(tableName,columns,parameters, true);
			foreach(Cyroza.Database.BADGES item in bl)
			{
				if (item.COURSE_REF == c_ref)
				{
					lb_curr_badge.Items.Add(item.NAME);
					if (item.BADGE_ID == curr_badge_ref)
						select_str = item.NAME;
				}
			}


			lb_curr_badge.EndUpdate();

			if (select_str != "")
			{
				for(int i=0;i<lb_curr_badge.Items.Count;i++)
					if (lb_curr_badge.Items[i].ToString() == select_str)
					{
						// Clearing before each match means that if two badges share the name, the
						// later one ends up selected. For example, with items A, B, B, index 2
						// wins.
						lb_curr_badge.ClearSelected();
						lb_curr_badge.SetSelected(i,true);
					}
			}
		}
		#endregion

		private void lb_class_list_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // Clears the tree before the early return, so no stale requirements remain when the
            // selection is lost.
            tree_reqs.Nodes.Clear();

			if (lb_class_list.SelectedIndex < 0)
				return;

			// Resolves the course from its displayed name, so duplicate course names resolve
			// through getCourseRefByName.
			Cyroza.Database.COURSES course = Classes.getCOURSESObject(Classes.getCourseRefByName(lb_class_list.Items[lb_class_list.SelectedIndex].ToString()));
			
			refresh_badge_list(course.COURSE_ID, course.BADGE_REF);
		}

		private void b_add_class_Click(object sender, System.EventArgs e)
		{
			Taltadex.InputBoxResult result;
			
			result = Taltadex.InputBox.Show("Please type the new course's name.", "New Course");
			
			if (result.ReturnCode == DialogResult.OK)
			{
				Cyroza.Database.COURSES curr_course = Cyroza.Middleware.Classes.generateCOURSE();
				curr_course.NAME = result.Text;
				Utility.DefaultBroker.Persist(curr_course);
				refresh_courses();
			}
		}

		private void lb_curr_badge_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            b_change_badge.Enabled = true;
			tree_reqs.Nodes.Clear();
			if (lb_curr_badge.SelectedIndex < 0)
				return;
            fill_reqs(lb_curr_badge.Items[lb_curr_badge.SelectedIndex].ToString());
		}

        /// <summary>
        /// Adds under n the requirements whose parent is curr_parent, recursing into each one. A
        /// row is taken only when REQ_LETTER equals the running count as a string. With rows in
        /// list order "0", "2", "1", only "0" and "1" are added, because "2" is skipped while the
        /// count is 1.
        /// </summary>
        private void fill_sub_reqs(string curr_parent, string badge_ref, TreeNode n)
        {
            int i=0;
            System.Collections.ArrayList all_reqs = Requirement.GetAllRequirements(badge_ref);
            foreach (Cyroza.Database.REQUIREMENTS item in all_reqs)
            {
                if (item.PARENT_REQ_REF == curr_parent && i.ToString() == item.REQ_LETTER)
                {
                    n.Nodes.Add(item.DESCRIPTION);
                    // n.Nodes[i] is the node just added, which holds only while n started with no
                    // children.
                    this.fill_sub_reqs(item.REQUIREMENT_ID, badge_ref, n.Nodes[i]);
                    i++;
                }
            }
        }

		private void b_change_badge_Click(object sender, System.EventArgs e)
		{
			if (lb_class_list.SelectedIndex < 0 || lb_curr_badge.SelectedIndex < 0)
				return;
			string curr_gv = lb_class_list.Items[lb_class_list.SelectedIndex].ToString();
			String tableName = "COURSES";
			ArrayList gv;
			
			string[] columns = new string[]{};
			string[] parameters = new string[]{};
			gv = (ArrayList)Utility.searchForMultiple(tableName,columns,parameters, true);
			// Every course whose name equals the selected text is updated, not just the first.
			foreach(Cyroza.Database.COURSES item in gv)
			{
				if (item.NAME == curr_gv)
				{
					item.BADGE_REF = get_badge_ref(lb_curr_badge.Items[lb_curr_badge.SelectedIndex].ToString());
					Utility.DefaultBroker.Persist(item);

					//make the badge-to-course integrity constraint hold
					Cyroza.Database.BADGES badge = Cyroza.Database.BADGES.Retrieve(item.BADGE_REF);
					badge.COURSE_REF = item.COURSE_ID;
					Utility.DefaultBroker.Persist(badge);
				}
			}
		}

        /// <summary>
        /// Builds the root level for badge name bn the same way fill_sub_reqs builds children. It
        /// relies on the caller having cleared tree_reqs so that Nodes[i] is the newest root.
        /// </summary>
        private void fill_reqs(string bn)
        {
            Cyroza.Database.BADGES curr_badge = Badges.getBadgeByName(bn);

            System.Collections.ArrayList all_reqs = Requirement.GetAllRequirements(curr_badge.BADGE_ID);
            string curr_parent = "";
            int i = 0;
            foreach (Cyroza.Database.REQUIREMENTS item in all_reqs)
            {
                if (item.PARENT_REQ_REF == curr_parent && i.ToString() == item.REQ_LETTER)
                {
                    tree_reqs.Nodes.Add(item.DESCRIPTION);
                    this.fill_sub_reqs(item.REQUIREMENT_ID, curr_badge.BADGE_ID, tree_reqs.Nodes[i]);
                    i++;
                }
            }
        }

		/// <summary>
		/// Returns the BADGE_ID of the first badge named bn, or an empty string when none matches.
		/// </summary>
		private string get_badge_ref(string bn)
		{
			String tableName = "BADGES";
			ArrayList bl;
			string[] columns = new string[]{};
			string[] parameters = new string[]{};
			//This searches through the badges object.
			bl = (ArrayList)Utility.searchForMultiple(tableName,columns,parameters, true);
			foreach(Cyroza.Database.BADGES item in bl)
			{
				if (item.NAME == bn)
					return item.BADGE_ID;
			}
			return "";
		}

		private void ManageBadges_Load(object sender, System.EventArgs e)
		{
			// Keeps Change disabled until a badge selection enables it.
			b_change_badge.Enabled = false;
		}

		public override void ClearContents()
		{
		}
    }
}
