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
	/// <summary>
	/// Searches the scene when Awake has not registered an instance yet. Returns null, after
	/// logging, when no manager exists.
	/// </summary>
	public static EnemyManager instance
	{
		get
		{
			if (_instance == null) // if there isn't an instance then search the scene for one
			{
				_instance = (EnemyManager)FindObjectOfType(typeof(EnemyManager));

				// if there is none still then throw an error
				if (_instance == null)
				{
					Debug.LogError("An instance of " + typeof(EnemyManager) + " is needed in the scene, but there is none.");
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
