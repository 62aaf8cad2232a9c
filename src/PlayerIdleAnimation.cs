/*
 * Makes an idle player look around. When movement input is zero and the rotation matches its
 * start, a random delay and one of four 30-degree offsets are picked. FixedUpdate counts the delay
 * down, eases the rotation toward the offset and back, then clears the flags so a new look can be
 * picked.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerIdleAnimation : MonoBehaviour
{

    private playerMovement playerMove;

    /// <summary>
    /// Rotation captured in Start; each look offset is relative to it.
    /// </summary>
    [SerializeField]
    private Quaternion defaultRotation;

    [SerializeField]
    private Quaternion randomRotation;

    [SerializeField]
    private float lookAroundTimer = 0;

    public float lookAroundMin;

    public float lookAroundMax;

    [SerializeField]
    private bool lookAroundSet = false;

    /// <summary>
    /// Chooses between easing away and easing back once the delay has run out.
    /// </summary>
    [SerializeField]
    private bool atDefaultPos = false;

    /// <summary>
    /// Set on return to the start rotation; FixedUpdate then clears it and lookAroundSet together.
    /// </summary>
    [SerializeField]
    private bool lookedAround = false;

    private float randomX;

    private float randomY;

    // Start is called before the first frame update
    void Start()
    {
        playerMove = GetComponent<playerMovement>();
        defaultRotation = transform.rotation;
        randomRotation = defaultRotation; //sets randomRotation to the default initialy
    }

    // Update is called once per frame
    void Update()
    {
        // Unity's Quaternion equality is approximate, so a rotation close to the start counts as
        // at rest.
        if (playerMove.m_Move == Vector3.zero && transform.rotation == defaultRotation)
        {
            atDefaultPos = true;

            if (!lookAroundSet)
                randomizeRotation();

        }
    }

    //pick random number to set timeLimit
    //pick another random number to pick a direction
    private void randomizeRotation()
    {
        lookAroundTimer = Random.Range(lookAroundMin, lookAroundMax);

        float randomAxis = Random.value;

        float randomSign = Random.value;

        // Two random values choose one of four looks: 30 degrees up, down, left or right of the
        // starting rotation.
        if (randomAxis <= 0.5f)
        {
            if (randomSign <= 0.5f)
            {
                randomRotation = defaultRotation * Quaternion.Euler(30.0f, 0, 0);
            }
            else
            {
                randomRotation = defaultRotation * Quaternion.Euler(-30.0f, 0, 0);
            }
        }
        else
        {
            if (randomSign <= 0.5f)
            {
                randomRotation = defaultRotation * Quaternion.Euler(0, 30.0f, 0);
            }
            else
            {
                randomRotation = defaultRotation * Quaternion.Euler(0, -30.0f, 0);
            }
        }


        // A drawn delay of exactly 0 leaves lookAroundSet false, so Update picks again next frame.
        if (lookAroundTimer != 0)
        {
            lookAroundSet = true;
        }
    }

    private void LookAway()
    {
        Debug.Log("turn away");
        // The Lerp fraction is tiny: with a deltaTime of 0.02 it is 0.0004 of the remaining angle
        // per step.
        var smoothness = 0.02f * Time.deltaTime;

        transform.rotation = Quaternion.Lerp(transform.rotation, randomRotation, smoothness);

        if (transform.rotation == randomRotation)
        {
            atDefaultPos = false;
            Debug.Log("turned away");
        }
    }

    private void LookBack()
    {
        Debug.Log("turn back");
        //turn back here
        var smoothness = 0.02f * Time.deltaTime;

        transform.rotation = Quaternion.Lerp(transform.rotation, defaultRotation, smoothness);

        if (transform.rotation == defaultRotation)
        {
            atDefaultPos = true;
            lookedAround = true;
            Debug.Log("turned back");
        }

    }

    /// <summary>
    /// Time.deltaTime inside FixedUpdate is the fixed step. After the delay runs out, the timer is
    /// reset to 0 and goes below zero again on the next step, so easing continues on every step.
    /// </summary>
    private void FixedUpdate()
    {

        if (lookAroundSet)
        {
            //decrease timer
            lookAroundTimer -= Time.deltaTime;

            if (lookAroundTimer < 0)
            {

                if (atDefaultPos)
                {
                    LookAway();
                }
                else
                {
                    LookBack();
                }

                lookAroundTimer = 0;
            }

            if (lookedAround)
            {
                lookAroundSet = false;
                lookedAround = false;
            }
        }
    }
}
