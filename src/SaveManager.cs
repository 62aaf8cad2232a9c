using UnityEngine;

/// <summary>
/// Singleton that keeps progress flags in PlayerPrefs, 1 for true and 0 for false.
/// </summary>
public class SaveManager : MonoBehaviour
{
	public const string Completed_BossFight = "Completed_BossFight";
	public const string Completed_MorphTutorial = "Completed_MorphTutorial";

	private static SaveManager _instance;
	/// <summary>
	/// Searches the scene when Awake has not registered an instance yet. Returns null, after
	/// logging, when no manager exists.
	/// </summary>
	public static SaveManager instance
	{
		get
		{
			if (_instance == null) // if there isn't an instance then search the scene for one
			{
				_instance = (SaveManager)FindObjectOfType(typeof(SaveManager));

				// if there is none still then throw an error
				if (_instance == null)
				{
					Debug.LogError("An instance of " + typeof(SaveManager) + " is needed in the scene, but there is none.");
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

	// A key that was never saved reads as false.
	public bool LoadSavePropertyValue(string key)
	{
		return PlayerPrefs.GetInt(key) == 1;
	}

	public void SaveProperty(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
