/*
 * Teaches the player to morph by holding the left mouse button, in place of the regular morph
 * behaviour. Until learnedMorphing is set, Update keeps a prompt loop running that jiggles blend
 * shapes 2 and 3. Once the cinematic has ended, Update takes control from the player, shows a
 * sprite prompt, and on an accepted press starts HoldTimeCheck. HoldTimeCheck fills or drains
 * holdTimer, drives blend shape 0 and the prompt mask from it, and starts the regular Morph when
 * the hold is full. When the sprite prompter reports an escape, Update saves completion, returns
 * camera and control, and enables defaultMorphScript. Each coroutine handle is nulled when its
 * routine ends, and those nulls decide whether a routine may start again.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;

public class MorphTutorial : MorphShape
{
    #region Morph Tutorial Variables
    /// <summary>
    /// Null means no prompt loop is running. Update and HoldTimeCheck test it before starting one,
    /// and HoldTimeCheck stops it on the first accepted press.
    /// </summary>
    private Coroutine promptRoutine = null;
    private Coroutine spriteRoutine = null;
    private Coroutine fadeRoutine = null;
    private Coroutine holdCheckRoutine = null;

    /// <summary>
    /// Speed that the tutorial / hold timer fills by
    /// </summary>
    [Tooltip("Speed that the tutorial / hold timer fills by")]
    public float fillSpeed = 1f;

    /// <summary>
    /// Weight added or removed per frame by the jiggle coroutines.
    /// </summary>
    [SerializeField]
    private float tutorialJiggleMorphSpeed = 10f;

    /// <summary>
    /// Current jiggle weight, shared by JigglyMorph, JigglyMorphToSphere and RemoveJiggleTrace.
    /// </summary>
    [SerializeField]
    private float tutorialJiggleMorphAmount;

    /// <summary>
    /// Peak for the next jiggle, redrawn before each half of the prompt loop; the integer
    /// Random.Range excludes its upper bound, so the peak is 70 to 100.
    /// </summary>
    [SerializeField]
    private int randomJiggleMorphAmount;

    /// <summary>
    /// Passed to Morph at full hold, and used as the per-frame step in ReturnToSphereAfterLearning.
    /// </summary>
    [SerializeField]
    private float slowMorphSpeed;
    private int lastJiggleBlendShape;
    
    /// <summary>
    /// CINEMATIC TRIGGERS
    /// </summary>
    [SerializeField]
    private CinematicMoment cinematic;
    #endregion

    #region Process Bools
    /// <summary>
    /// Cleared when a jiggle starts and set once its weight is back at 0; the prompt loop waits on
    /// it between jiggles.
    /// </summary>
    private bool finishedTutorialJiggleMorph;
    /// <summary>
    /// True while the button is held on a full timer; it makes a rising jiggle turn back early.
    /// </summary>
    private bool waitingForEnemiesToPass;
    /// <summary>
    /// Set on the first frame a jiggle writes a weight. From then on Update starts no prompt itself
    /// and accepts presses.
    /// </summary>
    private bool startLearningHowToMorph = false;

    /// <summary>
    /// Set by HoldTimeCheck when the player escapes; it switches Update to the finish branch and
    /// ends the prompt loop.
    /// </summary>
    [SerializeField]
    private bool learnedMorphing;
    #endregion

    #region Morph Speed Control
    /// <summary>
    /// Blend shape 0 weight from 0 to 100, derived from the share of minimumHoldTimer already held.
    /// </summary>
    private int cubeMorphProgress = 0;

    [SerializeField]
    [Tooltip("Minimum amount of time (seconds) that the player needs to hold the mouse in order to fully morph")]
    private float minimumHoldTimer;
    /// <summary>
    /// Kept between 0 and a little over minimumHoldTimer by HoldTimeCheck.
    /// </summary>
    private float holdTimer;
    #endregion

    #region Tutorial Sprites
    [Header("Tutorial Sprites")]
    [SerializeField]
    private SpriteRenderer promptSpriteRenderer;

    [SerializeField]
    private TutorialSpritePrompt spritePrompter;
    #endregion

    #region Debug Testing
    private MorphShape defaultMorphScript;

    [SerializeField]
    private bool morphTutorialTest;

    private Coroutine removeJiggleRoutine = null;
    private bool mousePressed;
    /// <summary>
    /// Update shows the tutorial prompt only while this is 0, and TutorialPrompt raises it.
    /// </summary>
    private float promptOnce = 0;
    #endregion

    /// <summary>
    /// White with zero alpha, the start colour for the prompt fade.
    /// </summary>
    private Color transparent = new Color(1f, 1f, 1f, 0f);

    #region Initialization
    /// <summary>
    /// Runs the base set-up first, then keeps the MorphShape component that is enabled when the
    /// tutorial ends.
    /// </summary>
    protected new void Awake() //called when the object is initialized
    {
        base.Awake();
        defaultMorphScript = GetComponent<MorphShape>();
    }

    /// <summary>
    /// A saved completion skips the tutorial at once; otherwise the camera is locked and the
    /// movement prompt shown.
    /// </summary>
    protected new void OnEnable()
    {
        if (SaveManager.instance.LoadSavePropertyValue(SaveManager.Completed_MorphTutorial) == true)
        {
            defaultMorphScript.enabled = true;
            this.enabled = false;
        }
        else
        {
            PlayerCameraRig.instance.lockForMorphTutorial = true;
            spritePrompter.MovementTutorialPrompt();
        }
    }
    #endregion


    #region Prompt Sprites
    private IEnumerator PromptMouseClickLerp()
    {
        // Color.Lerp clamps t to 0..1, so from half a second of game time on, this gives plain
        // white.
        promptSpriteRenderer.color = Color.Lerp(transparent, Color.white, Time.time * 2);
        yield return null;
    }
    #endregion


    #region JigglyMorph Tutorial Coroutines
    /// <summary>
    /// Waits for an enabled cinematic to end, then jiggles shape 2 and shape 3 in turn. The loop
    /// checks learnedMorphing only after both halves, so it ends after a full pair.
    /// </summary>
    private IEnumerator JigglyMorphPrompt()
    {

        if(cinematic.enabled == true)
        {
            yield return new WaitUntil(() => cinematic.cinematicEnded);
        }

        while (true)
        {
            randomJiggleMorphAmount = Random.Range(70, 101);

            // StartCoroutine runs JigglyMorph up to its first yield at once, which clears
            // finishedTutorialJiggleMorph before the wait below reads it.
            if (jiggleRoutine == null)
            {
                jiggleRoutine = StartCoroutine(JigglyMorph(2, randomJiggleMorphAmount, tutorialJiggleMorphSpeed));
            }

            yield return new WaitUntil(() => finishedTutorialJiggleMorph);

            randomJiggleMorphAmount = Random.Range(70, 101);

            if (jiggleRoutine == null)
            {
                jiggleRoutine = StartCoroutine(JigglyMorph(3, randomJiggleMorphAmount, tutorialJiggleMorphSpeed));
            }
            yield return new WaitUntil(() => finishedTutorialJiggleMorph);

            if(learnedMorphing)
            {                
                promptRoutine = null;
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Raises the weight by blendSpeed per frame and hands the descent to JigglyMorphToSphere.
    /// jiggleRoutine keeps its value through the descent and is cleared only at its end. With speed
    /// 10 and peak 85, weights 0 to 80 are written, the amount reaches 90, and the next frame hands
    /// off.
    /// </summary>
    private IEnumerator JigglyMorph(int blendshape, int blendAmount, float blendSpeed)
    {

        finishedTutorialJiggleMorph = false;

        while (true)
        {
            if (tutorialJiggleMorphAmount <= blendAmount)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(blendshape, tutorialJiggleMorphAmount);

                tutorialJiggleMorphAmount += blendSpeed;

                if(startLearningHowToMorph == false)
                {
                    startLearningHowToMorph = true;
                }

                // Learning or a full hold cuts the climb short, and the shape returns to 0.
                if(learnedMorphing || waitingForEnemiesToPass)
                {
                    StartCoroutine(JigglyMorphToSphere(blendshape));
                    yield break;
                }
            }

            else if (tutorialJiggleMorphAmount > blendAmount)
            {
                StartCoroutine(JigglyMorphToSphere(blendshape));
                yield break;                
            }

            yield return null;

        }
    }

    /// <summary>
    /// Lowers the weight by tutorialJiggleMorphSpeed per frame. From 90 at speed 10 it writes 90
    /// down to 0; the next frame finds -10, resets to 0, marks the jiggle finished and frees
    /// jiggleRoutine.
    /// </summary>
    private IEnumerator JigglyMorphToSphere(int blendshape)
    {

        while (true)
        {
            if (tutorialJiggleMorphAmount >= 0f)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(blendshape, tutorialJiggleMorphAmount);

                tutorialJiggleMorphAmount -= tutorialJiggleMorphSpeed;

                if (startLearningHowToMorph == false)
                {
                    startLearningHowToMorph = true;
                }
            }

            else if (tutorialJiggleMorphAmount <= 0f)
            {
                tutorialJiggleMorphAmount = 0f;

                finishedTutorialJiggleMorph = true;

                jiggleRoutine = null;

                yield break;

            }

            yield return null;

        }
    }
    #endregion

    #region Morphing Functions
    /// <summary>
    /// Grows the cube, starts a time-limit watcher when morphingTimeLimit is not 0, then waits for
    /// the button release to stop the watcher and shrink back.
    /// </summary>
    protected IEnumerator Morph(float morphSpeed)
    {
        StartCoroutine(MorphToCube(morphSpeed));

        if (morphingTimeLimit != 0)
        {
            if (limitedMorphRoutine == null)
            {
                limitedMorphRoutine = StartCoroutine(LimitedMorph());
            }
        }

        yield return new WaitUntil(() => Input.GetMouseButtonUp(BeepUtility.MouseButton_Left));

        if (limitedMorphRoutine != null)
            StopCoroutine(limitedMorphRoutine);

        StartCoroutine(MorphToSphere(morphSpeed));
        limitedMorphRoutine = null;
        morphRoutine = null;
    }

    /// <summary>
    /// Turns the NavMeshObstacle on and adds morphSpeed to blend shape 0 each frame. Past 100 it
    /// reports the cube shape; a release frame ends it first and leaves the shape unchanged.
    /// </summary>
    protected IEnumerator MorphToCube(float morphSpeed)
    {
        if (meshObstacle.enabled == false)
        {
            meshObstacle.enabled = true;
        }

        morphSound.Play();

        while (true)
        {
            if (Input.GetMouseButtonUp(BeepUtility.MouseButton_Left))
                yield break;

            if (morphAmount <= 100f)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(0, morphAmount);

                morphAmount += morphSpeed;

            }
            else if (morphAmount > 100f)
            {
                PlayerManager.instance.shape = PlayerManager.PlayerShape.cube;

                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Turns the obstacle off and lowers the weight until it drops below 0, then reports the sphere
    /// shape.
    /// </summary>
    protected IEnumerator MorphToSphere(float morphSpeed)
    {
        if (meshObstacle.enabled == true)
        {
            meshObstacle.enabled = false;
        }

        while (true)
        {
            if (morphAmount >= 0f)
            {
                skinnedMeshRenderer.SetBlendShapeWeight(0, morphAmount);

                morphAmount -= morphSpeed;
            }

            else if (morphAmount <= 0f)
            {
                PlayerManager.instance.shape = PlayerManager.PlayerShape.sphere;

                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Counts morphingTimeLimit steps, each on BeepUtility.Wait_One plus one frame. On the last
    /// step, or on a release seen in a step frame, it forces the sphere and starts a cooldown if
    /// none is running.
    /// </summary>
    protected IEnumerator LimitedMorph(float morphSpeed)
    {

        for (int i = morphingTimeLimit; i > 0; i--)
        {
            yield return BeepUtility.Wait_One;

            if (i == 1 || Input.GetMouseButtonUp(BeepUtility.MouseButton_Left))
            {
                StopCoroutine(morphRoutine);
                StartCoroutine(MorphToSphere(morphSpeed));

                if (cooldownRoutine == null)
                {
                    cooldownRoutine = StartCoroutine(CooldownMorph());
                }

                morphRoutine = null;
                limitedMorphRoutine = null;
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// The stored progress is written before it is recomputed, so each call sets the value from the
    /// call before.
    /// </summary>
    private void LearnToMorph()
    {
        //Sets the cube shape matching the speed of the player holding mouse input
        skinnedMeshRenderer.SetBlendShapeWeight(0, cubeMorphProgress);

        cubeMorphProgress = (int)(100 * holdTimer / minimumHoldTimer);
    }

    /// <summary>
    /// Eases lastJiggleBlendShape from cubeMorphProgress down to 0. From 100 with slowMorphSpeed
    /// 2.5, it takes 2 per frame for 50 frames, then reports the sphere shape.
    /// </summary>
    private IEnumerator ReturnToSphereAfterLearning()
    { 
        while(cubeMorphProgress > 0)
        {
            skinnedMeshRenderer.SetBlendShapeWeight(lastJiggleBlendShape, cubeMorphProgress);

            // slowMorphSpeed is truncated to an int, and at least 1 is taken each frame so a speed
            // below 1 still ends the loop.
            cubeMorphProgress -= Mathf.Max(1, (int)slowMorphSpeed);

            yield return null;
        }
        PlayerManager.instance.shape = PlayerManager.PlayerShape.sphere;
        cubeMorphProgress = 0;
    }

    /// <summary>
    /// Fades the jiggle weight by 1 per frame, then frees its handle so HoldTimeCheck can start
    /// another.
    /// </summary>
    private IEnumerator RemoveJiggleTrace()
    {
        while(tutorialJiggleMorphAmount > 0)
        {
            skinnedMeshRenderer.SetBlendShapeWeight(lastJiggleBlendShape, tutorialJiggleMorphAmount);

            tutorialJiggleMorphAmount --;

            yield return null;
        }
        removeJiggleRoutine = null;

        tutorialJiggleMorphAmount = 0;
    }

    /// <summary>
    /// Runs until the sprite prompter reports an escape. Presses count only while
    /// startMousePressTracking is set, and mousePressed lasts until the release frame.
    /// </summary>
    private IEnumerator HoldTimeCheck()
    {
        bool firstPress = true;

        while (!spritePrompter.PlayerEscapedSighting())
        {
            if (Input.GetMouseButtonDown(BeepUtility.MouseButton_Left))//when first pressed
            {
                if(spritePrompter.startMousePressTracking)
                {
                    mousePressed = true;

                    // The first accepted press starts the enemies once, ends the prompt loop and
                    // fades its jiggle.
                    if(firstPress)
                    {
                        cinematic.TriggerEnemyMovement();
                        firstPress = false;

                        StopCoroutine(promptRoutine);
                        promptRoutine = null;

                        removeJiggleRoutine = StartCoroutine(RemoveJiggleTrace());                        
                    }
                }                
            }

            if (mousePressed == true && Input.GetMouseButtonUp(BeepUtility.MouseButton_Left))
            {
                mousePressed = false;
            }

            // Below a full hold, holding fills the timer by fillSpeed per second and letting go
            // drains it. With minimumHoldTimer 2 and holdTimer 1, progress is 50 and the mask
            // scale is 1, reaching 2 at a full hold.
            if (holdTimer >= 0 && holdTimer < minimumHoldTimer)
            {
                //Allows the player to hold down the mouse to fill the timer
                if (mousePressed == true)
                {
                    holdTimer += Time.deltaTime * fillSpeed;

                    if (promptRoutine != null)
                    {                        
                        StopCoroutine(promptRoutine);
                        promptRoutine = null;

                        if (removeJiggleRoutine == null && tutorialJiggleMorphAmount != 0)
                        {
                            removeJiggleRoutine = StartCoroutine(RemoveJiggleTrace());
                        }
                    }
                }

                //Allows the timer to drain when the player isn't holding the mouse                
                else
                {
                    holdTimer -= Time.deltaTime * fillSpeed;

                    if (holdTimer <= 0)
                    {
                        //Stays within the input AND timer bounds at all times
                        holdTimer = 0f;

                        // A fully drained timer restarts the jiggle prompt.
                        if (promptRoutine == null)
                        {
                            promptRoutine = StartCoroutine(JigglyMorphPrompt());
                        }
                    }
                }

                //Sets the cube shape matching how long the player has held the mouse
                cubeMorphProgress = (int)(100 * holdTimer / minimumHoldTimer);
                skinnedMeshRenderer.SetBlendShapeWeight(0, cubeMorphProgress);

                //Just visual
                spritePrompter.promptMask.localScale = new Vector3(1f, holdTimer * 2 / minimumHoldTimer, 1f);
            }
            else if (holdTimer >= minimumHoldTimer)
            {
                if(mousePressed == true)
                {
                    waitingForEnemiesToPass = true;

                    if (morphRoutine == null)
                    {
                        morphRoutine = StartCoroutine(Morph(slowMorphSpeed));
                    }
                }
                else
                {
                    waitingForEnemiesToPass = false;
                    holdTimer -= Time.deltaTime;
                }
            }

            yield return null;
        }

        // After the escape the shape eases back only if the button is up; otherwise
        // FinalMorphBack, started from Update, waits for the release.
        learnedMorphing = true;

        if(PlayerManager.instance.shape != PlayerManager.PlayerShape.sphere && mousePressed == false)
        {
            StartCoroutine(ReturnToSphereAfterLearning());
        }

        holdCheckRoutine = null;

    }


    /// <summary>
    /// Shows the delayed sprite prompt and counts the call, so Update shows it once.
    /// </summary>
    private void TutorialPrompt()
    {
        spritePrompter.DisplayDelayedSpritePrompt();
        promptOnce++;
    }

    private IEnumerator FinalMorphBack()
    {
        if (mousePressed == true)
        {
            // HoldTimeCheck, which cleared the flag, has ended, so the wait is on the button itself.
            yield return new WaitUntil(() => !Input.GetMouseButton(BeepUtility.MouseButton_Left));
        }

        StartCoroutine(ReturnToSphereAfterLearning());

    }
    #endregion

    #region Run-time
    /// <summary>
    /// Before learning, Update starts prompts and, after the cinematic, holds player control off
    /// each frame and starts HoldTimeCheck on a press. After learning, it waits for the escape to
    /// finish the tutorial.
    /// </summary>
    private void Update()
    {
        if (learnedMorphing == false)
        {            
            //Initialize Tutorial Prompting
            if (promptRoutine == null && startLearningHowToMorph == false)
            {
                promptRoutine = StartCoroutine(JigglyMorphPrompt());
            }

            if (cinematic.cinematicEnded)
            {
                PlayerManager.instance.playerHasControl = false;

                if (promptOnce == 0)
                {
                    TutorialPrompt();
                }


                //when mouse1 is first pressed
                if (Input.GetMouseButtonDown(BeepUtility.MouseButton_Left) && startLearningHowToMorph == true && holdCheckRoutine == null)
                {
                    holdCheckRoutine = StartCoroutine(HoldTimeCheck());
                    return;
                }
            }




        }

        //The moment the player has morphed at least once by enabling this new morph script:
        else
        {
            if (spritePrompter.PlayerEscapedSighting())
            {
                Debug.Log("TUTORIAL FINISHED!!");
                SaveManager.instance.SaveProperty(SaveManager.Completed_MorphTutorial, true);

                PlayerCameraRig.instance.lockForMorphTutorial = false;
                PlayerManager.instance.playerHasControl = true;
                if (cubeMorphProgress > 0)
                {
                    // Coroutines keep running when their MonoBehaviour is disabled, so
                    // FinalMorphBack can finish after this component turns itself off below.
                    StartCoroutine(FinalMorphBack());
                }
                defaultMorphScript.enabled = true;
                this.enabled = false;
            }
        }
    }
    #endregion
}
