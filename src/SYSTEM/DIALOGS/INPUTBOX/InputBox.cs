using System.Windows.Forms;

namespace Taltadex
{
	/// <summary>
	/// Output of an input dialog box: the button used to close it and the entered text.
	/// </summary>
	public class InputBoxResult
	{
		public DialogResult ReturnCode;
		public string Text;

		public InputBoxResult()
		{
		}
	}
}
