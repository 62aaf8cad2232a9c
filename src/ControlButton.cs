/*
 * A pressure button that reports through onButton and firstPress whether a cube-shaped player, a
 * dead cube corpse or the boss crown is on it. Trigger entry starts a looping coroutine that fades
 * the material toward the active or inactive look and plays the press sound. Trigger stay decides
 * on each physics step who counts as pressing, and it may pull a corpse toward the button. Trigger
 * exit clears the press and, once the fade has run back to zero, stops the loop so the next entry
 * can start a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.GameManagement;

public class ControlButton : MonoBehaviour
{
    [Tooltip("Allow enemies to activate buttons or no?")]
    public bool allowEnemyCorpseActivation;

    /// <summary>
    /// Hides Component.transform with a field that stays null until Start assigns it.
    /// </summary>
    protected Transform transform;
    private Vector3 buttonOffsetPosition;
    [HideInInspector]
    public bool onButton;
    [HideInInspector]
    public bool firstPress;
    /// <summary>
    /// Set when a corpse presses without the player and cleared when a non-cube player stands
    /// beside a corpse; while true, OnTriggerStay pulls the corpse toward its offset position.
    /// </summary>
    protected bool gravitate;
    protected bool playerOnButton;
    protected bool cubeOnButton;
    private CubeEnemyAIRevised cubeEnemy;
    private Vector3 positionOffset;

    [Header("Button Appearance")]
    [SerializeField] protected Renderer mesh;
    protected Material defaultMat;
    [SerializeField] protected Material activeMaterial, inactiveMaterial;

    [Header("Audio")]
    [SerializeField] protected AudioSource buttonPressSound;
    private bool playedSoundOnce;

    

    /// <summary>
    /// Fade progress in seconds, from 0 (inactive look) up to 2 (active look); a step can overshoot
    /// either end, and the next call snaps it back.
    /// </summary>
    protected float colourChangeTimer;
    /// <summary>
    /// Handle of the running fade loop; null means none runs, which OnTriggerEnter checks before it
    /// starts one.
    /// </summary>
    protected Coroutine materialTransition;
    
    protected void Start()
    {
        transform = gameObject.transform;
        mesh.material = inactiveMaterial;
    }

    /// <summary>
    /// Stops every coroutine started on this component, including the fade loop and any pending
    /// WaitForNoPress.
    /// </summary>
    public void EndCoroutines()
    {
        StopAllCoroutines();
    }

    protected IEnumerator WaitForNoPress()
    {
        // Exact equality works because InactiveMaterialTransition assigns 0 outright once the
        // timer has run out.
        yield return new WaitUntil(() => colourChangeTimer == 0);

        // Clearing the handle lets the next OnTriggerEnter start a new fade loop.
        if (materialTransition != null)
        {
            StopCoroutine(materialTransition);
            materialTransition = null;
        }
    }

    protected void ActiveMaterialTransition()
    {
        // Each call moves the material a Time.deltaTime * 2 fraction toward activeMaterial and
        // adds the frame time; at 60 fps the 2-second span takes about 120 frames before the
        // material is swapped in outright.
        if (colourChangeTimer < 2)
        {
            mesh.material.Lerp(mesh.material, activeMaterial, Time.deltaTime * 2);
            colourChangeTimer += Time.deltaTime;
        }
        else
        {
            mesh.material = activeMaterial;
            colourChangeTimer = 2;
        }
    }

    protected void InactiveMaterialTransition()
    {
        // Mirror of ActiveMaterialTransition: it counts the timer back down to 0 before assigning
        // inactiveMaterial.
        if (colourChangeTimer > 0)
        {
            mesh.material.Lerp(mesh.material, inactiveMaterial, Time.deltaTime * 2);
            colourChangeTimer -= Time.deltaTime;
        }
        else
        {
            mesh.material = inactiveMaterial;
            colourChangeTimer = 0;
        }
    }
    
    protected IEnumerator ButtonMaterialTransition()
    {
        while (true)
        {
            if (onButton)
            {
                //Play the sound effect if it has it
                if (buttonPressSound)
                {
                    // playedSoundOnce limits the sound to one play per press; it is reset only
                    // when onButton turns false.
                    if (!buttonPressSound.isPlaying && playedSoundOnce == false)
                    {
                        buttonPressSound.Play();
                        playedSoundOnce = true;
                    }
                }

                if (mesh.material != activeMaterial)
                {
                    ActiveMaterialTransition();
                }
            }
            else
            {
                if (mesh.material != inactiveMaterial)
                {
                    InactiveMaterialTransition();
                }

                playedSoundOnce = false;
            }


            yield return null;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any of the three tags starts the fade loop, but only if none is already running.
        if (other.gameObject.CompareTag("CubeCorpse") || other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("BossCrown"))
        {
            if (materialTransition == null)
            {
                materialTransition = StartCoroutine(ButtonMaterialTransition());
            }
        }

        if (other.gameObject.CompareTag("CubeCorpse"))
        {
            cubeEnemy = other.gameObject.GetComponentInParent<CubeEnemyAIRevised>();
            CalculateEnemyOffset();
            // The target keeps the corpse's own height, so the pull in OnTriggerStay is horizontal
            // only.
            buttonOffsetPosition = new Vector3(transform.position.x + positionOffset.x,
                cubeEnemy.transform.position.y, transform.position.z + positionOffset.z);
        }
    }

    /// <summary>
    /// Measures how far the enemy transform sits from its root bone in x and z, widens each
    /// non-zero part, stores the result in positionOffset and returns it.
    /// </summary>
    private Vector3 CalculateEnemyOffset()
    {
        //Calculate the amount that the enemy body is offset from the root object
        float xOffset = cubeEnemy.transform.position.x - cubeEnemy.rootBone.position.x;
        float zOffset = cubeEnemy.transform.position.z - cubeEnemy.rootBone.position.z;
        if (xOffset != 0)
        {
            xOffset = AdjustOffset(xOffset);
            
        }

        if (zOffset != 0)
        {
            zOffset = AdjustOffset(zOffset);
        }

        return positionOffset = new Vector3(xOffset, 0, zOffset);
    }

    private float AdjustOffset(float val)
    {
        // Pushes the value 0.255 further from zero: 0.1 becomes 0.355 and -0.1 becomes -0.355; a
        // zero offset is never passed here and stays 0.
        if (val > 0)
        {
            return val + 0.255f;
        }
        else
        {
            return val - 0.255f;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // A corpse still on the button takes over once the tracked one has left.
        if (cubeEnemy == null && other.gameObject.CompareTag("CubeCorpse"))
        {
            cubeEnemy = other.gameObject.GetComponentInParent<CubeEnemyAIRevised>();
        }

        // The player counts as pressing only in cube shape. In any other shape it clears the press
        // unless a corpse is holding the button, and in that case it stops the corpse pull
        // instead.
        if (other.gameObject == PlayerManager.instance.gameObject)
        {
            playerOnButton = true;
            if (PlayerManager.instance.shape == PlayerManager.PlayerShape.cube)
            {
                onButton = true;
                if (!firstPress)
                {
                    firstPress = true;
                }
            }
            else
            {
                if (cubeOnButton == false)
                {
                    onButton = false;
                }
                else
                {
                    gravitate = false;
                }
            }
        }
        else if (other.gameObject.CompareTag("CubeCorpse") && allowEnemyCorpseActivation && cubeEnemy.cubeDead)
        {
            //Additionally if the enemy can activate the corpse, adhere to it
            onButton = true;
            cubeOnButton = true;
            if (!firstPress)
            {
                firstPress = true;
            }

            if (!playerOnButton)
            {
                gravitate = true;
            }

            // Recomputed on every step, so the target follows the corpse's current offset from its
            // root bone.
            CalculateEnemyOffset();
            buttonOffsetPosition = new Vector3(transform.position.x + positionOffset.x,
                cubeEnemy.transform.position.y, transform.position.z + positionOffset.z);

            // Pulling stops within 0.3 units of the target; MoveTowards advances at most 1.8 units
            // per second, about 0.03 units in a 60 fps frame.
            if (gravitate && Vector3.Distance(cubeEnemy.transform.position, buttonOffsetPosition) > 0.3f)
            {
                cubeEnemy.transform.position = Vector3.MoveTowards(cubeEnemy.transform.position, buttonOffsetPosition, Time.deltaTime * 1.8f);
            }
        }
    }

    /// <summary>
    /// Any collider leaving clears onButton, even if another is still inside. OnTriggerStay sets it
    /// again on the next physics step for whatever remains. Only the player leaving clears
    /// playerOnButton.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        onButton = false;
        if (other.gameObject == PlayerManager.instance.gameObject)
        {
            playerOnButton = false;
        }

        if (other.gameObject.CompareTag("CubeCorpse"))
        {
            cubeOnButton = false;
            if (other.gameObject.GetComponentInParent<CubeEnemyAIRevised>() == cubeEnemy)
            {
                //if the enemy has moved off the button, null the script
                cubeEnemy = null;
            }
        }

        // Waits for the fade back to 0 before stopping the loop, so the inactive fade can finish
        // first.
        if (materialTransition != null)
        {
            StartCoroutine(WaitForNoPress());
        }
    }
}
