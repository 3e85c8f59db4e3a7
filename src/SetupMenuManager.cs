/*
 * Builds a settings and credits screen with UIToolkit. Start creates every widget hidden at alpha
 * 0 and sizes it by a factor taken from the screen width. fadeInSetupTrigger rebuilds the three
 * two-state buttons from saved preferences, enables the widgets and fades them in over 0.3
 * seconds. fadeOutTrigger disables them and fades them out. Each touch handler plays this object's
 * AudioSource, then opens a web page, toggles a saved setting or messages the main camera. Tilt
 * sensitivity is kept in a field while the slider moves and is written to preferences only in
 * OnDisable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PreviewLabs;

public class SetupMenuManager : MonoBehaviour {
	public UIToolkit setupToolkit;
	private UITextInstance _state;
	private UITextInstance _touched;
	private int _count;
	public GameObject SetupUIParent;
	private Vector3 scaleVector;
	
	private UIButton title;
	
	private UIButton credits;
	private UIButton obrazoButton;
	private UIButton thanks;
	private UIButton unityButton;
	private UIButton matthewButton;
	
	private UIButton adsButton;
	
	private UIButton menuButton;
	
	private UIButton sliderTitle;
	
	private UIStateButton soundButton;
	private UIStateButton musicButton;
	private UIStateButton controlsButton;
	
	UISlider sensSlider;
	/// <summary>
	/// Holds the slider value between its onChange callbacks and OnDisable. Start overwrites this
	/// with the stored value, whose default is also 0.7.
	/// </summary>
	private float sliderSensitivity = .7f;
	
	void Start () {
		
		scaleVector = new Vector3(1,1,1);
		
		// Width 1024 gives 1024/1280 = 0.8. Width 2048 takes the other branch and gives 2048/2560
		// = 0.8. Width 2560 gives 1.0.
		if(Screen.width < 2048)
		{
			scaleVector = new Vector3(Screen.width / 1280.0f, Screen.width / 1280.0f, 1);
		}else
		{
			scaleVector = new Vector3(Screen.width / 2560.0f, Screen.width / 2560.0f, 1);
		}
		
		//left top
		title = UIButton.create(setupToolkit, "title.png", "title.png", 0,0);
		title.scale = scaleVector;
		title.positionFromTop(.20f,0);
		title.disabled = true;
		// A zero-length fade to alpha 0 hides the widget from the start, and fadeInUI later brings
		// it back.
		title.alphaTo(0f,0f,Easing.Linear.easeOut);
		
		//setup controls
		PreviewLabs.PlayerPrefs.SetBool("Controls",PreviewLabs.PlayerPrefs.GetBool("Controls",true));
		setupStateButtons();
		
		
		//credits
		credits = UIButton.create(setupToolkit, "credits.png", "credits.png", 0, 0);
		credits.scale = scaleVector;
		credits.positionFromTopRight(.35f,0.07f);
		credits.alphaTo(0f,0f,Easing.Linear.easeOut);
		
		
		//middle top
		obrazoButton = UIButton.create(setupToolkit, "obrazo.png", "obrazo.png", 0, 0);
		obrazoButton.scale = scaleVector;
		// Widens the area that still counts as a touch on this button.
		obrazoButton.highlightedTouchOffsets = new UIEdgeOffsets(10);
		obrazoButton.positionFromTopRight(.47f,.165f);
		obrazoButton.onTouchUpInside += onOBRAZOTouched;
		obrazoButton.alphaTo(0f,0f,Easing.Linear.easeOut);
		

		//middle credits
		thanks = UIButton.create(setupToolkit, "thanks.png", "thanks.png", 0, 0);
		thanks.scale = scaleVector;
		thanks.highlightedTouchOffsets = new UIEdgeOffsets(30);
		thanks.positionFromTopRight(.57f,.03f);
		thanks.alphaTo(0f,0f,Easing.Linear.easeOut);
		
		
		//middle top
		unityButton = UIButton.create(setupToolkit, "unity.png", "unity.png", 0, 0);
		unityButton.scale = scaleVector;
		unityButton.highlightedTouchOffsets = new UIEdgeOffsets(30);
		unityButton.positionFromTopRight(.64f,.3f);
		unityButton.onTouchUpInside += onUnityTouched;
		unityButton.alphaTo(0f,0f,Easing.Linear.easeOut);
		
		
		//middle credits
		matthewButton = UIButton.create(setupToolkit, "musicBy.png", "musicBy.png", 0, 0);
		matthewButton.scale = scaleVector;
		matthewButton.highlightedTouchOffsets = new UIEdgeOffsets(30);
		matthewButton.positionFromTopRight(.665f,.03f);
		matthewButton.onTouchUpInside += onMatthewTouched;
		matthewButton.alphaTo(0f,0f,Easing.Linear.easeOut);
		
		
		//bottom left
		adsButton = UIButton.create(setupToolkit, "removeAdsUp.png", "removeAdsDown.png", 0, 0);
		adsButton.scale = scaleVector;
		adsButton.highlightedTouchOffsets = new UIEdgeOffsets(30);
		adsButton.positionFromBottomLeft(.01f,.01f);
		adsButton.onTouchUpInside += onMoreAppsTouched;
		adsButton.alphaTo(0f,0f,Easing.Linear.easeOut);
		
		
		
		//return button
		menuButton = UIButton.create(setupToolkit, "menuUp.png", "menuDown.png", 0, 0);
		menuButton.scale = scaleVector;
		menuButton.highlightedTouchOffsets = new UIEdgeOffsets(30);

		menuButton.positionFromBottomRight(.01f,.01f);


		menuButton.onTouchUpInside += onMenuButtonTouched;
		menuButton.alphaTo(0f,0f,Easing.Linear.easeOut);
		
		
		
		
		//slider title
		sliderTitle = UIButton.create(setupToolkit, "sliderTitle.fw.png", "sliderTitle.fw.png", 0, 0);
		// The slider parts use 62.5% of the shared scale, for example 0.8 * 0.625 = 0.5.
		sliderTitle.scale = (scaleVector * .625f);
		sliderTitle.positionFromTopLeft(.7f, .18f);
		sliderTitle.disabled = true;
		sliderTitle.alphaTo(0f, 0f, Easing.Linear.easeOut);
		
		//slider
		sliderSensitivity = PreviewLabs.PlayerPrefs.GetFloat("TiltSensitivity", .7f);
		sensSlider = UISlider.create(setupToolkit, "sliderTop.fw.png", "sliderBg.fw.png", 0, 0, UISliderLayout.Horizontal, 2, true);
		sensSlider.highlightedTouchOffsets = new UIEdgeOffsets(200, 200, 200, 200);
		// Only updates the field. Nothing is saved until OnDisable runs.
		sensSlider.onChange += delegate (UISlider sender, float val)
		{
			UpdateSensitivity(val);
		};
		sensSlider.scale = (scaleVector * .625f);
		sensSlider.positionFromTopLeft(.75f, .12f);
		sensSlider.value = sliderSensitivity;
		// Stays disabled until fadeInSetupTrigger enables it.
		sensSlider.disabled = true;
		sensSlider.alphaTo(0f,0f,Easing.Linear.easeOut);
		
	}
	
	/// <summary>
	/// Creates the controls, music and sound buttons, each disabled and hidden. fadeInSetupTrigger
	/// calls this again after destroying the old instances, so a caller must destroy them first or
	/// duplicates would be left behind.
	/// </summary>
	void setupStateButtons()
	{

		// Both controls states share one pressed image.
		string[] buttonUps = new string[2] {"tiltOnUp.png","touchOnUp.png"};
		string[] buttonDowns = new string[2] {"controlsOnDown.png","controlsOnDown.png"};
		
		// Must run before create, because create receives these arrays after any reordering.
		setupStateStringArrays("Controls", buttonUps, buttonDowns);
		
		controlsButton = UIStateButton.create(setupToolkit, buttonUps, buttonDowns, 0, 0);
		controlsButton.scale = scaleVector;
		controlsButton.highlightedTouchOffsets = new UIEdgeOffsets(30);
		controlsButton.positionFromTopLeft(.34f, .15f);
		controlsButton.onTouchUpInside += onControlsSwitch;
		controlsButton.alphaTo(0f, 0f, Easing.Linear.easeOut);
		controlsButton.disabled = true;
		
		
		
		buttonUps = new string[2] {"musicOnUp.png","musicOffUp.png"};
		buttonDowns = new string[2] {"musicOnDown.png","musicOffDown.png"};
		
		setupStateStringArrays("Music", buttonUps, buttonDowns);
		
		musicButton = UIStateButton.create(setupToolkit, buttonUps, buttonDowns, 0, 0);
		musicButton.scale = scaleVector;
		musicButton.highlightedTouchOffsets = new UIEdgeOffsets(30);
		musicButton.positionFromTopLeft(.46f, .15f);
		musicButton.onTouchUpInside += onMuteMusic;
		musicButton.alphaTo(0f, 0f, Easing.Linear.easeOut);
		musicButton.disabled = true;
		
		
		buttonUps = new string[2] {"soundOnUp.png","soundOffUp.png"};
		buttonDowns = new string[2] {"soundOnDown.png","soundOffDown.png"};
		
		setupStateStringArrays("Sound", buttonUps, buttonDowns);
		
		soundButton = UIStateButton.create(setupToolkit, buttonUps, buttonDowns, 0, 0);
		soundButton.scale = scaleVector;
		soundButton.highlightedTouchOffsets = new UIEdgeOffsets(30);
		soundButton.positionFromTopLeft(.58f, .15f);
		soundButton.onTouchUpInside += onMuteSound;
		soundButton.alphaTo(0f, 0f, Easing.Linear.easeOut);
		soundButton.disabled = true;
		
	}
	
	/// <summary>
	/// Reverses both arrays in place when the stored bool for key is true, so the reordering
	/// reaches the arrays that the caller then passes to UIStateButton.create.
	/// </summary>
	void setupStateStringArrays(string key, string[] Ups,string[] Downs)
	{
		bool flip = PreviewLabs.PlayerPrefs.GetBool(key);
		if(flip)
		{
			flipStringArray(Ups);
			flipStringArray(Downs);
		}
	}
	
	/// <summary>
	/// Reverses the caller's array in place by reading from a copy. Writing straight into the array
	/// would overwrite entries before they are read. Empty and one-element arrays come back unchanged.
	/// </summary>
	void flipStringArray(string[] array)
	{
		string[] copy = new string[array.Length];
		array.CopyTo(copy,0);
		for(int i = 0; i < array.Length; i++)
		{
			// For two entries, i = 0 takes copy[1] and i = 1 takes copy[0].
			array[i] = copy[copy.Length - 1 - i];
		}
	}
	
	/// <summary>
	/// The three state buttons stay enabled here; fadeOutUI disables them once its fade ends.
	/// Title, credits and thanks are not touched.
	/// </summary>
	public void fadeOutTrigger()
	{
		
		obrazoButton.disabled = true;
		unityButton.disabled = true;
		matthewButton.disabled = true;
		
		menuButton.disabled = true;
		
		sliderTitle.disabled = true;
		sensSlider.disabled = true;
		
		adsButton.disabled = true;
		
		StartCoroutine( fadeOutUI() );
	}
	
	public void fadeInSetupTrigger()
	{
		// Destroys and rebuilds the state buttons so their image order follows preferences as they
		// stand now, including changes made while this screen was hidden.
		controlsButton.destroy();
		musicButton.destroy();
		soundButton.destroy();
		setupStateButtons();
		// Re-enables the buttons, since setupStateButtons leaves them disabled.
		controlsButton.disabled = false;
		musicButton.disabled = false;
		soundButton.disabled = false;
		obrazoButton.disabled = false;
		
		unityButton.disabled = false;
		matthewButton.disabled = false;
		
		menuButton.disabled = false;
		
		sliderTitle.disabled = false;
		sensSlider.disabled = false;
		
		adsButton.disabled = false;
		
		StartCoroutine( fadeInUI() );
	}
	
	/// <summary>
	/// Starts a 0.3-second fade from 1 to 0 on every widget at once. Because every fade has the
	/// same length, waiting on the menu button's animation covers all of them.
	/// </summary>
	IEnumerator fadeOutUI()
	{
		
		 
		UIAnimation aniTitle = title.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		
		UIAnimation aniControls = controlsButton.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		UIAnimation aniMusic = musicButton.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		UIAnimation aniSound = soundButton.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		
		
		UIAnimation aniCredits = credits.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		
		UIAnimation aniObrazo = obrazoButton.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		UIAnimation aniThanks = thanks.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		
		UIAnimation aniUnity = unityButton.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		UIAnimation aniMatthew = matthewButton.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		
		UIAnimation aniAds = adsButton.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);

		UIAnimation aniMenu = menuButton.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		
		UIAnimation aniSliderTitle = sliderTitle.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		UIAnimation aniSlider = sensSlider.alphaFromTo(.3f, 1f,0, Easing.Linear.easeOut);
		
		yield return aniMenu.chain();
		// The state buttons are disabled only after the fade, so they remain touchable while they
		// fade.
		controlsButton.disabled = true;
		musicButton.disabled = true;
		soundButton.disabled = true;
		
	}
	
	IEnumerator fadeInUI()
	{

		// Fades from 0 to 1, matching the hidden state set in Start and by setupStateButtons.
		UIAnimation aniTitle = title.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		
		UIAnimation aniControls = controlsButton.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		UIAnimation aniMusic = musicButton.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		UIAnimation aniSound = soundButton.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		
		UIAnimation aniCredits = credits.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		
		UIAnimation aniObrazo = obrazoButton.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		UIAnimation aniThanks = thanks.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		
		UIAnimation aniUnity = unityButton.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		UIAnimation aniMatthew = matthewButton.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		
		UIAnimation aniAds = adsButton.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		
		
		
		UIAnimation aniMenu = menuButton.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		
		UIAnimation aniSliderTitle = sliderTitle.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		UIAnimation aniSlider = sensSlider.alphaFromTo(.3f,0, 1f, Easing.Linear.easeIn);
		 
		yield return aniMenu.chain();

	}

	/// <summary>
	/// Fades this screen out first. mainMenu then waits before the other screen is faded in.
	/// </summary>
	void onMenuButtonTouched(UIButton sender)
	{
		GetComponent<AudioSource>().Play();
		
		fadeOutTrigger();
		
		StartCoroutine(mainMenu());
	}
	
	IEnumerator mainMenu()
	{
		// 0.31 seconds is just past the 0.3-second fade, so the setup widgets are gone before the
		// main menu fades in.
		yield return new WaitForSeconds(.31f);
		// Looks up a component named MainMenuManager on this same GameObject. If there is none,
		// GetComponent returns null and the SendMessage call throws.
		GetComponent("MainMenuManager").SendMessage("fadeInMainTrigger");
	}
	
	void onUnityTouched(UIButton sender)
	{
		GetComponent<AudioSource>().Play();
		Application.OpenURL("http://unity3d.com/");
	}
	void onPrimeTouched(UIButton sender)
	{
		GetComponent<AudioSource>().Play();
		Application.OpenURL("http://prime31.com/");
	}
	void onMatthewTouched(UIButton sender)
	{
		GetComponent<AudioSource>().Play();
		Application.OpenURL("http://composer.example/");
	}
	void onOBRAZOTouched(UIButton sender)
	{
		GetComponent<AudioSource>().Play();
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
	}
	void onRemoveAdsTouched(UIButton sender)
	{
		GetComponent<AudioSource>().Play();
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
	}
	/// <summary>
	/// Inverts the stored Controls bool and flushes at once, unlike sensitivity, which is saved
	/// only on disable.
	/// </summary>
	void onControlsSwitch(UIButton sender)
	{
		GetComponent<AudioSource>().Play();
		bool flip = PreviewLabs.PlayerPrefs.GetBool("Controls");
		if(!flip)
		{
			PreviewLabs.PlayerPrefs.SetBool("Controls",true);
		}else
		{
			PreviewLabs.PlayerPrefs.SetBool("Controls",false);
		}
		PreviewLabs.PlayerPrefs.Flush();
		
	}
	void onMuteMusic(UIButton sender)
	{
		GetComponent<AudioSource>().Play();
		// Sends the message to whichever object is tagged MainCamera. If no object has that tag,
		// the lookup returns null and the call throws.
		GameObject.FindGameObjectWithTag("MainCamera").SendMessage("toggleMusic");
	}
	void onMuteSound(UIButton sender)
	{
		GetComponent<AudioSource>().Play();
		GameObject.FindGameObjectWithTag("MainCamera").SendMessage("toggleSound");
	}
	
	void onMoreAppsTouched(UIButton sender)
	{
		
		GetComponent<AudioSource>().Play();
		
		Debug.Log("CHARTBOOST - SHOW MORE APPS & CACHE");
		
		
		
		Application.OpenURL(
			"https://play.google.com/store/apps/developer?id=Sample+Studio"
			);
	}
	
	/// <summary>
	/// Called from the slider's onChange. It only keeps the latest value for OnDisable to save.
	/// </summary>
	void UpdateSensitivity(float val)
	{
		
		sliderSensitivity = val;
		
	}
	
	/// <summary>
	/// The only place the sensitivity is saved. A slider change made without this running is not
	/// persisted.
	/// </summary>
	void OnDisable() //just in case
	{
		PreviewLabs.PlayerPrefs.SetFloat("TiltSensitivity", sliderSensitivity);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
}
