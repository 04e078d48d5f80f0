/*
 * Puts a menu command behind a stored email address. On click it asks users who are not signed in
 * to sign in, unless ConfigFile.IOSUnderReview is set. It then either opens an email prompt seeded
 * with the stored address or, when "playerEmail" already passes RegexUtilities.IsValidEmail,
 * switches the GUI to command; OnOK receives the address entered in the prompt.
 */
using UnityEngine;

public class EnterEmailChecker : MonoBehaviour

{
	public string command;
	public string poolName = "MainMenuView";

	private GuiManager gui;

	private string playerEmail = string.Empty;

	public void OnClick ()
	{
		if (!Social.localUser.authenticated && !ConfigFile.IOSUnderReview){
			NetworkChecker.Instance.AskSignIn();
			return;
		}
		
		if (gui == null)
			gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;

		playerEmail = PlayerPrefsWrapper.GetString("playerEmail", string.Empty);

		if (! RegexUtilities.IsValidEmail(playerEmail))
		{
			CheckEmail();
        } else {
			enabled = false;
			OnEmailEntered();
		}

    }
	
	public void CheckEmail()
	{
		if (gui == null)
			gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
		
		string seed = playerEmail;
		
		GameObject stack = GuiManager.ShowEnterEmailMessage(this.gameObject, seed);

		GuiManager.PushGui(stack, "Credit" );
    }
    
	void	OnOK(string Email)
	{
		playerEmail = Email;
		
		// An invalid address reopens the prompt one second later with the rejected text as its
		// seed; only a valid address is saved.
		if(! RegexUtilities.IsValidEmail(Email))
		{
			Invoke ("CheckEmail", 1);
			return;
		}

		PlayerPrefsWrapper.SetString ("playerEmail", Email);
		
		OnEmailEntered();
	}
	
	private void	OnEmailEntered()
	{
		// An empty command does nothing; otherwise the camera GUI is disabled, the GUI switches to
		// command and camera rotation is held off by setting DisableRotating to 1000.
		if (command != string.Empty){
			CameraRotate camera = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
			if(camera != null)
				camera.DisableGUI();
			GuiManager.SetGui(command, string.Empty);
			CameraRotate.instance.DisableRotating = 1000.0f;
		}
	}
	
	void	OnCancel(string Email)
	{

	}
}
