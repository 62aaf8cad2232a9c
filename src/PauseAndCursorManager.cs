using UnityEngine;

/// <summary>
/// Singleton that pauses the game: Escape toggles GamePaused and stops or restarts time.
/// </summary>
public class PauseAndCursorManager : MonoBehaviour
{
	[HideInInspector]
	public bool GamePaused;

	private static PauseAndCursorManager _instance;
	/// <summary>
	/// Searches the scene when Awake has not registered an instance yet. Returns null, after
	/// logging, when no manager exists.
	/// </summary>
	public static PauseAndCursorManager instance
	{
		get
		{
			if (_instance == null) // if there isn't an instance then search the scene for one
			{
				_instance = (PauseAndCursorManager)FindObjectOfType(typeof(PauseAndCursorManager));

				// if there is none still then throw an error
				if (_instance == null)
				{
					Debug.LogError("An instance of " + typeof(PauseAndCursorManager) + " is needed in the scene, but there is none.");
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

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GamePaused = !GamePaused;
			// A time scale of 0 stops physics and every deltaTime-driven script until unpaused.
			Time.timeScale = GamePaused ? 0 : 1;
		}
	}
}
