using UnityEngine;

/// <summary>
/// Singleton that sends the cube enemies near a sighting to search it.
/// </summary>
public class DirectorAIScript : MonoBehaviour
{
	[Tooltip("Enemies within this distance of the sighting go and search it")]
	[SerializeField]
	private float alertRadius = 15f;

	private static DirectorAIScript _instance;
	/// <summary>
	/// Searches the scene when Awake has not registered an instance yet. Returns null, after
	/// logging, when no manager exists.
	/// </summary>
	public static DirectorAIScript instance
	{
		get
		{
			if (_instance == null) // if there isn't an instance then search the scene for one
			{
				_instance = (DirectorAIScript)FindObjectOfType(typeof(DirectorAIScript));

				// if there is none still then throw an error
				if (_instance == null)
				{
					Debug.LogError("An instance of " + typeof(DirectorAIScript) + " is needed in the scene, but there is none.");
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

	/// <summary>
	/// Every live, enabled enemy within alertRadius of the position searches it. alertTo skips an
	/// enemy whose agent is off or has no path there.
	/// </summary>
	public void alertNearby(Vector3 position)
	{
		foreach (CubeEnemyAIRevised enemy in FindObjectsOfType<CubeEnemyAIRevised>())
		{
			if (enemy.enabled && !enemy.cubeDead && Vector3.Distance(enemy.transform.position, position) <= alertRadius)
			{
				enemy.alertTo(position);
			}
		}
	}
}
