using UnityEngine;

/// <summary>
/// Singleton on the player root (tagged "Player"). Holds the player's shape and the state flags
/// that the other scripts read and set.
/// </summary>
public class PlayerManager : MonoBehaviour
{
	public enum PlayerShape
	{
		sphere,
		cube
	}

	public PlayerShape shape = PlayerShape.sphere;

	// Player State
	public bool playerHasControl = true;
	public bool playerDeathAnim;
	public bool isDead;
	public bool lockMorphing;

	// Cinematic Camera Locking On Boss
	[Tooltip("While set, the camera rig turns toward Direction instead of following the mouse")]
	public bool trulyFixed;
	/// <summary>
	/// Where the camera looks while trulyFixed: yaw in x and pitch in y, in degrees.
	/// </summary>
	public Vector3 Direction;

	[HideInInspector]
	public Rigidbody rb;
	[Tooltip("The transform parented to moving objects the player stands on; the player itself when unset")]
	public Transform playerParent;

	private static PlayerManager _instance;
	/// <summary>
	/// Searches the scene when Awake has not registered an instance yet. Returns null, after
	/// logging, when no player exists.
	/// </summary>
	public static PlayerManager instance
	{
		get
		{
			if (_instance == null) // if there isn't an instance then search the scene for one
			{
				_instance = (PlayerManager)FindObjectOfType(typeof(PlayerManager));

				// if there is none still then throw an error
				if (_instance == null)
				{
					Debug.LogError("An instance of " + typeof(PlayerManager) + " is needed in the scene, but there is none.");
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

		// PlayerAnimator's Awake already asks PlayerNotMoving, so this component comes first on
		// the player.
		rb = GetComponent<Rigidbody>();
		if (playerParent == null)
		{
			playerParent = transform;
		}
	}

	/// <summary>
	/// True while the body moves slower than 0.1 units per second.
	/// </summary>
	public bool PlayerNotMoving()
	{
		return rb.velocity.magnitude < 0.1f;
	}
}
