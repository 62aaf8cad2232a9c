/*
 * Animates the player model's face textures, its idle chirps and its death sequence. Each frame
 * while no blink runs, Update starts RandomBlink when the player is still, or DelayedBlink when
 * moving. CloseEye and OpenEye step through blinkingTextures on the material's detail albedo slot
 * and signal each other through eyeClosed and blinking. BeepBeep chirps at random intervals while
 * the player stands still as a sphere; beepSoundRoutine being null lets Update restart it. When
 * PlayerManager flags the death animation, the death sound plays once and crying runs for
 * deathLimit unscaled seconds, then the player is marked dead and the scene reloads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

//Refer to PlayerIdleAnimation Script for idle animation code

public class PlayerAnimator : MonoBehaviour
{
    #region Variables
    private SkinnedMeshRenderer skinnedMesh;
    private Mesh mesh;
    private NavMeshObstacle meshObstacle;
    /// <summary>
    /// Cached waits: 0.04 s per texture frame, 0.65 s before eyes reopen after moving, and a wait
    /// for the player to stop.
    /// </summary>
    private WaitForSeconds WaitForTextureTransition = new WaitForSeconds(.04f);

    private WaitForSeconds WaitForDefaultRotation = new WaitForSeconds(.65f);
    
    private WaitUntil WaitUntilNoMove = new WaitUntil(() => PlayerManager.instance.PlayerNotMoving());

    [Header("Materials & Textures")]
    public Texture[] blinkingTextures;
    

    #region Blinking Animation Variables
    [Header("Blinking Animation")]
    [Range(0, 6)]
    public float blinkFrequencyMin = 2f;
    
    [Range(2, 8)]
    public float blinkFrequencyMax = 6f;

    /// <summary>
    /// -1 means no countdown is running and the next RandomBlink call draws a new interval.
    /// </summary>
    private float randomBlinkInterval = -1;
    private bool eyeClosed;
    /// <summary>
    /// Update starts a blink coroutine only while this is false.
    /// </summary>
    private bool blinking;
    #endregion

    #region Crying Animation Variables
    [Header("Crying Animation")]
    public Texture[] cryingTextures;
    #endregion


    #region Audio Variables
    [Header("Audio")]
    public AudioSource beep;
    public Canvas beepIndicator;

    [Tooltip("Minimum Random Interval for Beep's Chirping (in approximate seconds)")]
    [Range(2, 100)]
    public float minBeepInterval = 2f;
    [Tooltip("Maximum Random Interval for Beep's Chirping (in approximate seconds)")]
    [Range(2, 2000)]
    public float maxBeepInterval = 120f;

    /// <summary>
    /// Built in Awake because a field initializer cannot refer to this instance's beep.
    /// </summary>
    private WaitUntil Wait_BeepBeepFinished;
    private float randomBeepInterval;

    public AudioSource deathSound;
    private bool playDeathSound;
    /// <summary>
    /// Seconds of unscaled time that crying lasts before the reload.
    /// </summary>
    private float deathLimit = 2f;
    private float deathTimer = 0f;

    private Coroutine beepSoundRoutine = null;
    #endregion
    #endregion

    private void Awake() //called when the object is initialized
    {
        skinnedMesh = GetComponent<SkinnedMeshRenderer>();//gets the mesh
        mesh = skinnedMesh.sharedMesh;
        meshObstacle = GetComponent<NavMeshObstacle>();

        Wait_BeepBeepFinished = new WaitUntil( () => beep.isPlaying == false);

        // Chirping starts here only with an indicator assigned; Update starts it otherwise.
        if (beepIndicator != null)
        {
            beepSoundRoutine = StartCoroutine(BeepBeep());
        }
    }



    private void BlinkOnce()
    {
        StartCoroutine(InstantBlink());
    }

    #region Blinking Coroutines
    /// <summary>
    /// Closes the eye fully, then opens it, clearing blinking once it is open again.
    /// </summary>
    private IEnumerator InstantBlink()
    {
        blinking = true;

        StartCoroutine(CloseEye());

        yield return new WaitUntil(() => eyeClosed);

        StartCoroutine(OpenEye());

        yield return new WaitUntil(() => !eyeClosed);

        blinking = false;
    }

    /// <summary>
    /// Keeps the eye closed while a controlled player moves, then 0.65 s more, before reopening.
    /// </summary>
    private IEnumerator DelayedBlink()
    {
        blinking = true;

        StartCoroutine(CloseEye());

        if (PlayerManager.instance.playerHasControl == true)
        {
            yield return WaitUntilNoMove;
        }

        yield return WaitForDefaultRotation;

        StartCoroutine(OpenEye());

        yield return new WaitUntil(() => !eyeClosed);

        blinking = false;
    }

    /// <summary>
    /// A single step, started again each frame by Update. The first call draws an interval, later
    /// calls take off deltaTime while the player is still, and at zero a blink runs before the
    /// sentinel is reset.
    /// </summary>
    private IEnumerator RandomBlink()
    {
        if (randomBlinkInterval == -1)
        {
            randomBlinkInterval = UnityEngine.Random.Range(blinkFrequencyMin, blinkFrequencyMax);
        }
        else
        {
            if (PlayerManager.instance.PlayerNotMoving() == false)
            {
                yield break;
            }

            randomBlinkInterval -= Time.deltaTime;


            if (randomBlinkInterval <= 0)
            {
                StartCoroutine(InstantBlink());

                yield return new WaitUntil(() => blinking == false);

                randomBlinkInterval = -1;

            }
        }
    }

    /// <summary>
    /// Plays blinkingTextures forward at 0.04 s each, so five textures close the eye in 0.2 s;
    /// OpenEye plays them in reverse.
    /// </summary>
    private IEnumerator CloseEye()
    {
        for (int i = 0; i < blinkingTextures.Length; i++)
        {
            skinnedMesh.material.SetTexture(BeepUtility.Shader_DetailAlbedo, blinkingTextures[i]);

            yield return WaitForTextureTransition;
        }

        eyeClosed = true;
    }

    private IEnumerator OpenEye()
    {
        for (int i = blinkingTextures.Length; i > 0; i--)
        {
            skinnedMesh.material.SetTexture(BeepUtility.Shader_DetailAlbedo, blinkingTextures[i-1]);

            yield return WaitForTextureTransition;
        }

        eyeClosed = false;
    }

    /// <summary>
    /// Plays cryingTextures once and leaves the last one showing.
    /// </summary>
    private IEnumerator Crying()
    {               
        for (int i = 0; i < cryingTextures.Length; i++)
        {
            skinnedMesh.material.SetTexture(BeepUtility.Shader_DetailAlbedo, cryingTextures[i]);

            yield return WaitForTextureTransition;
        }
    }
    #endregion

    #region Audio Coroutines
    /// <summary>
    /// Waits a random interval between minBeepInterval and maxBeepInterval, rechecks that the
    /// player is still a still sphere, then chirps with the indicator shown until the sound stops.
    /// </summary>
    private IEnumerator BeepBeep()
    {
        while (PlayerManager.instance.PlayerNotMoving() == true && PlayerManager.instance.shape == PlayerManager.PlayerShape.sphere)
        {
            randomBeepInterval = UnityEngine.Random.Range(minBeepInterval, maxBeepInterval);

            yield return new WaitForSeconds(randomBeepInterval);

            if(PlayerManager.instance.PlayerNotMoving() == false || PlayerManager.instance.shape == PlayerManager.PlayerShape.cube)
            {
                beepSoundRoutine = null; //Just in case
                yield break;
            }

            beep.Play();

            if(beepIndicator != null)
            {
                beepIndicator.enabled = true;
            }

            yield return Wait_BeepBeepFinished;

            if (beepIndicator != null)
            {
                beepIndicator.enabled = false;
            }

            yield return null;
        }

        // A loop that never ran waits a frame too, so the handle is cleared only after its starter
        // has stored it.
        yield return null;
        beepSoundRoutine = null; //Just in case
    }
    #endregion



    #region Runtime
    void Update()
    {
        if (blinking == false)
        {            
            if (PlayerManager.instance.PlayerNotMoving() == true)
            {
                StartCoroutine(RandomBlink());
            }

            else
            {
                StartCoroutine(DelayedBlink());
            }
            
        }

        // Restarts chirping whenever it has ended and the player is still and not a cube.
        if (beepSoundRoutine == null && PlayerManager.instance.PlayerNotMoving() && PlayerManager.instance.shape != PlayerManager.PlayerShape.cube)
        {
            beepSoundRoutine = StartCoroutine(BeepBeep());
        }

        //Initializes the player death sequence in the player manager script
        if(PlayerManager.instance.playerDeathAnim == true)
        {
            if(deathSound.isPlaying == false && playDeathSound == false)
            {
                deathSound.Play();
                playDeathSound = true;
            }

            // Unscaled time keeps the death countdown running whatever the time scale.
            deathTimer += Time.unscaledDeltaTime;

            if(deathTimer < deathLimit)
            {
                if (beepSoundRoutine != null)
                {
                    StopCoroutine(beepSoundRoutine);
                    beepSoundRoutine = null;

                    // Stopped mid-chirp, the routine can no longer hide the indicator itself.
                    if (beepIndicator != null)
                    {
                        beepIndicator.enabled = false;
                    }
                }

                // A new Crying pass is started each frame until the limit.
                StartCoroutine(Crying());
            }
            else
            {
                PlayerManager.instance.isDead = true;

                playDeathSound = true;

                SceneLoadingManager.instance.PlayerDeathReload();

                PlayerManager.instance.playerDeathAnim = false;
            }            
        }        

    }
    #endregion
}
