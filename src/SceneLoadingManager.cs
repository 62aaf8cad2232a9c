using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that reloads the level after a death and moves on to the next level once a cinematic
/// asks for the scene fade.
/// </summary>
public class SceneLoadingManager : MonoBehaviour
{
	// Build indices of the levels the scripts name.
	public enum LevelBuildIndex { level5 = 5, endmenu = 6 }

	[HideInInspector] public bool fadeScene;

	private static SceneLoadingManager _instance;
	// Searched for in the scene when read before this Awake has run.
	public static SceneLoadingManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (SceneLoadingManager)FindObjectOfType(typeof(SceneLoadingManager));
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

	void Update()
	{
		// Clearing the flag requests the next level only once.
		if (fadeScene)
		{
			fadeScene = false;
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
		}
	}

	// Loads the active level again; CheckpointLoadManager puts the player at its checkpoint.
	public void PlayerDeathReload()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}
}
