/*
 * Drives an airborne boss. It waits in an idle state, then turns toward one of four fixed points,
 * and repeats. When its sight raises an alert, it chases by turning toward the player and asks the
 * director to alert nearby enemies. Update runs this state machine every frame, using a timer that
 * counts frames. Once the platform stops or the boss is grounded, the boss hands control to the
 * ground AI and removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class BossEnemyAI : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer sightingSprite;
	[SerializeField]
	private Sprite questionMark;
	[SerializeField]
	private Sprite exclamationMark;
	[SerializeField]
	private int idleTimer;
	[SerializeField]
	private float rotationSpeed;

	/// <summary>
	/// Counts frames, not seconds, because each Update adds one. It is reset to zero on every state
	/// change.
	/// </summary>
	private int timer;
	private CubeSightRevised sight;

	public CubeEnemyAIRevised.states state;
	private Vector3 lookTarget;
	private Vector3[] lookWaypoints;
	private int lookWaypointsIndex;
	private Vector3 lastSpotted;

	public bool grounded = false;
	public CubeEnemyAIRevised groundScript;
	public BoxCollider feetCollider;

	public MovablePlatform platform;

	void Start()
	{
		state = CubeEnemyAIRevised.states.idle;
		sight = gameObject.GetComponent<BossSight>();

		groundScript = GetComponent<CubeEnemyAIRevised>();

		// The points are fixed in world space from the starting pose: one unit ahead, right,
		// behind and left. Later movement does not shift them.
		lookWaypoints = new Vector3[4];
		lookWaypoints[0] = transform.position + transform.forward;
		lookWaypoints[1] = transform.position + transform.right;
		lookWaypoints[2] = transform.position - transform.forward;
		lookWaypoints[3] = transform.position - transform.right;
	}

	void Update()
	{
		// An alert overrides every state and zeroes the timer each frame, so the chase timeout
		// only starts counting after the alert clears. Each alert frame also starts another
		// director coroutine.
		if (sight.alert == true)
		{
			callForHelp();
			sightingSprite.enabled = true;
			sightingSprite.sprite = exclamationMark;

			state = CubeEnemyAIRevised.states.chase;
			timer = 0;
		}

		else if (state == CubeEnemyAIRevised.states.chase)
		{
			timer += 1;

			if (timer > idleTimer)
			{
				timer = 0;
				state = CubeEnemyAIRevised.states.spin;
				changeStates();
			}
		}

		if (state == CubeEnemyAIRevised.states.idle)
		{
			timer += 1;

			if (timer > idleTimer)
			{
				timer = 0;
				state = CubeEnemyAIRevised.states.spin;
				changeStates();
			}
		}
		else if (state == CubeEnemyAIRevised.states.spin)
		{

			rotate180();
			timer += 1;
			// Spin length falls as rotationSpeed rises. At 5 the spin lasts 21 frames, because the
			// timer must exceed 100 / 5 = 20.
			if (timer > 100 / rotationSpeed)
			{
				timer = 0;
				state = CubeEnemyAIRevised.states.idle;
				changeStates();
			}
		}
		else if (state == CubeEnemyAIRevised.states.chase)
		{
			// rotate180 turns toward the player's position.
			lookTarget = PlayerManager.instance.transform.position;
			// talkToDirector reports this position after its wait.
			lastSpotted = PlayerManager.instance.transform.position;
			rotate180();
		}

		/* When Level 5 Platform is 100% stopped, AI will immediately land and de-respawn */
		if (platform.getControlButtonSize() == 0 || grounded)
		{
			GetComponent<NavMeshAgent>().enabled = true;

			Destroy(feetCollider);

			// The boss sight is replaced by a plain one that keeps the FOV and hittable mask, with
			// range set to 10, and is given to the ground script. Destroy(this) stops this Update,
			// so the handover happens once.
			CubeSightRevised groundSight = gameObject.AddComponent<CubeSightRevised>();
			groundSight.FOV = sight.FOV;
			groundSight.hittable = sight.hittable;
			Destroy(sight);
			groundSight.range = 10;

			groundScript.enabled = true;
			groundScript.sight = groundSight;

			Destroy(this);
		}
	}

	private void changeStates()
	{
		switch (state)
		{
			case CubeEnemyAIRevised.states.idle:
				sightingSprite.enabled = false;
				break;
			case CubeEnemyAIRevised.states.spin:
				sightingSprite.enabled = false;
				// Steps through the waypoints in turn and wraps the index back to 0 after the
				// fourth.
				if (lookWaypoints.Length != 0)
				{
					lookTarget = lookWaypoints[lookWaypointsIndex];
					lookWaypointsIndex++;
					if (lookWaypointsIndex >= lookWaypoints.Length)
					{
						lookWaypointsIndex = 0;
					}
				}
				break;
		}
	}

	private void rotate180()
	{
		Vector3 newTargetDir = (lookTarget - transform.position).normalized;

		Quaternion rot = Quaternion.LookRotation(new Vector3(newTargetDir.x, transform.position.y, newTargetDir.z));

		Vector3 rotDir = rot.eulerAngles;
		// Keeps only the yaw, so the boss turns in place without pitching or rolling. The Slerp
		// then eases toward that heading each frame.
		rot = Quaternion.Euler(new Vector3(0, rotDir.y, 0));

		transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * rotationSpeed);
	}

	private void callForHelp()
	{
		StartCoroutine(talkToDirector());
	}

	private IEnumerator talkToDirector()
	{
		yield return BeepUtility.Wait_Two;
		// lastSpotted is read after the wait, so the director gets the latest sighting, not the
		// one from when the call started.
		DirectorAIScript.instance.alertNearby(lastSpotted);
	}
}
