/*
 * Drifts a set of cloud transforms along one world axis that is picked at random when the scene
 * starts. Start picks the direction and launches a coroutine that moves every cloud each frame for
 * as long as the component runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudController : MonoBehaviour
{
    [Range(0f, 2f)]
    public float moveSpeed = 0.2f;

    private enum MoveDirection
    {
        forward,
        back,
        left,
        right
    }

    [SerializeField] private Transform[] clouds;

    private MoveDirection randomDirection;
    private Vector3 direction;

    private void Start()
    {
        // The integer overload of Random.Range excludes its maximum, so this yields 0 to 3, one
        // value per enum member.
        randomDirection = (MoveDirection)Mathf.RoundToInt(Random.Range(0, 4));
        switch (randomDirection)
        {
            case MoveDirection.forward:
                direction = Vector3.forward;
                break;
            case MoveDirection.back:
                direction = Vector3.back;
                break;
            case MoveDirection.left:
                direction = Vector3.left;
                break;
            case MoveDirection.right:
                direction = Vector3.right;
                break;
            default:
                direction = Vector3.forward;
                break;
        }

        StartCoroutine(MoveClouds());
    }

    IEnumerator MoveClouds()
    {
        while (true)
        {
            foreach (Transform c in clouds)
            {
                // Slerps from the current position toward a point one unit further along the axis;
                // with moveSpeed 0.2 at 60 fps, t is about 0.0033 per frame.
                c.position = Vector3.Slerp(c.position, c.position + direction, Time.deltaTime * moveSpeed);
            }

            yield return null;
        }
    }
}
