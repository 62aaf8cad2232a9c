/*
 * Tracks which cube enemies are inside this elevator trigger and switches them between NavMesh
 * movement and plain physics. ToggleNavMeshAgents(false) halts their agents and hands them to the
 * rigidbody and gravity so they ride the platform, while passing true returns them to patrol on
 * the NavMesh. ToggleBlockerVolumes switches the NavMeshObstacles listed in the inspector. The
 * enter and exit handlers keep the enemy list current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


public class ElevatorNavMeshController : MonoBehaviour
{
    private MovablePlatform elevator;
    
    [Tooltip("For elevating platforms only. This enables/disables NavMeshObstacles that will prevent enemies from walking in the air when the platform hasn't been elevated")]
    [SerializeField]
    private NavMeshObstacle[] elevatorBlockerVolumes;

    CubeEnemyAIRevised enemy;
    /// <summary>
    /// Each enemy appears at most once, because OnTriggerEnter checks Contains before adding.
    /// </summary>
    private List<CubeEnemyAIRevised> enemiesOnElevatorList = new List<CubeEnemyAIRevised>();

    [Tooltip("For those enemies that are always on the elevator (I'm talking 'bout you guy in Level 2 that likes phasing through things), immediately toggle off the NavMeshAgent.")]
    [SerializeField] private bool enemyRestsOnElevator;

    private void Awake()
    {
        elevator = GetComponentInParent<MovablePlatform>();

        if (enemyRestsOnElevator)
        {
            ToggleNavMeshAgents(false);
        }
    }

    public void ToggleBlockerVolumes(bool toggleValue)
    {
        foreach (NavMeshObstacle blocker in elevatorBlockerVolumes)
        {
            blocker.enabled = toggleValue;
        }
    }

    public void ToggleNavMeshAgents(bool toggleValue)
    {
        for (int i = 0; i < enemiesOnElevatorList.Count; i++)
        {
            // Passing false sets the idle state, a non-kinematic rigidbody with gravity and an
            // enabled platformCollider; passing true reverses each of these and puts the enemy
            // back on patrol.
            if (toggleValue == true)
            {
                enemiesOnElevatorList[i].EventChangeState(CubeEnemyAIRevised.states.patrol);
                enemiesOnElevatorList[i].rb.isKinematic = true;
                enemiesOnElevatorList[i].rb.useGravity = false;
            }
            else
            {
                enemiesOnElevatorList[i].EventChangeState(CubeEnemyAIRevised.states.idle);
                enemiesOnElevatorList[i].rb.isKinematic = false;
                enemiesOnElevatorList[i].rb.useGravity = true;
            }
            
            enemiesOnElevatorList[i].platformCollider.enabled = !toggleValue;
            
            // isStopped may only be set on an active agent, so it is skipped when the agent is
            // already off; when disabling, the agent is stopped first and then switched off.
            if(enemiesOnElevatorList[i].nav.enabled)
                enemiesOnElevatorList[i].nav.isStopped = !toggleValue;
            enemiesOnElevatorList[i].nav.enabled = toggleValue;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Cube Enemy"))
        {
            enemy = other.gameObject.GetComponentInParent<CubeEnemyAIRevised>();
            if (!enemiesOnElevatorList.Contains(enemy))
            {
                enemiesOnElevatorList.Add(enemy);
                // The list is still empty in Awake, so an enemy resting on the elevator is switched
                // to physics here, as it enters before the platform has ridden.
                if (enemyRestsOnElevator && !elevator.finishedMoving)
                {
                    ToggleNavMeshAgents(false);
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Removal also accepts the corpse tag, so an enemy added under the enemy tag is still
        // dropped if it leaves as a corpse.
        if (other.gameObject.CompareTag("Cube Enemy") || other.gameObject.CompareTag("CubeCorpse"))
        {
            enemy = other.gameObject.GetComponentInParent<CubeEnemyAIRevised>();
            if (enemiesOnElevatorList.Contains(enemy))
            {
                enemiesOnElevatorList.Remove(enemy);
            }
        }
    }
}
