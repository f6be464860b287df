using System.Drawing;
using System.Windows.Forms;

namespace Taltadex
{
	/// <summary>
	/// Output of an input dialog box: the button used to close it and the entered text.
	/// </summary>
	public class InputBoxResult
	{
		/// <summary>
		/// OK or Cancel. Closing the dialog from its title bar also gives Cancel.
		/// </summary>
		public DialogResult ReturnCode;
		public string Text;

		public InputBoxResult()
		{
		}
	}

	/// <summary>
	/// A modal dialog that asks the user for one line of text.
	/// </summary>
	public class InputBox
	{
		/// <summary>
		/// Launches the dialog; the result holds OK with the typed text, or Cancel.
		/// </summary>
		public static InputBoxResult Show(string Prompt, string Title)
		{
			Form frmInputDialog = new Form();
			Label lblPrompt = new Label();
			TextBox tbInput = new TextBox();
			Button btnOK = new Button();
			Button btnCancel = new Button();

			lblPrompt.Location = new Point(16, 16);
			lblPrompt.Size = new Size(264, 23);
			lblPrompt.Text = Prompt;
			tbInput.Location = new Point(16, 40);
			tbInput.Size = new Size(264, 20);
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(112, 72);
			btnOK.Text = "Ok";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(200, 72);
			btnCancel.Text = "Cancel";

			// Enter and Esc press OK and Cancel.
			frmInputDialog.AcceptButton = btnOK;
			frmInputDialog.CancelButton = btnCancel;
			frmInputDialog.ClientSize = new Size(296, 108);
			frmInputDialog.Controls.AddRange(new Control[] {lblPrompt, tbInput, btnOK, btnCancel});
			frmInputDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
			frmInputDialog.StartPosition = FormStartPosition.CenterScreen;
			frmInputDialog.Text = Title;

			InputBoxResult result = new InputBoxResult();
			result.ReturnCode = frmInputDialog.ShowDialog();
			// Read after the dialog closes and before Dispose. The text is returned even on
			// Cancel, so callers must check ReturnCode.
			result.Text = tbInput.Text;
			frmInputDialog.Dispose();
			return result;
		}
	}
}
