using UnityEngine;

public class SpotlightAngleToPlayer : MonoBehaviour
{
	[HideInInspector]
	private Transform transform;
	private Light spotLight;
	private BossSight bossSight;	// When Boss Sights Player, Bool Becomes True

	// Angle To Player Check
	private Vector3 directionOfPlayer;		// The vector in directions (v3) to reach the player from the cube
	private float angleToPlayer;

	void Start()
	{
		transform = gameObject.transform;
		spotLight = GetComponent<Light>();
		bossSight = GetComponentInParent<BossSight>();
	}

	void Update()
	{
		RotateTowardsPlayerWhenPlayerMovesInFront();
	}

	private void RotateTowardsPlayerWhenPlayerMovesInFront()
	{
		// Pitch is 90 minus the angle between (light − player) and up. A player straight below
		// gives 90, and a player level with the light gives 0.
		transform.localRotation = Quaternion.Lerp(transform.localRotation,
			Quaternion.Euler(new Vector3(90 - Vector3.Angle(transform.position - PlayerManager.instance.transform.position, Vector3.up), -180, 0)), Time.deltaTime * 3);

		// Platformer Morph Lock On Boss Sight
		if (bossSight.seen)
		{
			/* Transform Variables */
			directionOfPlayer = PlayerManager.instance.transform.position - transform.position;
			angleToPlayer = Vector3.Angle(directionOfPlayer, transform.forward);

			// Morphing locks only while the boss sees the player and the player is within half
			// the spotAngle, the lit cone, of the light's forward. Otherwise lockMorphing is
			// cleared every frame.
			if (angleToPlayer <= spotLight.spotAngle / 2)
			{
				PlayerManager.instance.lockMorphing = true;
			}
			else
			{
				PlayerManager.instance.lockMorphing = false;
			}
		}
		else
		{
			PlayerManager.instance.lockMorphing = false;
		}
	}
}
