/*
 * Holds the music and sound-effect switches and volumes for one shared instance. It plays
 * background music on the "Audio" object's AudioSource and plays one-shot clips at the world
 * origin.
 */
using UnityEngine;

public class AudioUtil {
	#region Singleton
	private static AudioUtil instance;
	public AudioUtil() {}
	private void Init() {

	}
	public static AudioUtil GetInstance(){
		if (instance == null){
			instance = new AudioUtil();
			instance.Init();
		}
		return instance;
	}
	#endregion

	public bool isMusicOn = true;
	public bool isSoundEffectOn = true;
	private Vector3 audioPlayPosition = new Vector3(0, 0, 0);
	private AudioClip buttonClickedSound;
	public float musicVolume = 1.0f;
	public float soundEffectVolume = 1.0f;

	#region Play & Pause
	/// <summary>
	/// Swaps in commonBGM only while the current clip is named "BGM". It sets the volume to half of
	/// musicVolume, so 0.8 gives 0.4, and plays only when the clip was swapped or the source was
	/// re-enabled, and music is on.
	/// </summary>
	public void ResetBGMusicClip(AudioClip commonBGM){
		AudioSource bgMusic = GameObject.Find("Audio").GetComponent<AudioSource>();
		if (bgMusic != null) {
			bool toPlayMusic = false;
			if (commonBGM != null) {
				if (bgMusic.clip.name == "BGM") {
					bgMusic.clip = commonBGM;
					toPlayMusic = true;
				}
			}
			bgMusic.volume = 0.5f * musicVolume;
			if (!bgMusic.enabled) {
				bgMusic.enabled = true;
				toPlayMusic = true;
			}

			if (toPlayMusic && GetInstance().isMusicOn) {
				bgMusic.Play();
			}
		}
	}
	#endregion

	public void PlayButtonClickedSound(){
		if (isSoundEffectOn) {
			if (buttonClickedSound == null) {
				// Loaded from Resources on first use and cached for later clicks.
				buttonClickedSound = Resources.Load("audio/Common/ButtonClick") as AudioClip;
			}
			if (buttonClickedSound != null) {
				AudioSource.PlayClipAtPoint(buttonClickedSound, audioPlayPosition, soundEffectVolume);
			}
		}
	}

	public void PlaySoundEffect(AudioClip audioClip){
		if (isSoundEffectOn) {
			AudioSource.PlayClipAtPoint(audioClip, audioPlayPosition, soundEffectVolume);
		}
	}
}
