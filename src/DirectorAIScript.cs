using UnityEngine;

/// <summary>
/// Singleton that sends the cube enemies near a sighting to search it.
/// </summary>
public class DirectorAIScript : MonoBehaviour
{
	[Tooltip("Enemies within this distance of the sighting go and search it")]
	[SerializeField] private float alertRadius = 15f;

	private static DirectorAIScript _instance;
	// Searched for in the scene when read before this Awake has run.
	public static DirectorAIScript instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (DirectorAIScript)FindObjectOfType(typeof(DirectorAIScript));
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
