/*
 * Provides a control for building a badge definition and saving it with its tree of requirements.
 * The user types a badge name and submits it, which locks the name and makes it the single root
 * node of the tree. After that the course list and date box are enabled, and sub-requirements can
 * be added under any selected node. The Exit & Save button is enabled only while is_ready holds.
 * Saving persists the badge, then walks the tree so each requirement row is stored.
 */
namespace Cyroza.Forms
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Cyroza.Middleware;
	using Database;
	using Gentle.Framework;

	public class AddBadge : CyroZaControl
	{
		/// <summary>
		/// Exposes the save button so a hosting form can attach its own Click handler to it.
		/// </summary>
		public Button SaveAndExitButton {
			get {return b_save;}
		}

		private Label label2;
		private Label label3;
		private TreeView tree_reqs;
		private TextBox tb_new_req;
		private Button b_add_sub_req;
		private Button b_save;
		private Label lbl_badge_name;
		private TextBox tb_badge_name;
		private ListBox lb_course;
		private TextBox tb_date;
		private Button b_submit;

		/// <summary>
		/// Resets the control for a fresh badge, then calls AddBadge_Load so both buttons and the
		/// course and date fields end up disabled. Clearing the text boxes fires their TextChanged
		/// handlers, but the Load call overrides whatever they set on b_save.
		/// </summary>
		public void addNewBadge()
		{
			this.tree_reqs.Nodes.Clear();
			this.tb_badge_name.Text = "";
			this.tb_date.Text = "";
			this.lb_course.SelectedIndex = -1;
			this.tb_badge_name.Enabled = true;
			this.b_submit.Enabled = true;
			AddBadge_Load(this, EventArgs.Empty);
		}

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddBadge()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			refresh_courses();
		}

		public override void ShowControl(Staffman currUser)
		{
			// The list is cleared before refilling so that showing the control more than once does
			// not duplicate course names.
			base.ShowControl(currUser);
			lb_course.Items.Clear();
			refresh_courses();
		}
		private void refresh_courses()
		{
			string tablename = "COURSES";
			string[] fields = new string[]{};
			string[] matches = new string[]{};
			// Empty field and match arrays are passed, and each result is cast to COURSES; only
			// the NAME of each course is shown.
			ArrayList courses = (ArrayList)Cyroza.Middleware.Utility.searchForMultiple(tablename,fields,matches,true);

			this.lb_course.Update();
			foreach (COURSES course in courses)
				lb_course.Items.Add(course.NAME);
			lb_course.EndUpdate();
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.tree_reqs = new System.Windows.Forms.TreeView();
			this.tb_new_req = new System.Windows.Forms.TextBox();
			this.b_add_sub_req = new System.Windows.Forms.Button();
			this.lbl_badge_name = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.tb_badge_name = new System.Windows.Forms.TextBox();
			this.lb_course = new System.Windows.Forms.ListBox();
			this.tb_date = new System.Windows.Forms.TextBox();
			this.b_save = new System.Windows.Forms.Button();
			this.b_submit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tree_reqs
			// 
			this.tree_reqs.ImageIndex = -1;
			this.tree_reqs.Location = new System.Drawing.Point(24, 16);
			this.tree_reqs.Name = "tree_reqs";
			this.tree_reqs.SelectedImageIndex = -1;
			this.tree_reqs.Size = new System.Drawing.Size(232, 368);
			this.tree_reqs.TabIndex = 0;
			// 
			// tb_new_req
			// 
			this.tb_new_req.Location = new System.Drawing.Point(24, 408);
			this.tb_new_req.Name = "tb_new_req";
			this.tb_new_req.Size = new System.Drawing.Size(232, 20);
			this.tb_new_req.TabIndex = 1;
			this.tb_new_req.Text = "";
			// 
			// b_add_sub_req
			// 
			this.b_add_sub_req.Location = new System.Drawing.Point(24, 456);
			this.b_add_sub_req.Name = "b_add_sub_req";
			this.b_add_sub_req.Size = new System.Drawing.Size(96, 40);
			this.b_add_sub_req.TabIndex = 3;
			this.b_add_sub_req.Text = "Add Sub Req";
			this.b_add_sub_req.Click += new System.EventHandler(this.b_add_sub_req_Click);
			// 
			// lbl_badge_name
			// 
			this.lbl_badge_name.Location = new System.Drawing.Point(304, 32);
			this.lbl_badge_name.Name = "lbl_badge_name";
			this.lbl_badge_name.Size = new System.Drawing.Size(112, 40);
			this.lbl_badge_name.TabIndex = 4;
			this.lbl_badge_name.Text = "Badge Name";
			this.lbl_badge_name.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(304, 96);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(112, 40);
			this.label2.TabIndex = 5;
			this.label2.Text = "Course";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(304, 160);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(112, 40);
			this.label3.TabIndex = 6;
			this.label3.Text = "Date";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// tb_badge_name
			// 
			this.tb_badge_name.Location = new System.Drawing.Point(432, 32);
			this.tb_badge_name.Name = "tb_badge_name";
			this.tb_badge_name.Size = new System.Drawing.Size(128, 20);
			this.tb_badge_name.TabIndex = 7;
			this.tb_badge_name.Text = "";
			this.tb_badge_name.TextChanged += new System.EventHandler(this.tb_badge_name_TextChanged);
			// 
			// lb_course
			// 
			this.lb_course.Location = new System.Drawing.Point(432, 96);
			this.lb_course.Name = "lb_course";
			this.lb_course.Size = new System.Drawing.Size(128, 30);
			this.lb_course.TabIndex = 8;
			this.lb_course.SelectedIndexChanged += new System.EventHandler(this.lb_course_SelectedIndexChanged);
			// 
			// tb_date
			// 
			this.tb_date.Location = new System.Drawing.Point(432, 168);
			this.tb_date.Name = "tb_date";
			this.tb_date.Size = new System.Drawing.Size(128, 20);
			this.tb_date.TabIndex = 9;
			this.tb_date.Text = "";
			this.tb_date.TextChanged += new System.EventHandler(this.tb_date_TextChanged);
			// 
			// b_save
			// 
			this.b_save.Location = new System.Drawing.Point(312, 360);
			this.b_save.Name = "b_save";
			this.b_save.Size = new System.Drawing.Size(104, 64);
			this.b_save.TabIndex = 10;
			this.b_save.Text = "Exit & Save";
			this.b_save.Click += new System.EventHandler(this.b_save_Click);
			// 
			// b_submit
			// 
			this.b_submit.Location = new System.Drawing.Point(584, 32);
			this.b_submit.Name = "b_submit";
			this.b_submit.Size = new System.Drawing.Size(96, 32);
			this.b_submit.TabIndex = 11;
			this.b_submit.Text = "Submit";
			this.b_submit.Click += new System.EventHandler(this.b_submit_Click_1);
			// 
			// AddBadge
			// 
			this.Controls.Add(this.b_submit);
			this.Controls.Add(this.b_save);
			this.Controls.Add(this.tb_date);
			this.Controls.Add(this.lb_course);
			this.Controls.Add(this.tb_badge_name);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lbl_badge_name);
			this.Controls.Add(this.b_add_sub_req);
			this.Controls.Add(this.tb_new_req);
			this.Controls.Add(this.tree_reqs);
			this.Name = "AddBadge";
			this.Size = new System.Drawing.Size(1024, 645);
			this.Load += new System.EventHandler(this.AddBadge_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void b_add_sub_req_Click(object sender, System.EventArgs e)
		{
			if (this.tree_reqs.SelectedNode == null)
				return;
			this.tree_reqs.Update();
			// The new requirement text becomes a child of the selected node, so nesting depth
			// follows which node the user selected.
			this.tree_reqs.SelectedNode.Nodes.Add(new TreeNode(this.tb_new_req.Text));
			this.tree_reqs.EndUpdate();
		}

		/// <summary>
		/// Stores each child of n as a requirement of the badge, recursing depth-first. For
		/// example, a root with children "A" and "B", where "A" has a child "A1", stores A (letter
		/// "0", parent ""), then A1 (letter "0", parent A's REQUIREMENT_ID), then B (letter "1",
		/// parent "").
		/// </summary>
		private void store_reqs(TreeNode n, string parent_ref, string badge_ref)
		{
			REQUIREMENTS requirement;
			for (int i = 0; i < n.Nodes.Count; i++)
			{
				requirement = Requirement.generateRequirement();
				requirement.PARENT_REQ_REF = parent_ref;
				requirement.BADGE_REF = badge_ref;
				requirement.DESCRIPTION = n.Nodes[i].Text;
				// REQ_LETTER holds the zero-based position among siblings as a number string, not
				// a letter.
				requirement.REQ_LETTER = i.ToString();
				if (n.Nodes[i].Nodes.Count == 0)
					requirement.CHILD_THRESHHOLD = 0;
				// The parent is persisted before its children are stored, and its REQUIREMENT_ID
				// is read afterwards so that the children can refer to it.
				Utility.DefaultBroker.Persist(requirement);
				if (n.Nodes[i].Nodes.Count > 0)
					store_reqs(n.Nodes[i], requirement.REQUIREMENT_ID, badge_ref);
			}
		}

		private void b_submit_Click(object sender, System.EventArgs e)
		{
			this.tree_reqs.Nodes.Add(this.tb_badge_name.Text);
		}

		private void b_save_Click(object sender, System.EventArgs e)
		{
			// Persists the badge first, so that its BADGE_ID can be passed to every requirement.
			BADGES badge = Badges.generateBadge();
			badge.NAME = this.tb_badge_name.Text;
			badge.REVISION_DATE = this.tb_date.Text;
			// Maps the selected course name back to a course reference through
			// Classes.getCourseRefByName.
			badge.COURSE_REF = Cyroza.Middleware.Classes.getCourseRefByName(this.lb_course.Items[this.lb_course.SelectedIndex].ToString());
			Utility.DefaultBroker.Persist(badge);
			// Nodes[0] is the badge-name root, which is not stored itself; its children become
			// top-level requirements with an empty parent reference.
			store_reqs(this.tree_reqs.Nodes[0], "", badge.BADGE_ID);
		}

		/// <summary>
		/// Rebuilds the tree with the badge name as its only root. With an empty name the tree
		/// stays empty, adding is disabled, and the method returns before locking anything.
		/// </summary>
		private void b_submit_Click_1(object sender, System.EventArgs e)
		{
			this.tree_reqs.Nodes.Clear();
			if (this.tb_badge_name.Text != "")
			{
				this.tree_reqs.Nodes.Add(this.tb_badge_name.Text);
				this.b_add_sub_req.Enabled = true;
			}
			else
				this.b_add_sub_req.Enabled = false;
		
			if (this.tb_badge_name.Text == "") return;
			this.tb_badge_name.Enabled = false;
			this.b_submit.Enabled = false;
			enable_fields();
		}

		private void AddBadge_Load(object sender, System.EventArgs e)
		{
			this.b_add_sub_req.Enabled = false;
			this.b_save.Enabled = false;
			disable_fields();
		}
		
		private void enable_fields()
		{
			this.lb_course.Enabled = true;
			this.tb_date.Enabled = true;
		}

		private void disable_fields()
		{
			this.lb_course.Enabled = false;
			this.tb_date.Enabled = false;
		}
		/// <summary>
		/// True only when the name and date are non-empty, a course is selected, and the tree has
		/// at least one node.
		/// </summary>
		private bool is_ready()
		{
			if (this.tb_badge_name.Text != "")
				if (this.tb_date.Text != "" && this.lb_course.SelectedIndex >= 0 && this.tree_reqs.Nodes.Count > 0)
					return true;
				else
					return false;
			else
				return false;
		}

		/// <summary>
		/// This handler and the two below re-evaluate is_ready, so the save button tracks the name,
		/// course and date inputs.
		/// </summary>
		private void tb_badge_name_TextChanged(object sender, System.EventArgs e)
		{
			if (is_ready())
				this.b_save.Enabled = true;
			else this.b_save.Enabled = false;
		}

		private void lb_course_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (is_ready())
				this.b_save.Enabled = true;
			else this.b_save.Enabled = false;
		}

		private void tb_date_TextChanged(object sender, System.EventArgs e)
		{
			if (is_ready())
				this.b_save.Enabled = true;
			else this.b_save.Enabled = false;
		}

		public override void ClearContents()
		{
		}
	}
}
