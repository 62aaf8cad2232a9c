using UnityEngine;

/// <summary>
/// Counts physics steps where the player is inside the sphere with a clear line. Detection starts
/// once the count reaches idleTimer.
/// </summary>
public class BossProxiSensor : MonoBehaviour
{
	public int idleTimer; //similar to the alert timer, making it so that the bosses 'need' to get close 
	//before setting off the activation. makes bosses more dangerous when player is not being clsoe to them
	public bool detected;
	public float backRange; //how close they need to be
	public LayerMask layer; //what layer is looking for the player.
	private int timer;

	private void Start()
	{
		// The trigger sphere matches the raycast range, so anything inside can be hit.
		GetComponent<SphereCollider>().radius = backRange;
	}

	private void Update()
	{
		if (timer >= idleTimer)
		{
			detected = true;
		} else
		{
			detected = false;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			RaycastHit hit;
			Vector3 direction = PlayerManager.instance.transform.position - transform.position;
			// The step counts only when the first collider hit on these layers is the player. A
			// blocker in between does not count.
			if (Physics.Raycast(transform.position, direction, out hit, backRange, layer))
			{
				if (hit.collider.CompareTag("Player"))
				{
					timer++;
				}
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			// Leaving resets the count, so the player must stay in range continuously to be
			// detected.
			timer = 0;
		}
	}
}
