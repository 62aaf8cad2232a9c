using UnityEngine;
using UnityEngine.AI;
using System.Collections;

/// <summary>
/// The player's default morph: holding the left mouse button grows the cube blend shape, releasing
/// it eases back into a sphere. MorphTutorial derives from it and enables this one when it is done.
/// </summary>
public class MorphShape : MonoBehaviour
{
    #region Morph Variables
    protected SkinnedMeshRenderer skinnedMeshRenderer;
    protected NavMeshObstacle meshObstacle;

    [SerializeField]
    protected AudioSource morphSound;

    [SerializeField]
    [Tooltip("Blend shape weight added or removed per frame while morphing")]
    private float morphSpeed = 10f;

    protected float morphAmount;

    [SerializeField]
    [Tooltip("Whole seconds the cube can be held before it is forced back into a sphere (0 = no limit)")]
    protected int morphingTimeLimit;

    [SerializeField]
    [Tooltip("Seconds after a forced sphere before the player can morph again")]
    private float morphCooldown = 1f;

    protected Coroutine jiggleRoutine = null;
    protected Coroutine morphRoutine = null;
    protected Coroutine limitedMorphRoutine = null;
    protected Coroutine cooldownRoutine = null;
    #endregion

    protected void Awake() //called when the object is initialized
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        meshObstacle = GetComponent<NavMeshObstacle>();
    }

    private void Update()
    {
        // A press starts a morph only when none is running, no cooldown is on and nothing locks it.
        if (Input.GetMouseButtonDown(BeepUtility.MouseButton_Left) && !PlayerManager.instance.lockMorphing && morphRoutine == null && cooldownRoutine == null)
        {
            morphRoutine = StartCoroutine(Morph());
        }
    }

    #region Morphing Coroutines
    /// <summary>
    /// Grows the cube while the left button is held, then eases back into a sphere. The handle is
    /// cleared once the sphere is back.
    /// </summary>
    private IEnumerator Morph()
    {
        meshObstacle.enabled = true;
        morphSound.Play();

        if (morphingTimeLimit != 0)
        {
            limitedMorphRoutine = StartCoroutine(LimitedMorph());
        }

        while (Input.GetMouseButton(BeepUtility.MouseButton_Left))
        {
            morphAmount = Mathf.Clamp(morphAmount + morphSpeed, 0f, 100f);
            skinnedMeshRenderer.SetBlendShapeWeight(0, morphAmount);

            // The player only counts as a cube once the blend shape is full.
            if (morphAmount == 100f)
            {
                PlayerManager.instance.shape = PlayerManager.PlayerShape.cube;
            }

            yield return null;
        }

        if (limitedMorphRoutine != null)
        {
            StopCoroutine(limitedMorphRoutine);
            limitedMorphRoutine = null;
        }

        yield return StartCoroutine(MorphToSphere());
        morphRoutine = null;
    }

    private IEnumerator MorphToSphere()
    {
        meshObstacle.enabled = false;

        while (morphAmount > 0f)
        {
            morphAmount = Mathf.Clamp(morphAmount - morphSpeed, 0f, 100f);
            skinnedMeshRenderer.SetBlendShapeWeight(0, morphAmount);

            yield return null;
        }

        // Stays a cube until the blend shape is empty again.
        PlayerManager.instance.shape = PlayerManager.PlayerShape.sphere;
    }

    /// <summary>
    /// Forces the sphere once the button has been held for morphingTimeLimit seconds and starts
    /// the cooldown.
    /// </summary>
    protected IEnumerator LimitedMorph()
    {
        yield return new WaitForSeconds(morphingTimeLimit);

        StopCoroutine(morphRoutine);
        limitedMorphRoutine = null;

        if (cooldownRoutine == null)
        {
            cooldownRoutine = StartCoroutine(CooldownMorph());
        }

        // morphRoutine stays set until the sphere is back, so no press starts a morph meanwhile.
        yield return StartCoroutine(MorphToSphere());
        morphRoutine = null;
    }

    protected IEnumerator CooldownMorph()
    {
        yield return new WaitForSeconds(morphCooldown);

        cooldownRoutine = null;
    }
    #endregion
}
