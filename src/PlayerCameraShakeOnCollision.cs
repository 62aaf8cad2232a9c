using UnityEngine;

/// <summary>
/// Attached to the player. Knocks out a live cube enemy hit from behind and shakes the camera in
/// proportion to the impact.
/// </summary>
public class PlayerCameraShakeOnCollision : MonoBehaviour
{
	// Player Crash Knockback On Other Enemies
	[Header("Player Pushing Enemy Collision Variables")]
	[SerializeField]
	private float explosivePushForce = 3;
	[SerializeField]
	private float upwardsTrajectory;
	[SerializeField]
	private float explosionRadius = 1;
	[SerializeField]
	private ForceMode explosionMode;

	private readonly string deadEnemyTag = "CubeCorpse";

	// Camera Shake Variables
	private float impactMagnitude = 0;
	[SerializeField]
	private ShakeTransformEventData data;

	private CubeEnemyAIRevised enemy;
	public void killEnemy(Collision collision)
	{

	}

	// Collision
	private void OnCollisionEnter(Collision collision)
	{
		// Shake amplitude scales with impact speed. An asset amplitude of 1 and a 6 m/s hit give
		// 6.
		impactMagnitude = collision.relativeVelocity.magnitude;

		// Enemy Collision
		if (collision.gameObject.CompareTag("Cube Enemy"))
		{
			enemy = collision.gameObject.GetComponent<CubeEnemyAIRevised>();
			// Any object tagged "Cube Enemy" must carry CubeEnemyAIRevised.
			if (!enemy.cubeDead)
			{
				if (enemy.backHit)
				{
					enemy.backCollider.killed();
					// The body is made dynamic first, because forces have no effect on a kinematic
					// Rigidbody. The explosion is centred on the player, so it pushes the enemy away.
					enemy.rb.isKinematic = false;
					enemy.rb.useGravity = true;
					enemy.rb.AddExplosionForce(explosivePushForce, transform.position, explosionRadius, upwardsTrajectory, explosionMode);
					PlayerCameraRig.instance.cameraTransformShaker.AddShakeEvent(
						data.amplitude * impactMagnitude, data.frequency, data.duration,
						data.blendOverLifetime, data.target);
					// Marking the cube dead and retagging it means later hits skip both the kill
					// and the shake.
					enemy.cubeDead = true;
					enemy.tag = deadEnemyTag;
				}
			}
		}
	}
}
