using UnityEngine;
using PreviewLabs;

/// <summary>
/// Receives toggleMusic and toggleSound on the MainCamera. A stored true flag means that the
/// music or the sound is off.
/// </summary>
public class SoundManager : MonoBehaviour {
	public AudioSource music;
	
	void Start () {
		applyFlags();
	}
	
	void toggleMusic()
	{
		flipFlag("Music");
	}
	
	void toggleSound()
	{
		flipFlag("Sound");
	}
	
	void flipFlag(string key)
	{
		PreviewLabs.PlayerPrefs.SetBool(key, !PreviewLabs.PlayerPrefs.GetBool(key));
		PreviewLabs.PlayerPrefs.Flush();
		applyFlags();
	}
	
	void applyFlags()
	{
		music.mute = PreviewLabs.PlayerPrefs.GetBool("Music");
		AudioListener.volume = PreviewLabs.PlayerPrefs.GetBool("Sound") ? 0f : 1f;
	}
}
