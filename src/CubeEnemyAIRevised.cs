/*
 * Drives a NavMeshAgent enemy through a per-frame state machine. Update reads the sight
 * component's seen and alert flags, frame counters and the agent's remaining distance, chooses the
 * next value of state, and calls changeState. changeState then applies that state's destination,
 * speed, stopping distance, marker sprite and sound. Patrol cycles through waypoints, idle and
 * alert wait a set number of frames, spin turns toward look waypoints in turn, and chase follows
 * the player. alertTo and EventChangeState let other code push a state in, and both end in
 * changeState; nothing advances until startScript is set, and cubeDead or a disabled agent freezes
 * it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class CubeEnemyAIRevised : MonoBehaviour
{
  /// <summary>
  /// This field hides the inherited transform property. Awake fills it with this object's own
  /// Transform, so reads through either refer to the same object.
  /// </summary>
  [HideInInspector] public Transform transform;
  [HideInInspector] public NavMeshAgent nav;
  [Header("DO NOT CHANGE")]
  [SerializeField] protected SpriteRenderer sightingSprite;
  [SerializeField] protected Sprite questionMark;
  [SerializeField] protected Sprite exclamationMark;
  [SerializeField] protected AudioSource alertSound;
  [SerializeField] protected AudioSource questionMarkSound;
  public bool cubeDead = false;
  public CubeEnemyBackHitRevised backCollider;

  /// <summary>
  /// The animator component reads this every frame to pick the face texture. Assigning it directly,
  /// without calling changeState, leaves the agent's destination and speed as they were.
  /// </summary>
  public CubeEnemyAIRevised.states state;
  protected CubeEnemyAnimatorRevised enemyAnimator;

  [HideInInspector] public Transform rootBone;
  [HideInInspector] public BoxCollider platformCollider;
  [HideInInspector] public Rigidbody rb;

  [Header("Adjustable stuff")]
  [Tooltip("Drag waypoints into here")]
  [SerializeField] protected Transform[] patrolWaypoints;
  [SerializeField] protected Transform[] lookWaypoints;
  [Tooltip("How far enemy stops when alerted by others")]
  [SerializeField] protected float alertRange;
  [Tooltip("How long enemy stays in after reaching waypoint")]
  [SerializeField] protected int idleTimer;
  [SerializeField] protected int alertTimer;
  [SerializeField] public float walkSpeed;
  [SerializeField] public float runSpeed;
  [Tooltip("Spin the cube like a princess")]
  [SerializeField] public bool spin = false;
  [Tooltip("Causes the enemy to start walking once triggered")] public bool startScript = false;
  public bool backHit;
  protected Vector3 target;
  /// <summary>
  /// Holds the index of the next patrol waypoint. changeState reads it and then advances it,
  /// wrapping to 0.
  /// </summary>
  protected int patrolnum = 0;
  protected int timer = 0;
  [HideInInspector] public CubeSightRevised sight;
  protected GameObject player;
  private Vector3 lookTarget;
  public float rotationSpeed;
  private int lookWaypointsIndex;
  /// <summary>
  /// alertSoundController lets the alert sound play once per sighting and is re-armed when alert
  /// times out into patrol. questionMarkSoundController is re-armed on entering idle.
  /// </summary>
  protected bool alertSoundController = true;
  protected bool questionMarkSoundController = true;

  public enum states
  {
    patrol,
    chase,
    idle,
    searching,
    alert,
    spin
  }

  private void Awake()
  {
    state = states.idle;
    transform = gameObject.transform;
    nav = GetComponent<NavMeshAgent>();
    sight = GetComponent<CubeSightRevised>();
    enemyAnimator = GetComponent<CubeEnemyAnimatorRevised>();
    rb = GetComponent<Rigidbody>();
    sightingSprite.enabled = false;
    // PlayerManager.instance must already exist when this Awake runs, or the access throws.
    player = PlayerManager.instance.gameObject;
  }
  void Start()
  {
    // With no patrol waypoints, one is made at the enemy's own position, unparented, so it stays
    // put when the enemy moves. Patrol then walks back to this spot.
    if (patrolWaypoints.Length == 0)
    {
      patrolWaypoints = new Transform[1];
      GameObject waypoint = new GameObject();
      waypoint.transform.position = transform.position;
      patrolWaypoints[0] = waypoint.transform;
    }
  }

  // Update is called once per frame
  void Update()
  {
    if (state == states.chase || state == states.searching)
    {
      // This runs before the started and dead checks. Each frame closes a deltaTime fraction of
      // the gap to runSpeed: with walk 2, run 6 and deltaTime 0.02, speed goes from 2 to 2.08.
      nav.speed = Mathf.Lerp(nav.speed, runSpeed, Time.deltaTime);
    }

    if (!cubeDead && startScript && nav.enabled == true)
    {
      // Arriving within 0.5 of a patrol waypoint drops the enemy into idle. This runs before the
      // branches below, so a sighting in the same frame still overrides it.
      if (state == states.patrol && nav.remainingDistance < 0.5f)
      {
        state = states.idle;
        changeState();
      }
      // Alert wins over every other branch. While it stays true, each frame copies the player's
      // current position into target and reissues the destination, so the chase tracks a moving
      // player.
      if (sight.alert == true)
      {
        nav.Resume();
        target = PlayerManager.instance.transform.position;
        state = states.chase;
        if (alertSoundController == true)
        {
          alertSound.Play();
          alertSoundController = false;
        }

        sightingSprite.sprite = exclamationMark;
        changeState();
      }
      else if (sight.seen == true && state != states.alert && state != states.chase)
      {
        state = states.alert;
        target = transform.position;
        changeState();
      }
      else if (state == states.searching)
      {
        nav.Resume();
        sightingSprite.enabled = true;
        sightingSprite.sprite = questionMark;
        if (nav.remainingDistance <= 2f)
        {
          state = states.alert;
          changeState();
        }
      }
      else if (state == states.chase && sight.seen == false && sight.alert == false)
      {
        state = states.alert;
        changeState();
      }
      else if (state == states.alert)
      {
        timer = timer + 1;
        if (timer > alertTimer)
        {
          nav.Resume();
          if (patrolWaypoints.Length > 1)
          {
            // changeState already moved the index past the waypoint being headed to, so stepping
            // back resumes toward that same waypoint. With three waypoints and the enemy heading
            // to 2, the index is 0; decrementing gives -1, which wraps to 2. A single waypoint
            // stays at index 0.
            patrolnum--;
            if (patrolnum == -1)
            {
              patrolnum = (patrolWaypoints.Length - 1);
            }
          }
          alertSoundController = true;
          timer = 0;
          state = states.patrol;
          changeState();
        }
      }
      else if (state == states.idle)
      {
        timer = timer + 1;
        if (timer > idleTimer)
        {
          timer = 0;
          // With spin on, the enemy alternates idle and spin and never patrols.
          if (spin == false)
          {
            state = states.patrol;
          }
          else
          {
            state = states.spin;
          }
          changeState();
        }
      }
      else if (state == states.spin)
      {
        rotate180();
        timer = timer + 1;
        // Spin lasts until the counter passes 100 / rotationSpeed frames: a speed of 2 gives 51
        // frames. A speed of 0 gives infinity, so the spin never ends.
        if (timer > (100 / rotationSpeed))
        {
          timer = 0;
          state = states.idle;
          changeState();
        }
      }
    }
  }

  /// <summary>
  /// Applies the settings for the current state. It does nothing while the agent is disabled, and
  /// searching has no case here.
  /// </summary>
  protected void changeState()
  {
    if (nav.enabled == true)
    {
      switch (state)
      {
        case states.chase:
          {
            enemyAnimator.ReturnToLocomotionState();
            // A stopping distance of 0 drives the enemy right into the player, which is what lets
            // OnCollisionEnter fire.
            nav.destination = target;
            nav.stoppingDistance = 0f;
            break;
          }
        case states.patrol:
          {
            enemyAnimator.ReturnToLocomotionState();
            sightingSprite.enabled = false;
            if (patrolWaypoints.Length > 0)
            {
              // After Start there is at least one waypoint. The length check covers calls that
              // arrive before Start.
              target = patrolWaypoints[patrolnum].position;
              nav.destination = target;
              nav.speed = walkSpeed;
              nav.stoppingDistance = 0f;
              patrolnum = patrolnum + 1;
              if (patrolnum >= patrolWaypoints.Length)
              {
                patrolnum = 0;
              }
            }
            break;
          }
        case states.idle:
          {
            questionMarkSoundController = true;
            enemyAnimator.ReturnToLocomotionState();
            sightingSprite.enabled = false;
            // Idle halts the enemy by zeroing speed, not by stopping the agent; if a chase begins,
            // Update's lerp raises the speed again.
            nav.speed = 0;
            break;
          }
        case states.alert:
          {
            // Stop holds the agent in place until a later Resume in Update. The destination and
            // the alertRange stopping distance set below take effect once it resumes.
            nav.Stop();
            sightingSprite.enabled = true;
            nav.speed = walkSpeed;
            if (questionMarkSoundController == true)
            {
              questionMarkSound.Play();
              questionMarkSoundController = false;
            }
            sightingSprite.sprite = questionMark;
            nav.destination = target;
            nav.stoppingDistance = alertRange;
            break;
          }
        case states.spin:
          {
            enemyAnimator.ReturnToLocomotionState();
            sightingSprite.enabled = false;
            if (lookWaypoints.Length > 0)
            {
              // Look waypoints are used in order and cycle. lookTarget stores a position that
              // rotate180 turns to face. With none set, it keeps its previous value.
              lookTarget = lookWaypoints[lookWaypointsIndex].position;
              lookWaypointsIndex++;
              if (lookWaypointsIndex >= lookWaypoints.Length)
              {
                lookWaypointsIndex = 0;
              }
            }
            break;
          }
      }
    }
  }

  private void callForHelp()
  {
    sightingSprite.enabled = true;
    sightingSprite.sprite = exclamationMark;
    StartCoroutine(talkToDirector());
  }

  private void rotate180()
  {
    // Slerp by deltaTime·rotationSpeed covers that fraction of the remaining angle each frame, so
    // the turn slows as it nears lookTarget. lookTarget is Vector3.zero until a spin with look
    // waypoints sets it.
    var rotation = Quaternion.LookRotation((lookTarget - transform.position).normalized);
    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeed);
  }

  private void lookAtLastPosition()
  {
    // Uses the same easing as rotate180, but turns toward target instead of lookTarget.
    var direction = target - transform.position;
    var rotation = Quaternion.LookRotation((direction).normalized);
    transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeed);
  }

  IEnumerator talkToDirector()
  {
    // After this wait, the director receives lookTarget, not target.
    yield return BeepUtility.Wait_Two;

    DirectorAIScript.instance.alertNearby(lookTarget);
  }

  public void alertTo(Vector3 pos)
  {
    if (nav.enabled == true)
    {
      // CalculatePath is used as a reachability test. An unreachable position is ignored, and the
      // current state carries on.
      if (nav.CalculatePath(pos, nav.path))
      {
        state = states.searching;
        // Because changeState has no searching case, the stopping distance and destination written
        // here are the ones in force.
        nav.stoppingDistance = 1;
        target = pos;
        nav.destination = target;
        changeState();
      }
    }
  }

  public void EventChangeState(states newState)
  {
    if (newState == states.chase)
    {
      // changeState's chase case steers to target, so target must be refreshed before the switch.
      target = PlayerManager.instance.transform.position;
    }
    state = newState;
    changeState();
  }

  public void OnCollisionEnter(Collision collision)
  {
    // The hit counts only while chasing, while the player is not cube-shaped, and while no player
    // death is already under way.
    if (collision.other.CompareTag("Player") && state == states.chase && PlayerManager.instance.shape != PlayerManager.PlayerShape.cube && !PlayerManager.instance.playerDeathAnim && !PlayerManager.instance.isDead)
    {
      // Setting playerDeathAnim also makes later collisions fail the check above.
      nav.isStopped = true;
      PlayerManager.instance.playerDeathAnim = true;
    }
  }
}
