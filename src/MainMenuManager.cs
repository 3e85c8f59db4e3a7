using UnityEngine;
using System.Collections;

/// <summary>
/// The main menu. Its Setup button opens the setup screen, and the setup screen's menu button
/// brings it back through fadeInMainTrigger.
/// </summary>
public class MainMenuManager : MonoBehaviour {
	public UIToolkit mainToolkit;
	private UIButton setupButton;
	
	void Start () {
		
		// Scaled as the setup screen is: art drawn for 1280 wide, or for 2560 from 2048 up.
		Vector3 scaleVector = new Vector3(Screen.width / 1280.0f, Screen.width / 1280.0f, 1);
		if(Screen.width >= 2048)
		{
			scaleVector = new Vector3(Screen.width / 2560.0f, Screen.width / 2560.0f, 1);
		}
		
		// The game opens on the main menu, so the button shows and takes touches from the start.
		setupButton = UIButton.create(mainToolkit, "setupUp.png", "setupDown.png", 0, 0);
		setupButton.scale = scaleVector;
		setupButton.highlightedTouchOffsets = new UIEdgeOffsets(30);
		setupButton.positionFromTop(.4f, 0);
		setupButton.onTouchUpInside += onSetupButtonTouched;
	}
	
	void onSetupButtonTouched(UIButton sender)
	{
		GetComponent<AudioSource>().Play();
		setupButton.disabled = true;
		setupButton.alphaFromTo(.3f, 1f, 0, Easing.Linear.easeOut);
		StartCoroutine(setupMenu());
	}
	
	IEnumerator setupMenu()
	{
		// Waits just past the 0.3 s fade, as the setup screen does on its way back.
		yield return new WaitForSeconds(.31f);
		GetComponent("SetupMenuManager").SendMessage("fadeInSetupTrigger");
	}
	
	public void fadeInMainTrigger()
	{
		setupButton.disabled = false;
		setupButton.alphaFromTo(.3f, 0, 1f, Easing.Linear.easeIn);
	}
}
