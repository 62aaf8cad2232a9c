using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that fades the background music tracks in and out: a level's own track when the level
/// starts, and the others for cinematic events.
/// </summary>
public class AudioManager : MonoBehaviour
{
	[Header("Background Music")]
	[SerializeField]
	private AudioSource introAudio;
	[SerializeField]
	private AudioSource level5Audio;
	[SerializeField]
	private AudioSource endmenuAudio;
	[Tooltip("Seconds a fade in or fade out takes")]
	[SerializeField]
	private float fadeTime = 2f;

	// The fade running on each track; a new fade of a track replaces it.
	private Dictionary<AudioSource, Coroutine> fades = new Dictionary<AudioSource, Coroutine>();

	private static AudioManager _instance;
	/// <summary>
	/// Searches the scene when Awake has not registered an instance yet. Returns null, after
	/// logging, when no manager exists.
	/// </summary>
	public static AudioManager instance
	{
		get
		{
			if (_instance == null) // if there isn't an instance then search the scene for one
			{
				_instance = (AudioManager)FindObjectOfType(typeof(AudioManager));

				// if there is none still then throw an error
				if (_instance == null)
				{
					Debug.LogError("An instance of " + typeof(AudioManager) + " is needed in the scene, but there is none.");
				}
			}
			return _instance;
		}
	}

	public void Awake()
	{
		// the following is only here to make sure that there isn't more than one instance of this singleton
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
		}
	}

	void Start()
	{
		// Only the levels that LevelBuildIndex names have a track of their own.
		int level = SceneManager.GetActiveScene().buildIndex;
		if (System.Enum.IsDefined(typeof(SceneLoadingManager.LevelBuildIndex), level))
		{
			FadeInAudio((SceneLoadingManager.LevelBuildIndex)level);
		}
	}

	public void FadeIntroAudio()
	{
		Fade(introAudio, FadeIn(introAudio));
	}

	public void FadeOutAudio(SceneLoadingManager.LevelBuildIndex level)
	{
		Fade(LevelAudio(level), FadeOut(LevelAudio(level)));
	}

	public void FadeInAudio(SceneLoadingManager.LevelBuildIndex level)
	{
		Fade(LevelAudio(level), FadeIn(LevelAudio(level)));
	}

	private void Fade(AudioSource audio, IEnumerator fade)
	{
		Coroutine running;
		if (fades.TryGetValue(audio, out running))
		{
			StopCoroutine(running);
		}
		fades[audio] = StartCoroutine(fade);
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
