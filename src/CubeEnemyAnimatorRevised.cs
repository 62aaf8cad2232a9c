/*
 * Plays the enemy's animations, face textures and footstep sounds from the AI's state and the
 * agent's velocity, and runs its death sequence. While the enemy is alive, Update starts a
 * coroutine that swaps the face whenever the AI state changes, feeds the rounded speed into the
 * MoveAmount blend, and starts an idle-animation coroutine when the agent stands still. Once
 * cubeDead is true, Update starts CreateCorpse instead. That routine stops both coroutines, plays
 * the hurt pose, waits for turnIntoCorpse, swaps in the physics corpse, fades the mesh, then
 * disables the AI, sight and this component. Each coroutine handle doubles as its running flag:
 * Update starts a routine only while its handle is null.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class CubeEnemyAnimatorRevised : MonoBehaviour
{
  /// <summary>
  /// Hashing the parameter names once lets each frame's animator calls skip string lookups.
  /// </summary>
  protected static readonly int MOVE_AMOUNT = Animator.StringToHash("MoveAmount");
  protected static readonly int ENEMY_STATE = Animator.StringToHash("state");
  [HideInInspector] public Animator animator;
  [HideInInspector] public AnimationEvent animEvent;
  protected CubeEnemyAIRevised enemy;
  protected CubeSightRevised enemySight;
  protected SkinnedMeshRenderer mesh;
  protected Material mainMat;
  protected Rigidbody rb;

  [Header("Enemy Faces")]
  [SerializeField] protected Texture neutralFace;
  [SerializeField] protected Texture angryFace;
  [SerializeField] protected Texture deadFace;
  private Texture lastTexture;

  [Header("Idle Animation Settings")]
  [Range(1.0f, 20.0f)] public float minIdleWait = 3.0f;
  [Range(1.0f, 20.0f)] public float maxIdleWait = 10.0f;
  protected float randomWaitTime;
  protected float idleWaitTimer;

  [Header("DO NOT CHANGE")]
  [SerializeField] protected Material fadeMaterial;
  [SerializeField] protected GameObject cubeCorpse;
  /// <summary>
  /// This is transparent white, the colour the death fade aims for.
  /// </summary>
  protected Color transparent = new Color(1, 1, 1, 0);
  [HideInInspector] public BoxCollider mainCollider;
  protected Coroutine deathAnimationRoutine;
  [SerializeField] protected AudioSource walkingSound;
  [SerializeField] protected AudioSource runningSound;

  /// <summary>
  /// These values go straight into the animator's state integer. LEAN jumps to 5, so 4 is unused
  /// and the values after it run 6 to 11.
  /// </summary>
  public enum EnemyAnimationState
  {
    HURT = -1,
    LOCOMOTION = 0,
    WALK,
    RUN,
    IDLE,
    LEAN = 5,
    TURN_LEFT,
    TURN_RIGHT,
    KICK_GROUND,
    SCRATCH,
    SIT,
    GET_UP
  };

  protected EnemyAnimationState animState;
  protected NavMeshObstacle corpseAvoidance;
  public bool turnIntoCorpse;
  protected bool rotateOnce = false;
  protected bool hurtSoundTriggered;

  private void Start()
  {
    enemy = GetComponent<CubeEnemyAIRevised>();
    enemySight = GetComponent<CubeSightRevised>();

    SetAnimator();

    if (animEvent == null)
    {
      animEvent = GetComponentInChildren<AnimationEvent>();
    }

    rb = GetComponent<Rigidbody>();
    corpseAvoidance = cubeCorpse.GetComponent<NavMeshObstacle>();
    mesh = GetComponentInChildren<SkinnedMeshRenderer>();
    // Reading renderer.material gives this renderer its own material instance, so face swaps here
    // affect only this enemy.
    mainMat = mesh.material;

    lastTexture = neutralFace;
  }

  protected void SetAnimator(Animator newAnimator)
  {
    if (animator == null)
    {
      animator = newAnimator;
    }
  }

  protected void SetAnimator()
  {
    if (animator == null)
    {
      animator = GetComponentInChildren<Animator>();
    }
  }

  public void ChangeEnemyExpression(CubeEnemyAIRevised.states enemyState)
  {
    if (enemyState == CubeEnemyAIRevised.states.chase)
    {
      ChangeEnemyFaceTexture(angryFace);
    }
    else
    {
      ChangeEnemyFaceTexture(neutralFace);
    }
  }

  protected void ChangeEnemyFaceTexture(Texture face)
  {
    // Caching the last texture skips SetTexture when the face is already shown, so repeated calls
    // are cheap.
    if (lastTexture != face)
    {
      mesh.material.SetTexture(BeepUtility.Shader_MainTexture, face);
      lastTexture = face;
    }
  }

  private IEnumerator ChangeFacialExpression()
  {
    previousState = enemy.state;
    while(true)
    {
      // WaitUntil polls every frame. The face changes only on a state change: chase shows the
      // angry face, and every other state shows the neutral one.
      yield return new WaitUntil(() => previousState != enemy.state);
      ChangeEnemyExpression(enemy.state);
      previousState = enemy.state;
      yield return BeepUtility.Wait_EndFrame;
    }
  }

  /// <summary>
  /// Feeds raw speed, not a ratio, into the blend. Speeds in (0, walkSpeed] are capped at 0.5, and
  /// speeds in (walkSpeed, runSpeed] are clamped into [0.5, 1]. With walk 2 and run 6, speed 0.3
  /// gives 0.3, 1.5 gives 0.5 and 4 gives 1. Zero or anything above runSpeed returns 0 and silences
  /// both sounds.
  /// </summary>
  protected float LocomotionBlendAmount(float currentSpeed)
  {
    if(currentSpeed > 0 && currentSpeed <= enemy.walkSpeed) 
    {
      if (runningSound) runningSound.Stop();
      if (walkingSound && !walkingSound.isPlaying) walkingSound.Play();
      return Mathf.Clamp(currentSpeed, 0, .5f);
    }else if(currentSpeed > enemy.walkSpeed && currentSpeed <= enemy.runSpeed)
    {
      if (walkingSound) walkingSound.Stop();
      if (runningSound && !runningSound.isPlaying) runningSound.Play();
      return Mathf.Clamp(currentSpeed, 0.5f, 1f);
    }

    if (runningSound) runningSound.Stop();
    if (walkingSound) walkingSound.Stop();
    return 0;
  }

  // simple version to change enemy's state
  public void ChangeAnimationState(int newState)
  {
    // Unlike the enum overload, this one also clears animationEnded.
    animEvent.animationEnded = false;
		animState = (EnemyAnimationState)newState;
    animator.SetInteger(ENEMY_STATE, newState);
  }

  public void ChangeAnimationState(EnemyAnimationState newState)
  {
    animState = newState;
    animator.SetInteger(ENEMY_STATE, (int)newState);
  }

  public void ReturnToLocomotionState(float moveSpeed)
  {
    animEvent.animationEnded = false;
		if(animState != EnemyAnimationState.LOCOMOTION)
    {
			ChangeAnimationState(EnemyAnimationState.LOCOMOTION);
    }
  }

  public void ReturnToLocomotionState()
  {
    // The enum overload that IdlingAnimations uses to start a clip leaves animationEnded alone.
    // This reset is what makes its final wait loop wait for a new end signal.
    animEvent.animationEnded = false;
		if (animState != EnemyAnimationState.LOCOMOTION)
		{
			ChangeAnimationState(EnemyAnimationState.LOCOMOTION);
		}
  }


  protected IEnumerator IdlingAnimations() //Enemy State: 0 | Not Moving
  {
    // The wait is picked anew each cycle, in seconds, between minIdleWait and maxIdleWait.
    randomWaitTime = Random.Range(minIdleWait, maxIdleWait);
    idleWaitTimer = 0.0f;

    // This acts as an if: unless the enemy is stopped, alive and idle, it returns to locomotion and
    // exits on the next frame, once Update has stored the handle that it clears.
    while (!(enemy.nav.velocity.magnitude == 0 && (!enemy.cubeDead && enemy.state == CubeEnemyAIRevised.states.idle)))
    {
      ReturnToLocomotionState();
      yield return null;
        if(idleAnimationRoutine != null) {
          StopCoroutine(idleAnimationRoutine);
          idleAnimationRoutine = null;
        }
        yield break;
    }

    while (idleWaitTimer < randomWaitTime)
    {
      idleWaitTimer += Time.deltaTime;
      if (enemy.state != CubeEnemyAIRevised.states.idle)
      {
        ReturnToLocomotionState();
          if(idleAnimationRoutine != null) {
            StopCoroutine(idleAnimationRoutine);
            idleAnimationRoutine = null;
          }
          yield break;
      }
      
      yield return null;
    }

    // The integer Random.Range excludes its maximum, so (8, 10) returns 8 or 9, giving KICK_GROUND
    // or SCRATCH. RoundToInt leaves the integer unchanged.
    animState = (EnemyAnimationState)Mathf.RoundToInt(UnityEngine.Random.Range((int)EnemyAnimationState.KICK_GROUND, (int)EnemyAnimationState.SIT));
    ChangeAnimationState(animState);

    // animationEnded is expected to be set by the AnimationEvent component when the clip finishes.
    // Leaving idle meanwhile aborts the clip.
    while (!animEvent.animationEnded)
    {
      if (enemy.state != CubeEnemyAIRevised.states.idle)
      {
        ReturnToLocomotionState();
          if(idleAnimationRoutine != null) {
            StopCoroutine(idleAnimationRoutine);
            idleAnimationRoutine = null;
          }
          yield break;
      }
      yield return null;
    }
    ReturnToLocomotionState();
    // Clearing the handle lets Update start a new idle cycle the next time the agent stands still.
    idleAnimationRoutine = null;
  }

  protected Coroutine idleAnimationRoutine;
  protected Coroutine facialExpressionChangeRoutine;
  protected CubeEnemyAIRevised.states previousState;

  protected float previousDistance;
  protected float moveAmount;

  protected void Update()
  {
    if (!enemy.cubeDead)
    {
      if(facialExpressionChangeRoutine == null) {
        facialExpressionChangeRoutine = StartCoroutine(ChangeFacialExpression());
      }

      // Rounds to one decimal, so drift such as 0.04 reads as 0 and stops the footstep sounds. The
      // idle check below uses the unrounded magnitude.
      moveAmount = (float)System.Math.Round(enemy.nav.velocity.magnitude, 1, System.MidpointRounding.ToEven);
      animator.SetFloat(MOVE_AMOUNT, LocomotionBlendAmount(moveAmount));

      if (enemy.nav.velocity.magnitude == 0 && idleAnimationRoutine == null)
      {
        idleAnimationRoutine = StartCoroutine(IdlingAnimations());
      }
    }
    else if (deathAnimationRoutine == null)
      deathAnimationRoutine = StartCoroutine(CreateCorpse());
  }

  /// <summary>
  /// Update starts this at most once, when cubeDead becomes true and no death routine is stored.
  /// </summary>
  protected IEnumerator CreateCorpse()
  {
    if (idleAnimationRoutine != null)
    {
      StopCoroutine(idleAnimationRoutine);
      idleAnimationRoutine = null;
    }
    if (facialExpressionChangeRoutine != null)
    {
      StopCoroutine(facialExpressionChangeRoutine);
      facialExpressionChangeRoutine = null;
    }

    // A scene object named "hurt sound" with an AudioSource must exist, or this throws.
    GameObject.Find("hurt sound").GetComponent<AudioSource>().Play();
		
    ChangeEnemyFaceTexture(deadFace);
    animState = EnemyAnimationState.HURT;
    animator.SetInteger(ENEMY_STATE, (int)animState);

    // turnIntoCorpse is set by CubeEnemyCorpseSetupRevised's Corpse animation event.
    yield return new WaitUntil(() => turnIntoCorpse);

    if (mainCollider)
    {
      mainCollider.enabled = false;
    }
    cubeCorpse.SetActive(true);

    // The rigidbody becomes dynamic under gravity and the agent stops driving the transform. The
    // corpse's NavMeshObstacle makes other agents route around the body.
    rb.isKinematic = false;
    rb.useGravity = true;
    enemy.nav.enabled = false;
    corpseAvoidance.enabled = true;

    mesh.material = fadeMaterial;
    // Each frame closes 5·deltaTime of the remaining gap, about 8% per frame at 60 fps, so the
    // alpha decays until it compares equal to transparent.
    while (mesh.material.color != transparent)
    {
      mesh.material.color = Color.Lerp(mesh.material.color, transparent, Time.deltaTime * 5f);
      yield return null;
    }
    mesh.material.mainTexture = null;
    KillEnemyBehaviourScripts();
  }

  /// <summary>
  /// Disabling the AI, sight and this component stops every Update here, so nothing restarts the
  /// cleared routines.
  /// </summary>
  protected void KillEnemyBehaviourScripts()
	{
    StopCoroutine(deathAnimationRoutine);
    deathAnimationRoutine = null;
    rb.isKinematic = false;
    enemy.enabled = false;
    enemySight.enabled = false;
    this.enabled = false;
  }
}
