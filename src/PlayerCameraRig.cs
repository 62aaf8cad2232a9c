using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton camera rig. A coroutine turns mouse input into a rotation, FixedUpdate moves the rig,
/// and a cinematic can take over the rig and then blend back to normal control.
/// </summary>
public class PlayerCameraRig : MonoBehaviour
{
	[Tooltip("Please note that moving the camera while also moving the player currently causes MORE stutter at a lower value")]
	[Range(0,1)]
	public float cameraSmoothFactor = 0.5f;

	// Standard Third Person POV Camera
	[HideInInspector]
	public Camera camera;
	[HideInInspector]
	public Transform transform;

	[Header("Standard Third Person POV Camera")]
	[SerializeField]
	private Transform targetTransform;
	[Tooltip("Inverted camera = move mouse up to look down / move mouse down to look up")]
	[SerializeField]
	private bool invertCameraYAxis;
	[SerializeField]
	[Range(-180, 180)]
	private float minYAngle = -40;
	[SerializeField]
	[Range(-180, 180)]
	private float maxYAngle = 40;
	private float cameraX;
	private float cameraY;
	private int cameraYAxisDirection = -1;
	[Range(1,10)]
	public float rotationSpeed = 5.0f;

	private Vector3 targetPosition;
	private Quaternion cameraXRotation;
	private Quaternion cameraYRotation;
	private Quaternion cameraRotation;
	private Vector3 cameraOffset;

	[HideInInspector]
	public bool lockForMorphTutorial;

	private Coroutine coroutine;

	private static PlayerCameraRig _instance;
	/// <summary>
	/// Searches the scene when Awake has not registered an instance yet. Returns null, after
	/// logging, when no rig exists.
	/// </summary>
	public static PlayerCameraRig instance
	{
		get
		{
			if (_instance == null) // if there isn't an instance then search the scene for one
			{
				_instance = (PlayerCameraRig)FindObjectOfType(typeof(PlayerCameraRig));

				// if there is none still then throw an error
				if (_instance == null)
				{
					Debug.LogError("An instance of " + typeof(PlayerCameraRig) + " is needed in the scene, but there is none.");
				}
			}
			return _instance;
		}
	}

	public void Awake()
	{
		// the following is only here to make sure that there isn't more than one instance of this singleton
		if (_instance == null) // if we don't contain a reference to another instance of this script keep reference to us
		{
			_instance = this;
		}
		else if (_instance != this) // if we already have a reference to another instance of this singleton then destroy ourselves
		{
			// A duplicate rig destroys its own GameObject, so the first one registered stays.
			Destroy(gameObject);
		}

		// This field hides Component.transform, so it must be assigned before FixedUpdate reads
		// it.
		transform = gameObject.transform;
		camera = gameObject.GetComponentInChildren<Camera>();
	}

	// Start is called before the first frame update
	void Start()
    {
		if (targetTransform == null)
		{
			// Falls back to the player when no target is assigned in the Inspector.
			targetTransform = PlayerManager.instance.transform;
		}
		// Other scripts shake the camera through instance.cameraTransformShaker. It stays null
		// until this Start runs.
		cameraTransformShaker = GetComponentInChildren<ShakeTransform>();
		// Captured once from the starting layout in local space. The rig and its target should
		// share a parent for the offset to stay meaningful.
		cameraOffset = transform.localPosition - targetTransform.localPosition;

		// -1 flips the mouse Y term, so moving the mouse up pitches the view down.
		if (invertCameraYAxis) { cameraYAxisDirection = -1; }
		else cameraYAxisDirection = 1;
	}

	private IEnumerator CameraControl()
	{
		// When the loop ends because the player died, the coroutine handle stays set, so Update
		// never restarts it.
		while (!PlayerManager.instance.playerDeathAnim && !PlayerManager.instance.isDead)
		{
			// Cinematic Camera Locking On Boss - Camera Zenith Clamping Disengaged
			if (PlayerManager.instance.trulyFixed)
			{
				// Brings cameraX to within 180 degrees of the target yaw so the Lerp turns the
				// short way. For example, 350 against a target of 10 becomes -10.
				while ((cameraX - PlayerManager.instance.Direction.x) < -180)
				{
					cameraX += 360;
				}
				while ((cameraX - PlayerManager.instance.Direction.x) > 180)
				{
					cameraX -= 360;
				}
				// Closes a deltaTime fraction of the gap each frame, so the camera eases in rather
				// than arriving at a fixed time.
				cameraX = Mathf.Lerp(cameraX, PlayerManager.instance.Direction.x, Time.deltaTime);
				// Disengage Y-Axis Clamping
				if (PlayerManager.instance.Direction.y > 180)
				{
					// A target pitch above 180 is unwrapped to a negative angle (350 becomes -10,
					// then -30 after the 20-degree offset). minYAngle and maxYAngle do not apply
					// here.
					cameraY = Mathf.Lerp(cameraY, PlayerManager.instance.Direction.y - 20 - 360, Time.deltaTime);
				}
				else
				{
					cameraY = Mathf.Lerp(cameraY, PlayerManager.instance.Direction.y - 20, Time.deltaTime);
				}
				cameraRotation = Quaternion.Euler(cameraY, cameraX, 0f);
			}

			// While the rig is locked for the tutorial or fixed on the boss, mouse input is
			// ignored and the last rotation is kept.
			if (!lockForMorphTutorial && !PlayerManager.instance.trulyFixed)
			{
				// Standard Third Person POV Camera
				// Get Mouse Movement
				cameraX += Input.GetAxis("Mouse X") * rotationSpeed;
				cameraY -= Input.GetAxis("Mouse Y") * rotationSpeed * cameraYAxisDirection;
				// Clamp Y-Axis
				cameraY = Mathf.Clamp(cameraY, minYAngle, maxYAngle);
				// Form Desired Quaternion Rotation
				cameraRotation = Quaternion.Euler(cameraY, cameraX, 0f);
			}

			// Clears the handle from inside the loop so Update can start a fresh loop after the
			// cinematic and the blend-back.
			if (hijackedForCinematic)
			{
				StopCoroutine(coroutine);
				coroutine = null;
				break;
			}

			yield return null;
		}
	}

	// Cinematic Camera Variable
	[HideInInspector]
	public bool hijackedForCinematic = false;
	[SerializeField]
	[Tooltip("Cinematic Camera Maximum Locking Time")]
	private float maxLockTime = 1f;
	private bool delayCamera = false;
	private Vector3 relativeMovedPosition;
	private Quaternion newLookRotation;
	private float delayTimer;

	// Update is called once per frame
	void Update()
	{
		// The control loop runs only when no cinematic and no blend-back are active, and only one
		// copy runs at a time.
		if (!hijackedForCinematic && !delayCamera)
		{
			if (coroutine == null)
			{
				coroutine = StartCoroutine(CameraControl());
			}
		}
		else
		{
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
				coroutine = null;
			}
		}
	}

	// Cinematic Camera Variable
	[HideInInspector]
	public bool playerMovedInCinematic = false;

	void FixedUpdate()
	{
		// Cinematic Stuff
		if (hijackedForCinematic)
		{
			// Set on every physics step of a cinematic so the blend-back starts as soon as the
			// cinematic ends. The rig transform is left to the cinematic meanwhile.
			delayCamera = true;
			return;
		}
		
		// If Cinematic Changed Some Variables, Lerp Back To Normal
		if (delayCamera)
		{
			targetPosition = targetTransform.localPosition + cameraRotation * cameraOffset;

			// Uses unscaled time so the return still moves if the time scale was lowered. At 0.02
			// s per step, each step covers 10% of the remaining gap.
			transform.localPosition = Vector3.Slerp(transform.localPosition, targetPosition, Time.unscaledDeltaTime * 5);

			if (playerMovedInCinematic)
			{
				relativeMovedPosition = targetTransform.position - transform.position;
				newLookRotation = Quaternion.LookRotation(relativeMovedPosition);
				// Turns at 80 degrees per second of unscaled time.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, newLookRotation, Time.unscaledDeltaTime * 80);
			}

			// The blend ends within 0.01 units of the target or after maxLockTime seconds of
			// scaled time, whichever comes first.
			delayTimer += Time.deltaTime;

			if ((Vector3.Distance(transform.localPosition, targetPosition) <= 0.01f) || (delayTimer >= maxLockTime))
			{
				playerMovedInCinematic = false;
				delayTimer = 0;
				delayCamera = false;
			}
		}
		// Actual Camera V
		else
		{
			// Target Position With Rotation Applied With Offset
			targetPosition = targetTransform.localPosition + cameraRotation * cameraOffset;

			// Interpolate Between Current And New Position With Smoothing Factor
			transform.localPosition = Vector3.Slerp(transform.localPosition, targetPosition, cameraSmoothFactor);
			// In normal mode the Slerp above closes a fixed cameraSmoothFactor share of the gap
			// per physics step, regardless of frame time. A value of 0.5 halves the gap each step.
			transform.LookAt(targetTransform.position);
		}
	}
	// Camera Shaking Events Variables

	[HideInInspector]
	public ShakeTransform cameraTransformShaker;
}
