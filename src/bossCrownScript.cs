using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Crown held by the boss. After the boss cube dies it detaches, navigates to a midpoint and then
/// to a platform, and settles when stood on.
/// </summary>
public class bossCrownScript : MonoBehaviour
{
	// Boss Cube Death Variables
	public CubeEnemyAIRevised cube;

	[SerializeField]
	private float crownLightIntensity = 2;

	[HideInInspector]
	private Transform transform;

	[Header("Crown Model")]
	[SerializeField]
	private Transform crownModel;
	[SerializeField]
	private Light crownLight;
	private Vector3 higherPos;
	private Quaternion defaultOrientation;

	[Header("Float Towards Platform")]
	[SerializeField]
	private Transform midpoint;
	[SerializeField]
	private Transform destination;
	[SerializeField]
	private FloatyObject floatScript;
	private NavMeshAgent navAgent;
	private Rigidbody rigid;

	private void Awake()
	{
		// This field hides Component.transform, so it is assigned before anything else reads it.
		transform = gameObject.transform;
		// The orientation recorded while still parented is restored after detaching.
		defaultOrientation = transform.rotation;
		rigid = GetComponent<Rigidbody>();
		navAgent = GetComponent<NavMeshAgent>();
	}

	// Wait For Boss Death To Release Crown
	private void Start()
	{
		StartCoroutine(WaitForBossDeath());
	}

	private IEnumerator WaitForBossDeath()
	{
		// Polls every frame until the boss cube is dead. cube must be assigned.
		yield return new WaitUntil(() => cube.cubeDead);

		// Separate From Child
		transform.parent = null;
		// Unparenting keeps the current world position.
		transform.rotation = defaultOrientation;

		// Poses child 0, one unit up and turned -90 degrees, so the crown model must be the first
		// child.
		transform.GetChild(0).localRotation = Quaternion.Euler(0, -90, 0);
		transform.GetChild(0).localPosition = new Vector3(0, 1, 0);

		// Then Float To The Midpoint
		StartCoroutine(FloatToMidpoint());
	}

	private IEnumerator FloatToMidpoint()
	{
		// Fade In Light
		StartCoroutine(FadeInLight(crownLightIntensity));

		// nav agent -> enable
		navAgent.enabled = true;
		// The agent is held still while floating is turned on and the destination is set, then
		// released.
		navAgent.isStopped = true;

		// floaty -> enabled
		floatScript.enabled = true;

		// nav->set mid
		navAgent.destination = midpoint.position;
		navAgent.isStopped = false;

		// Arrival counts as within 0.5 units. The wait never ends if the agent cannot get that
		// close.
		yield return new WaitUntil(() => Vector3.Distance(transform.position, midpoint.position) < 0.5f);

		StartCoroutine(FloatToPlatform());
	}

	private IEnumerator FloatToPlatform()
	{
		//nav->set dest
		navAgent.enabled = true;
		navAgent.isStopped = true;
		navAgent.destination = destination.position;
		navAgent.isStopped = false;

		// Arrival here counts as within 1 unit.
		yield return new WaitUntil(() => Vector3.Distance(transform.position, destination.position) < 1);

		// Once It's Within 1m Of The Destination, Stop - Wait To Be Stood On
		navAgent.isStopped = true;
	}

	// Called When Player Collider Walks Onto The Trigger
	public void MoveOnButton()
	{
		floatScript.enabled = false;
		StartCoroutine(ResetLocalPosition());
	}

	private IEnumerator ResetLocalPosition()
	{
		// Fade Out Light At The Same Time
		StartCoroutine(FadeOutLight());

		// Vector3 inequality uses a small tolerance, so the per-frame Lerp eventually ends the
		// loop. The exact zero is set afterwards.
		while (transform.localPosition != Vector3.zero)
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, Time.deltaTime * 5);
			crownModel.localPosition = Vector3.Lerp(crownModel.localPosition, Vector3.zero, Time.deltaTime * 5);

			yield return null;
		}
		transform.localPosition = Vector3.zero;
		crownModel.localPosition = Vector3.zero;
	}

	private IEnumerator FadeInLight(float finalIntensity)
	{
		crownLight.enabled = true;
		crownLight.intensity = 0;

		// Rises by 1 intensity per second, so the default of 2 takes about 2 s. The final value is
		// then snapped.
		while (crownLight.intensity < finalIntensity)
		{
			crownLight.intensity += Time.deltaTime * 1;
			yield return null;
		}
		crownLight.intensity = finalIntensity;
	}
	private IEnumerator FadeOutLight()
	{
		while (crownLight.intensity > 0)
		{
			crownLight.intensity -= Time.deltaTime * 1;
			yield return null;
		}
		crownLight.intensity = 0;
		crownLight.enabled = false;
	}

	/// <summary>
	/// Stop crown from moving, then disable script aka CANCEL FLOATING
	/// </summary>
	public void Freeze()
	{
		gameObject.isStatic = true;
		// isStatic does not stop a moving object at run time, so the agent is turned off.
		navAgent.enabled = false;
		// Disabling the script does not stop coroutines it has already started.
		this.enabled = false;
	}

	/// <summary>
	/// Gravity is enabled and the nav agent is disabled
	/// </summary>
	public void UnFreeze()
	{
		// The agent is disabled first so that gravity, not the agent, moves the body.
		navAgent.enabled = false;
		rigid.isKinematic = false;
		rigid.useGravity = true;
	}
}
