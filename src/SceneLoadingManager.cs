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
	/// <summary>
	/// Searches the scene when Awake has not registered an instance yet. Returns null, after
	/// logging, when no manager exists.
	/// </summary>
	public static SceneLoadingManager instance
	{
		get
		{
			if (_instance == null) // if there isn't an instance then search the scene for one
			{
				_instance = (SceneLoadingManager)FindObjectOfType(typeof(SceneLoadingManager));

				// if there is none still then throw an error
				if (_instance == null)
				{
					Debug.LogError("An instance of " + typeof(SceneLoadingManager) + " is needed in the scene, but there is none.");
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
