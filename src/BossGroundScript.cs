using UnityEngine;

/// <summary>
/// A boss that roams waypoints, is alerted by sight or its proxi sensor, then chases the player or
/// runs to a waypoint away from them. It records its defeat once.
/// </summary>
public class BossGroundScript : CubeEnemyAIRevised
{
	//the waypoint the boss is heading to, and the ones it just came from
	public Transform currentControlPoint;
	public Transform previousControlPoint;
	public Transform previousControlPoint2;
	public BossProxiSensor proxi;

	//whether or not the boss is running after being alerted
	private bool run;
	private bool isCube;

	/// <summary>
	/// patrolWaypoints needs more than samplesize entries besides the current one, and outside
	/// chase the two previous ones as well, so that every slot gets a waypoint.
	/// </summary>
	private int samplesize = 3;

	//if the player already beat the boss, lock it as dead
	void OnEnable()
	{
		if (SaveManager.instance.LoadSavePropertyValue(SaveManager.Completed_BossFight))
		{
			startScript = false;
			cubeDead = true;
		}
	}

	private void Start()
	{
		// The boss first heads for waypoint 0, so patrolWaypoints must not be empty.
		currentControlPoint = patrolWaypoints[0];
	}

	//Returns the waypoints closest to the boss, skipping the current one
	//and, unless chasing, the ones it just came from
	private Transform[] findClosestWaypoints()
	{
		Transform[] closest = new Transform[samplesize];
		// Each pass keeps the nearest waypoint not taken by an earlier slot, so the result runs
		// nearest first.
		for (int i = 0; i < samplesize; i++)
		{
			Transform nearest = null;
			foreach (Transform t in patrolWaypoints)
			{
				if (!t.Equals(currentControlPoint))
				{
					// During chase, recently visited waypoints may be picked again.
					if ((state != states.chase && 
						!t.Equals(previousControlPoint) &&
						!t.Equals(previousControlPoint2)) ||
						state == states.chase)
					{
						if (nearest == null)
						{
							bool alreadyPicked = false;
							// A waypoint already placed in an earlier slot is skipped, which keeps
							// the picks distinct.
							for (int j = 0; j < i && !alreadyPicked; j++)
							{
								if (closest[j].Equals(t))
								{
									alreadyPicked = true;
								}
							}
							if (!alreadyPicked)
							{
								nearest = t;
							}
						}
						else if (Vector3.Distance(t.position, transform.position) < 
							Vector3.Distance(nearest.position, transform.position))
						{
							bool alreadyPicked = false;
							for (int j = 0; j < i && !alreadyPicked; j++)
							{
								if (closest[j].Equals(t))
								{
									alreadyPicked = true;
								}
							}
							if (!alreadyPicked)
							{
								nearest = t;
							}
						}
					}
				}
			}
			closest[i] = nearest;
		}
		return closest;
	}

	//we have to give the boss a target each time, this is determined through the number
	//of targets. Gains the one that is the farthest from the player
	private Transform furthestFromPlayer(Transform[] nearby)
	{
		Transform furthest = nearby[0];
		for (int j = 1; j < nearby.Length; j++)
		{
			if (Vector3.Distance(nearby[j].position, player.transform.position) > 
				Vector3.Distance(furthest.position, player.transform.position))
			{
				furthest = nearby[j];
			}
		}
		return furthest;
	}

	//used when the boss patrols, gets random direction
	private Transform randomDirection(Transform[] nearby)
	{
		// Random.Range with ints excludes the max, so any index from 0 to Length-1 can come back.
		return nearby[Random.Range(0, nearby.Length)];
	}

	//main update class for choosing the boss's target / status
	void Update()
	{
		//if it gets to this cube, saves the game
		if (cubeDead)
		{
			// The boss is made kinematic so physics no longer moves it once dead.
			rb.isKinematic = true;
			// The save and checkpoint are written only once. Disabling the script stops later
			// frames from repeating them.
			if (!SaveManager.instance.LoadSavePropertyValue(SaveManager.Completed_BossFight))
			{
				SaveManager.instance.SaveProperty(SaveManager.Completed_BossFight, true);

				CheckpointLoadManager.instance.SaveAtPlayerPosition();
				this.enabled = false;
			}
		}

		if (state == states.chase) {
			// Scaling by deltaTime eases speed toward runSpeed over several frames instead of
			// jumping to it.
			nav.speed = Mathf.Lerp(nav.speed, runSpeed, Time.deltaTime);
		}
		if (!cubeDead && nav.enabled && startScript) {
			//patrol / chase status when boss reaches it's current target
			if (state == states.patrol || state == states.chase) {
				// On arrival within 0.5 units the boss goes idle before it picks again.
				if (nav.remainingDistance < 0.5) {
					state = states.idle;
					changeState ();
				}
			}
			//if the player can be seen or if the player is within a specific back range, switch to alert status
			if (sight.alert && !run) {
				state = states.alert;
				nav.Stop();
			} else if (proxi.detected && !run) {
				state = states.alert;
			}
			//alert status for when the boss sees the player, and waits before running excitedly after them
			if (state == states.alert) {
				// timer counts frames, so alertTimer and idleTimer are frame counts and pass
				// faster at higher frame rates.
				timer += 1;
				sightingSprite.sprite = questionMark;
				sightingSprite.enabled = true;
				if (timer > alertTimer) {
					nav.Resume();
					sightingSprite.sprite = exclamationMark; //switchign spriats
					timer = 0;
					// The boss chases only if it saw the player while they are not cube-shaped.
					// Proxi-only detection or cube shape makes it flee instead.
					if (sight.alert && PlayerManager.instance.shape != PlayerManager.PlayerShape.cube) {
						state = states.chase; //chase is if boss saw player
						run = true;
					} else {
						nav.Resume();
						run = true;
						state = states.spin; //spin is used if the player sheds their cube, or if the boss is straying.
					}
					if (alertSoundController) {
						alertSound.Play ();
						alertSoundController = false;
					}
					changeState ();
					return;
				}
			} else if (state == states.idle) { //idle is when boss has reached target with no player in sight
				timer += 1;
				run = false; //boss is not runnign
				if (timer > idleTimer) {
					timer = 0;
					alertSoundController = true; //bosses need to occasioanlly play sound
					state = states.patrol;
					changeState ();
				}
			}
		}
	}

	//Method changes the boss's state periodically. Certain statuses are designated with 
	//specific speed / semi-random coordinates / text changes
	protected void changeState () {
		// While the agent is disabled, state changes have no effect on movement.
		if (nav.enabled) {
			switch (state) {
			case (states.searching): 
				break;
			//boss has seen the player / is triggered by proxi
			case (states.chase): 
				sightingSprite.enabled = true;
				enemyAnimator.ReturnToLocomotionState();

				previousControlPoint2 = previousControlPoint; //uses control points to make sure that it doesnt target a waypoint that it just came from.
				previousControlPoint = currentControlPoint;
				// The player's position is sampled once, so the boss runs to where the player was
				// and goes idle there.
				target = player.transform.position;
				nav.destination = target;
				nav.stoppingDistance = 0;
				break;
			//spin happens when the boss socitally distances from the player
			case (states.spin): 
				sightingSprite.enabled = true;
				enemyAnimator.ReturnToLocomotionState();
				nav.speed = runSpeed;

				previousControlPoint2 = previousControlPoint;
				previousControlPoint = currentControlPoint;
				currentControlPoint = furthestFromPlayer(findClosestWaypoints());
				target = currentControlPoint.position;
				nav.destination = target;
				nav.stoppingDistance = 0;
				// Spin leaves the boss in patrol so that Update's arrival check handles it. Speed
				// stays at runSpeed until the next patrol pick sets walkSpeed.
				state = states.patrol;
				break;
			//getting each new target
			case (states.patrol): 
				enemyAnimator.ReturnToLocomotionState();

				previousControlPoint2 = previousControlPoint;
				previousControlPoint = currentControlPoint;
				currentControlPoint = randomDirection(findClosestWaypoints());
				target = currentControlPoint.position;
				nav.destination = target;
				nav.speed = walkSpeed;
				nav.stoppingDistance = 0;
				break;
			//relaxed idle
			case (states.idle): 
				enemyAnimator.ReturnToLocomotionState();
				sightingSprite.enabled = false;
				// Zero speed holds the boss in place while the idle timer runs.
				nav.speed = 0;
				break;
			//the boss has spotted the player, changing stance and granting a floating question mark to show
			case (states.alert): 
				nav.Stop();
				sightingSprite.enabled = true;
				nav.speed = walkSpeed;
				sightingSprite.sprite = questionMark;
				nav.destination = target;
				// The boss stops within alertRange of the last target rather than on it.
				nav.stoppingDistance = alertRange;
				break;
			}
		}
	}
}
