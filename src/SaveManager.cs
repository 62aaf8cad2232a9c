using UnityEngine;

/// <summary>
/// Singleton that keeps progress flags in PlayerPrefs, 1 for true and 0 for false.
/// </summary>
public class SaveManager : MonoBehaviour
{
	public const string Completed_BossFight = "Completed_BossFight";
	public const string Completed_MorphTutorial = "Completed_MorphTutorial";

	private static SaveManager _instance;
	// Searched for in the scene when read before this Awake has run.
	public static SaveManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (SaveManager)FindObjectOfType(typeof(SaveManager));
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
