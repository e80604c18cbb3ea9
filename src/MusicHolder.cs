/*
 * Plays background music and sound effects from one object that is kept across scene loads. Awake
 * keeps the first instance in the static instance field, destroys later duplicates and starts the
 * music. The play methods and StopGameMusic check DataManager's mute flags, where a value of 1
 * means muted.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicHolder : MonoBehaviour
{
	public static MusicHolder instance = null;
	public GameManager gm;

	[Header("Music Source")]
	public AudioSource audioSourceMusic1;
	public AudioSource audioSourceSound;
	public AudioSource audioSourceDrag;
	public AudioSource audioSourceTree;

	[Header("Sound Effect Source")]
	public AudioClip buttonClick;
	public AudioClip ballHittingTree;
	public AudioClip ballSideCrash;
	public AudioClip collectCoin;
	public AudioClip coinMagnetActivation;
	public AudioClip superBallActivation;
	public AudioClip drag;
	public AudioClip getGift;
	public AudioClip giftOpen;
	public AudioClip snowManHit;
	public AudioClip treeFalling;

	static Dictionary<string, int> tk;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
		} else {
			if (instance != this) {
				Destroy (gameObject);
			}
		}
		DontDestroyOnLoad (gameObject);

		PlayGameMusic ();
	}

	/// <summary>
	/// Maps a sound name to its clip. Most effects share audioSourceSound, so a new effect cuts off
	/// the one still playing; drag and treeFalling have their own sources and can overlap it. An
	/// unknown name plays nothing.
	/// </summary>
	public void PlaySound(string str)
	{
		if (DataManager.isMuteSound == 1)
			return;

		switch (str) {
		case "ButtonClick":
			audioSourceSound.clip = buttonClick;
			audioSourceSound.Play ();
			break;
		case "ballHittingTree":
			audioSourceSound.clip = ballHittingTree;
			audioSourceSound.Play ();
			break;
		case "ballSideCrash":
			audioSourceSound.clip = ballSideCrash;
			audioSourceSound.Play ();
			break;
		case "collectCoin":
			audioSourceSound.clip = collectCoin;
			audioSourceSound.Play ();
			break;
		case "coinMagnetActivation":
			audioSourceSound.clip = coinMagnetActivation;
			audioSourceSound.Play ();
			break;
		case "superBallActivation":
			audioSourceSound.clip = superBallActivation;
			audioSourceSound.Play ();
			break;
		case "drag":
			audioSourceDrag.clip = drag;
			audioSourceDrag.Play ();
			break;
		case "getGift":
			audioSourceSound.clip = getGift;
			audioSourceSound.Play ();
			break;
		case "giftOpen":
			audioSourceSound.clip = giftOpen;
			audioSourceSound.Play ();
			break;
		case "snowManHit":
			audioSourceSound.clip = snowManHit;
			audioSourceSound.Play ();
			break;
		case "treeFalling":
			audioSourceTree.clip = treeFalling;
			audioSourceTree.Play ();
			break;
		}
	}

	public void StopDragSound()
	{
		audioSourceDrag.Stop ();
	}

	public void PlayGameMusic()
	{
		if (DataManager.isMuteMusic == 1)
			return;

		audioSourceMusic1.Play();
	}

	/// <summary>
	/// Pauses rather than stops, so PlayGameMusic resumes from the same point; nothing happens
	/// while music is muted.
	/// </summary>
	public void StopGameMusic()
	{
		if (DataManager.isMuteMusic == 1)
			return;

		audioSourceMusic1.Pause();
	}

	public void PlayMusic()
	{
		if (DataManager.isMuteMusic == 1)
			return;

		PlayGameMusic();
	}

	/// <summary>
	/// Unlike StopGameMusic, this stops even when muted and rewinds, so the next Play starts from
	/// the beginning.
	/// </summary>
	public void StopMusic()
	{
		audioSourceMusic1.Stop();
	}

	/// <summary>
	/// Toggles between pause and resume using DataManager.isMusicPaused, without checking the mute
	/// flag.
	/// </summary>
	public void PauseMusic()
	{
		if (!DataManager.isMusicPaused) 
		{
			audioSourceMusic1.Pause ();
			DataManager.isMusicPaused = true;
		} 
		else 
		{
			audioSourceMusic1.Play ();
			DataManager.isMusicPaused = false;
		}
	}
}
