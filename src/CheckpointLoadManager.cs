using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that saves the player's position as the active level's checkpoint and puts the
/// player back there when the level loads again.
/// </summary>
public class CheckpointLoadManager : MonoBehaviour
{
	private static CheckpointLoadManager _instance;
	/// <summary>
	/// Searches the scene when Awake has not registered an instance yet. Returns null, after
	/// logging, when no manager exists.
	/// </summary>
	public static CheckpointLoadManager instance
	{
		get
		{
			if (_instance == null) // if there isn't an instance then search the scene for one
			{
				_instance = (CheckpointLoadManager)FindObjectOfType(typeof(CheckpointLoadManager));

				// if there is none still then throw an error
				if (_instance == null)
				{
					Debug.LogError("An instance of " + typeof(CheckpointLoadManager) + " is needed in the scene, but there is none.");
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
		string key = CheckpointKey();
		if (PlayerPrefs.HasKey(key + "_x"))
		{
			Vector3 checkpoint = new Vector3(PlayerPrefs.GetFloat(key + "_x"), PlayerPrefs.GetFloat(key + "_y"), PlayerPrefs.GetFloat(key + "_z"));
			// The player's parent is moved by the same amount, so a camera rig sharing that parent
			// keeps its offset to the player whichever Start runs first.
			PlayerManager.instance.playerParent.position += checkpoint - PlayerManager.instance.transform.position;
		}
	}

	public void SaveAtPlayerPosition()
	{
		string key = CheckpointKey();
		Vector3 position = PlayerManager.instance.transform.position;
		PlayerPrefs.SetFloat(key + "_x", position.x);
		PlayerPrefs.SetFloat(key + "_y", position.y);
		PlayerPrefs.SetFloat(key + "_z", position.z);
	}

	// One checkpoint per level, keyed by its build index.
	private string CheckpointKey()
	{
		return "Checkpoint_" + SceneManager.GetActiveScene().buildIndex;
	}
}
