/*
 * Bobs an object up and down each frame while floatCrown is true, and carries the player along
 * when they land on top of it. A collision from above parents the player's root under this
 * transform, and losing contact unparents it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatyObject : MonoBehaviour
{
    /// <summary>
    /// Hides Component.transform; Start assigns it before the float loop begins.
    /// </summary>
    private Transform transform;

    private Vector3 positionOffset;
    private Vector3 floatPosition;

    [Tooltip("The offset in each direction of the object")]
    [Range(0f, 1f)]
    public float amplitude = 0.01f;
    [Range(0f, 10f)]
    public float frequency = 1f;

    public bool floatCrown = true;
    private bool parentedPlayer;
    
    // Start is called before the first frame update
    void Start()
    {
        transform = gameObject.transform;

        StartCoroutine(FloatObject());

    }

    private IEnumerator FloatObject()
    {
        // Once floatCrown is false the loop ends, and nothing in this class starts it again.
        while (floatCrown)
        {
            if (!PauseAndCursorManager.instance.GamePaused)
            {
                floatPosition = transform.position;
                // The sine term is added to the current height each frame, so it acts as a
                // per-frame step: with frequency 1 its sign flips every second of fixed time, and
                // each step is at most amplitude units.
                floatPosition.y += Mathf.Sin(Time.fixedTime * Mathf.PI * frequency) * amplitude;
                transform.position = floatPosition;
            }

            yield return null;
        }
    }
    
    
    public bool CheckAboveEdge(Transform otherTransform, Collision collisionObject)
    {
        bool aboveEdge = false;

        if (otherTransform.position.y > transform.position.y)
        {
            //Check to see if the player has hit the object on the top. We only want this to actually trigger the door opening when this is the case.
            foreach (ContactPoint contact in collisionObject.contacts)
            {
                if (contact.normal == Vector3.down)
                {
                    aboveEdge = true;
                }
                else
                {
                    aboveEdge = false;
                }
            }
        }

        return aboveEdge;
    }

    void OnCollisionEnter(Collision other)
    {
        if (CheckAboveEdge(other.gameObject.transform, other) && parentedPlayer == false)
        {
           if (other.gameObject.CompareTag("Player"))
            {
                PlayerManager.instance.playerParent.SetParent(transform, true);
                parentedPlayer = true;
            } 
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            PlayerManager.instance.playerParent.SetParent(null, true);
            parentedPlayer = false;
        }
    }

}
