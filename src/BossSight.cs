using UnityEngine;

public class BossSight : CubeSightRevised
{
	public void OnTriggerStay(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			/* Makes the sight trigger look a bit diagonally up at the player's head instead of straight on, and a little wider */
			directionOfPlayer = PlayerManager.instance.transform.position - (transform.position + Vector3.up * 3);
			// Both the angle test and the ray start from an eye point 3 units above the pivot.
			angleToPlayer = Vector3.Angle(directionOfPlayer, transform.forward);

			// Half of viewAngle is the cone limit. A viewAngle of 90 accepts players within 45
			// degrees.
			if (angleToPlayer < viewAngle * 0.5f)
			{
				RaycastHit hit;
				// A ray that hits nothing within FOV.radius leaves timer, seen and alert
				// unchanged.
				if (Physics.Raycast(transform.position + Vector3.up * 3, directionOfPlayer.normalized, out hit, FOV.radius, hittable))
				{
					// The cube shape is never seen. A ray that first hits anything other than the
					// player clears timer, seen and alert.
					if (hit.collider.gameObject == player && PlayerManager.instance.shape != PlayerManager.PlayerShape.cube)
					{
						timer++;
						seen = true;
						getDetectionArea(angleToPlayer);
					}
					else
					{
						timer = 0;
						seen = false;
						alert = false;
					}
				}
			}
			else
			{
				timer = 0;
				seen = false;
				alert = false;
			}
		}
	}
}
