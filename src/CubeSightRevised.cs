using UnityEngine;

/// <summary>
/// An enemy's sight. While the player stays in the FOV trigger, within the view cone and with a
/// clear line, seen is set, and alert follows when the player is close or stays in view.
/// </summary>
public class CubeSightRevised : MonoBehaviour
{
	public bool alert;
	public bool seen;

	[Tooltip("The sphere trigger the sight runs in; its radius is how far the sight ray reaches")]
	public SphereCollider FOV;
	public LayerMask hittable;
	[Tooltip("Within this distance the player is spotted at once in the inner half of the cone")]
	public float range;
	[Tooltip("Full width of the view cone in degrees")]
	public float viewAngle = 90;
	[Tooltip("Frames the player must stay in view before the enemy is alerted anywhere in the cone")]
	[SerializeField]
	private int alertFrames = 60;

	protected Vector3 directionOfPlayer;
	protected float angleToPlayer;
	protected int timer;
	protected GameObject player;

	protected void Start()
	{
		player = PlayerManager.instance.gameObject;
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			// The angle test and the ray start from the enemy's own position.
			directionOfPlayer = PlayerManager.instance.transform.position - transform.position;
			angleToPlayer = Vector3.Angle(directionOfPlayer, transform.forward);

			if (angleToPlayer < viewAngle * 0.5f)
			{
				RaycastHit hit;
				// A ray that hits nothing within FOV.radius leaves timer, seen and alert
				// unchanged.
				if (Physics.Raycast(transform.position, directionOfPlayer.normalized, out hit, FOV.radius, hittable))
				{
					// The cube shape is never seen.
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

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			timer = 0;
			seen = false;
			alert = false;
		}
	}

	/// <summary>
	/// Alerts at once when the player is within range in the inner half of the cone, otherwise
	/// once the player has been in view for more than alertFrames frames.
	/// </summary>
	protected void getDetectionArea(float angle)
	{
		if ((angle < viewAngle / 4 && Vector3.Distance(transform.position, player.transform.position) < range) || timer > alertFrames)
		{
			alert = true;
		}
	}
}
