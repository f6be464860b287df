using System;
using System.Drawing;
using System.Windows.Forms;
using Cyroza.Middleware;
using Cyroza.Database;
using Cyroza.Storage;

namespace Cyroza.Forms
{
	/// <summary>
	/// Output of a BadgeSelectBox
	/// </summary>
	public class BadgeSelectBoxResult
	{
		/// <summary>
		/// Ignore when the window is closed without OK or Cancel.
		/// </summary>
		public DialogResult ReturnCode;//OK, Cancel to determine what the user clicked to close the dialog
		/// <summary>
		/// The REQUIREMENTS objects of the checked nodes; empty after Cancel.
		/// </summary>
		public System.Collections.ArrayList Requirements;
	}
	
	/// <summary>
	/// This is a utility class that creates an input dialog box to allow the user to select more information
	/// </summary>
	public class BadgeSelectBox
	{
		// Form controls:
		private static Form frmBadgeSelectDialog;
		private static Label lblPrompt;
		private static Button btnOK;
		private static Button btnCancel;
		private static TreeView tvBadgeReqs;

        /// <summary>
        /// All state is static, so only one dialog can be shown at a time; each Show builds a new
        /// form.
        /// </summary>
        private static string _formCaption = string.Empty;
        private static string _formPrompt = string.Empty;
        private static BadgeSelectBoxResult _outputResponse = new BadgeSelectBoxResult();
        private static string _defaultValue = string.Empty;
        /// <summary>
        /// -1 means no position was given, and LoadForm then centers the form.
        /// </summary>
        private static int _xPos = -1;
        private static int _yPos = -1;

        public BadgeSelectBox()
        {
        }

		#region Load div

		/// <summary>
		/// This method loads the form controls
		/// </summary>
		private static void InitializeComponent()
		{
			// Create the form controls; a position is only kept for the call that gives it
			_xPos = _yPos = -1;
			frmBadgeSelectDialog = new Form();
			tvBadgeReqs = new TreeView();
			btnOK = new Button();
			btnCancel = new Button();
			lblPrompt = new Label();
			frmBadgeSelectDialog.SuspendLayout();

			// tvBadgeReqs 
			tvBadgeReqs.CheckBoxes = true;
			tvBadgeReqs.ImageIndex = -1;
			tvBadgeReqs.Location = new Point(16, 32);
			tvBadgeReqs.Name = "tvBadgeReqs";
			tvBadgeReqs.Nodes.AddRange(new TreeNode[]{new TreeNode("Forestry", new TreeNode[]{new TreeNode("1a - Leaf Collection"), new TreeNode("1b - Leaf Collection"), new TreeNode("1c - Leaf Collection"), new TreeNode("1d - Leaf Collection"), new TreeNode("2 - Stump Collection")})});
			tvBadgeReqs.SelectedImageIndex = -1;
			tvBadgeReqs.Size = new Size(272, 272);
			tvBadgeReqs.TabIndex = 0;

			// btnOK
			btnOK.DialogResult = DialogResult.Cancel;
			btnOK.Font = new Font("Trebuchet MS", 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			btnOK.Location = new Point(40, 312);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(104, 40);
			btnOK.TabIndex = 1;
			btnOK.Text = "Ok";
			btnOK.Click += new System.EventHandler(btnOK_Click);

			// btnCancel
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Font = new Font("Trebuchet MS", 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			btnCancel.Location = new Point(160, 312);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(104, 40);
			btnCancel.TabIndex = 2;
			btnCancel.Text = "Cancel";
			btnCancel.Click += new System.EventHandler(btnCancel_Click);

			// lblPrompt
			lblPrompt.Font = new Font("Trebuchet MS", 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
			lblPrompt.Location = new Point(16, 16);
			lblPrompt.Name = "lblPrompt";
			lblPrompt.Size = new Size(264, 23);
			lblPrompt.TabIndex = 3;
			lblPrompt.Text = "Check all requirements you wish to add:";
			
			// frmBadgeSelectDialog
			frmBadgeSelectDialog.AcceptButton = btnOK;
			frmBadgeSelectDialog.AutoScaleBaseSize = new Size(5, 13);
			frmBadgeSelectDialog.CancelButton = btnCancel;
			frmBadgeSelectDialog.ClientSize = new Size(304, 358);
			frmBadgeSelectDialog.Controls.Add(btnCancel);
			frmBadgeSelectDialog.Controls.Add(btnOK);
			frmBadgeSelectDialog.Controls.Add(tvBadgeReqs);
			frmBadgeSelectDialog.Controls.Add(lblPrompt);
			frmBadgeSelectDialog.Name = "frmBadgeSelectDialog";
			frmBadgeSelectDialog.Text = "Select Requirements";
			frmBadgeSelectDialog.ResumeLayout(false);
		}

		#endregion Load div

		#region Utility div

		/// <summary>
		/// This method finalizes the form prior to showing it
		/// </summary>
		private static void LoadForm(BADGES badge, System.Collections.ArrayList checkedReqs)
		{
			// A new result is made for every showing, so a result returned earlier is not changed
			// by later calls.
			OutputResponse = new BadgeSelectBoxResult();
			OutputResponse.ReturnCode = DialogResult.Ignore; //Just in case code later causes some bogus  Dialog result
			OutputResponse.Requirements = new System.Collections.ArrayList();

			// Set Prompt, Title as captions
			lblPrompt.Text = _formPrompt;
			frmBadgeSelectDialog.Text = _formCaption;

			// Build the available requirements tree

			System.Collections.ArrayList allReqs = WorkRecord.getBadgeSubstantialRequirements(badge);
			// Drops the sample nodes InitializeComponent put in.
			tvBadgeReqs.Nodes.Clear();
			TreeNode badgeroot;
			badgeroot = new TreeNode(badge.NAME);
			badgeroot.Checked = false;

			// Every requirement goes directly under the badge root, because btnOK_Click reads only
			// Nodes[0].Nodes.
			foreach (REQUIREMENTS req in allReqs)
			{
				//Format that Req
				string formattedReqName = WorkRecord.getFullyQualifiedName(req);
				
				TreeNodeContainer childtn = new TreeNodeContainer(formattedReqName + " - " + req.DESCRIPTION);
				childtn.Data = req;
				// Matched by name string, so callers pass getFullyQualifiedName values, not
				// REQUIREMENTS objects.
				if (checkedReqs.Contains(formattedReqName))
					childtn.Checked = true;
				else
					childtn.Checked = false;

				badgeroot.Nodes.Add(childtn);
			}
			tvBadgeReqs.Nodes.Add(badgeroot);
			tvBadgeReqs.ExpandAll();

			// Resize the form to show, if there are enough lines for that to happen.
			int promptLines = 0;
			int indexOfNL = 0;
			string prompt = lblPrompt.Text;
			// Counts newlines, not lines: "a\nb\nc" gives 2, so the form grows 8 pixels; a count
			// of zero is raised to 1, adding 4.
			while (prompt.IndexOf("\n", indexOfNL) > -1)
			{
				promptLines++;
				indexOfNL = prompt.IndexOf("\n", indexOfNL) + 1;
			}
			if (promptLines == 0) promptLines = 1;

			// Change visible location of the form
			Rectangle screenBounds;
			// Manual placement happens only when both coordinates lie inside the primary working
			// area less 100; on a 1280-wide area, x must be under 1180.
			screenBounds = Screen.PrimaryScreen.WorkingArea;

			// Check form position
			if (_xPos >= 0 &&_xPos < screenBounds.Width - 100 && _yPos >= 0 &&_yPos < screenBounds.Height - 100)
			{
				frmBadgeSelectDialog.StartPosition = FormStartPosition.Manual;
				frmBadgeSelectDialog.Location = new Point (_xPos, _yPos);
			}
			else
				frmBadgeSelectDialog.StartPosition = FormStartPosition.CenterScreen;
			
			Size dialogSize = frmBadgeSelectDialog.Size;
			dialogSize.Height = dialogSize.Height + promptLines*4;
			frmBadgeSelectDialog.Size = dialogSize;
		}

		#endregion Utility div		 
		
		#region Event Div

		/// <summary>
		/// This method closes the form, and populates the output with information about 
		/// what the user selected
		/// </summary>
		private static void btnOK_Click(object sender, System.EventArgs e) 
		{
			// btnOK's own DialogResult is Cancel; the OK outcome exists only in ReturnCode.
			OutputResponse.ReturnCode = DialogResult.OK;
			OutputResponse.Requirements.Clear();

			// The cast holds because LoadForm adds only TreeNodeContainer nodes under the root.
			foreach (TreeNodeContainer tn in tvBadgeReqs.Nodes[0].Nodes)
			{
				if (tn.Checked)
					OutputResponse.Requirements.Add(tn.Data);
			}
			
			((System.ComponentModel.Component)frmBadgeSelectDialog).Dispose();
		}
		/// <summary>
		/// This method closes the form without doing anything
		/// </summary>
		private static void btnCancel_Click(object sender, System.EventArgs e)
		{
			OutputResponse.ReturnCode = DialogResult.Cancel;
			OutputResponse.Requirements.Clear ();
			((System.ComponentModel.Component)frmBadgeSelectDialog).Dispose();
		}

		#endregion Event Div

		#region Public Methods Div
		/// <summary>
		/// Launches a dialog with the passed-in information
		/// </summary>
		public static BadgeSelectBoxResult Show(string Prompt, string Title, BADGES forBadge)
		{
			InitializeComponent();
			FormCaption = Title;
			FormPrompt = Prompt;
			LoadForm(forBadge, new System.Collections.ArrayList());
			frmBadgeSelectDialog.ShowDialog();
			// The button handlers may already have disposed the form; a second Dispose has no
			// further effect.
			frmBadgeSelectDialog.Dispose();
			return OutputResponse;
		}

		/// <summary>
		/// Launches a dialog with the passed-in information, with specific requirements checked
		/// </summary>
		public static BadgeSelectBoxResult Show(string Prompt, string Title, BADGES forBadge, 
			System.Collections.ArrayList currCheckedReqs)
		{
			InitializeComponent();
			FormCaption = Title;
			FormPrompt = Prompt;
			LoadForm(forBadge, currCheckedReqs);
			frmBadgeSelectDialog.ShowDialog();
			frmBadgeSelectDialog.Dispose();
			return OutputResponse;
		}
		
		public static BadgeSelectBoxResult Show(string Prompt, string Title, int XPos, int YPos, 
			BADGES forBadge)
		{
			// The position is set after InitializeComponent, which resets it to -1.
			InitializeComponent();
			FormCaption = Title;
			FormPrompt = Prompt;
			XPosition = XPos;
			YPosition = YPos;
			LoadForm(forBadge, new System.Collections.ArrayList());
			frmBadgeSelectDialog.ShowDialog();
			frmBadgeSelectDialog.Dispose();
			return OutputResponse;
		}

		public static BadgeSelectBoxResult Show(string Prompt, string Title, int XPos, int YPos, 
			BADGES forBadge, System.Collections.ArrayList currCheckedReqs)
		{
			InitializeComponent();
			FormCaption = Title;
			FormPrompt = Prompt;
			XPosition = XPos;
			YPosition = YPos;
			LoadForm(forBadge, currCheckedReqs);
			frmBadgeSelectDialog.ShowDialog();
			frmBadgeSelectDialog.Dispose();
			return OutputResponse;
		}
#endregion

		#region Private Properties

		// Sets the Y Position on which to initially display the form
		private static int YPosition
		{
			set 
			{
				// Negative values are ignored, leaving -1 and a centered form.
				if (value >= 0) _yPos = value;
			}
		}

		// Sets the X Position on which to initially display the form
		private static int XPosition
		{
			set 
			{
				if (value >= 0) _xPos = value;
			}
		}

		/// <summary>
		/// Set the form title
		/// </summary>
		private static string FormCaption
		{
			set { _formCaption = value; }
		}

		/// <summary>
		/// Set the form prompt
		/// </summary>
		private static string FormPrompt
		{
			set { _formPrompt = value; }
		}

		/// <summary>
		/// Retrieves information about what option the user selected to close the form.
		/// Returns both the button used to close the form (Cancel or OK)
		/// as well as the checked requirements.
		/// </summary>
		private static BadgeSelectBoxResult OutputResponse
		{
			get { return _outputResponse; }
			set { _outputResponse = value; }
		}
		
		/// <summary>
		/// Set the default value
		/// </summary>
		private static string DefaultValue
		{
			set {_defaultValue = value;}
		}

		#endregion Private Properties
	}
}
