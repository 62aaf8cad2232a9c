using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that holds the cube enemies still during an event, such as a glow pillar cinematic.
/// </summary>
public class EnemyManager : MonoBehaviour
{
	// Only these are released again, so AI that was off before (the boss's ground AI) stays off.
	private List<CubeEnemyAIRevised> heldEnemies = new List<CubeEnemyAIRevised>();

	private static EnemyManager _instance;
	// Searched for in the scene when read before this Awake has run.
	public static EnemyManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (EnemyManager)FindObjectOfType(typeof(EnemyManager));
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
	/// True: every live enemy's AI is turned off and its agent stopped. False: those enemies get
	/// their AI and agent back.
	/// </summary>
	public void HandleEnemiesDuringEvent(bool eventStarted)
	{
		if (eventStarted)
		{
			foreach (CubeEnemyAIRevised enemy in FindObjectsOfType<CubeEnemyAIRevised>())
			{
				if (enemy.enabled && !enemy.cubeDead)
				{
					enemy.enabled = false;
					// isStopped can only be set on an enabled agent; one riding a platform is off.
					if (enemy.nav.enabled)
					{
						enemy.nav.isStopped = true;
					}
					heldEnemies.Add(enemy);
				}
			}
		}
		else
		{
			foreach (CubeEnemyAIRevised enemy in heldEnemies)
			{
				enemy.enabled = true;
				if (enemy.nav.enabled)
				{
					enemy.nav.isStopped = false;
				}
			}
			heldEnemies.Clear();
		}
	}
}
