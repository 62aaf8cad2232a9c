using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton that fades the background music tracks in and out for cinematic events.
/// </summary>
public class AudioManager : MonoBehaviour
{
	[Header("Background Music")]
	[SerializeField] private AudioSource introAudio;
	[SerializeField] private AudioSource level5Audio;
	[SerializeField] private AudioSource endmenuAudio;
	[Tooltip("Seconds a fade in or fade out takes")]
	[SerializeField] private float fadeTime = 2f;

	private static AudioManager _instance;
	// Searched for in the scene when read before this Awake has run.
	public static AudioManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (AudioManager)FindObjectOfType(typeof(AudioManager));
			}
			return _instance;
		}
	}

	public void Awake()
	{
		// Only the first instance is kept; a duplicate destroys its own object.
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
		}
	}

	public void FadeIntroAudio()
	{
		StartCoroutine(FadeIn(introAudio));
	}

	public void FadeOutAudio(SceneLoadingManager.LevelBuildIndex level)
	{
		StartCoroutine(FadeOut(LevelAudio(level)));
	}

	public void FadeInAudio(SceneLoadingManager.LevelBuildIndex level)
	{
		StartCoroutine(FadeIn(LevelAudio(level)));
	}

	private AudioSource LevelAudio(SceneLoadingManager.LevelBuildIndex level)
	{
		return level == SceneLoadingManager.LevelBuildIndex.level5 ? level5Audio : endmenuAudio;
	}

	// Plays the track from silence and raises it to full volume over fadeTime seconds.
	private IEnumerator FadeIn(AudioSource audio)
	{
		audio.volume = 0;
		audio.Play();
		while (audio.volume < 1)
		{
			audio.volume = Mathf.Clamp(audio.volume + Time.deltaTime / fadeTime, 0, 1);
			yield return null;
		}
	}

	// Lowers the track to silence over fadeTime seconds, then stops it.
	private IEnumerator FadeOut(AudioSource audio)
	{
		while (audio.volume > 0)
		{
			audio.volume = Mathf.Clamp(audio.volume - Time.deltaTime / fadeTime, 0, 1);
			yield return null;
		}
		audio.Stop();
	}
}
