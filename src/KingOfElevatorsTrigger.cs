/*
 * Starts the elevator sequence once both the boss crown and the player are inside the trigger, in
 * either order. It then unfreezes the crown, enables the safety colliders and disables the trigger
 * volume. A coroutine disables the safety colliders again after the elevator reports it has
 * finished moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KingOfElevatorsTrigger : MonoBehaviour
{
    [SerializeField] private BoxCollider triggerVolume;

    private bossCrownScript bossCrown;

    /// <summary>
    /// Neither flag is reset in this class, so the arrival of one is remembered until the other
    /// comes.
    /// </summary>
    private bool crownAtElevator;
    private bool playerAtElevator;

    [SerializeField] private BoxCollider[] elevatorSafety;

    [SerializeField] private MovablePlatform kingOfElevators;

    private Coroutine elevatorWait;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("BossCrown"))
        {
            crownAtElevator = true;
            bossCrown = other.gameObject.GetComponentInParent<bossCrownScript>();
        }
        else if (other.gameObject == PlayerManager.instance.gameObject)
        {
            playerAtElevator = true;
        }

        if (crownAtElevator && playerAtElevator)
        {
            bossCrown.UnFreeze();
            ToggleElevatorSafety(true);
            triggerVolume.enabled = false;

            // The handle keeps a second wait from starting.
            if (elevatorWait == null)
            {
                elevatorWait = StartCoroutine(WaitForElevatorFinished());
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        
    }

    void ToggleElevatorSafety(bool toggleStatus)
    {
        foreach (BoxCollider boxCollider in elevatorSafety)
        {
            boxCollider.enabled = toggleStatus;
        }
    }

    private IEnumerator WaitForElevatorFinished()
    {
        yield return new WaitUntil(() => kingOfElevators.finishedMoving);
        ToggleElevatorSafety(false);
    }
}
