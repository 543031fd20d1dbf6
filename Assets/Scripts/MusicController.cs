/*
 * Plays the menu and win music plus the click and car sounds, all at a shared volume level. That
 * level is an index into soundLevel: it is loaded from PlayerPrefs in Awake, applied in Start and
 * stepped by ChangeMusicLevel, which also swaps the button sprite and saves it. A won level
 * switches to music[1] through GameController's StopGame event, and BackHome returns to music[0].
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MusicController : Singleton<MusicController> {
	[SerializeField]
	private AudioSource source, clickSource, carSource;
	public Action<float> effectSources;
	[SerializeField]
	private AudioClip[] music;
	[SerializeField]
	public float[] soundLevel = new float[] {1f, 0f};
	[SerializeField]
	public Sprite[] soundLevelSprites;
	[SerializeField]
	public Image soundButtonImage;

	public int currentSoundLevel { get; private set; }
	public int currentEffectLevel { get; private set; }

	void Awake(){
        Singleton<GameController>.instance.StopGame += StopGame;
		currentSoundLevel = PlayerPrefs.GetInt ("soundlevel", 0);
	}

	void OnDestroy(){
	}

	void StartGame(){
	}

	void StopGame(){
		source.clip = music [1];
		source.Play ();
	}

    public void BackHome() {
        source.clip = music[0];
        source.Play();
    }

    void Start(){
		source.volume = soundLevel [currentSoundLevel];
		clickSource.volume = soundLevel [currentSoundLevel];
		carSource.volume = soundLevel [currentSoundLevel];
		soundButtonImage.sprite = soundLevelSprites [currentSoundLevel];
		source.clip = music [0];
		source.Play ();
	}

	/// <summary>
	/// Restarts the music when it has stopped at the start of the clip, checking every 0.2 seconds
	/// while it is playing or paused partway.
	/// </summary>
	IEnumerator CleanUpSoundEnum(){
		while (true) {
			
			if(!source.isPlaying && source.time <= 0){
				source.Play();
			}
			else{
				yield return new WaitForSeconds(0.2f);
			}
		}
	}

	public void Pause(bool state){
		if (state) {
			source.Pause ();
		} else {
			source.Play ();
		}
	}

	public void ClickPlay(){
		clickSource.Play ();
	}

	public void CarPlay(){
		carSource.Play();
	}

	public void ChangeMusicLevel(){
		currentSoundLevel = GetSoundLevel (currentSoundLevel);
		source.volume = soundLevel [currentSoundLevel];
		clickSource.volume = soundLevel [currentSoundLevel];
		carSource.volume = soundLevel [currentSoundLevel];
		soundButtonImage.sprite = soundLevelSprites [currentSoundLevel];
		PlayerPrefs.SetInt ("soundlevel", currentSoundLevel);
	}

	/// <summary>
	/// Moves to the next index and wraps to 0 after the last one; with the default two levels {1,
	/// 0} it toggles between full volume and silence.
	/// </summary>
	private int GetSoundLevel(int savedVar) {
		if (savedVar + 1 >= soundLevel.Length) {
			savedVar = 0;
		} else {
			savedVar++;
		}
		return savedVar;
	}
}
