namespace Cyroza.Forms
{
	/// <summary>
	/// The control MainMenu keeps for its Logout/Login button; the login fields themselves are on MainMenu.
	/// </summary>
	public class Login : CyroZaControl
	{
		public override void ClearContents()
		{
			Hide();
		}
	}
}
