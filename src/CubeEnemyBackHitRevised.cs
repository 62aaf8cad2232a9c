/*
 * Sets the parent AI's backHit flag while the player is inside this back trigger. Entry counts
 * only while the enemy is alive, the player is not cube-shaped, and no player death is under way.
 * killed stops the agent and deactivates the sight, proximity sensor, indicator and back-collider
 * objects.
 */
using UnityEngine;

public class CubeEnemyBackHitRevised : MonoBehaviour
{
  [SerializeField] private GameObject backCollider;
  [SerializeField] private GameObject fov;
  [SerializeField] private GameObject indicator;
  [SerializeField] private GameObject proximitySensor;
  private CubeEnemyAIRevised enemy;

  private void Start()
  {
    // The AI component sits on a parent object.
    enemy = GetComponentInParent<CubeEnemyAIRevised>();
  }

   /// <summary>
   /// Only the player entering the back trigger sets the flag, and only the player leaving clears it.
   /// </summary>
   void OnTriggerEnter(Collider other)
  {
    if (other.gameObject == PlayerManager.instance.gameObject && enemy.cubeDead == false && PlayerManager.instance.shape != PlayerManager.PlayerShape.cube && !PlayerManager.instance.playerDeathAnim)
    {
      enemy.backHit = true;
    }
    
  }

  public void killed()
  {
    enemy.nav.isStopped = true;
    fov.SetActive(false);
    proximitySensor.SetActive(false);
    indicator.SetActive(false);
    backCollider.SetActive(false);
  }

  void OnTriggerExit(Collider other)
  {
    if (other.gameObject == PlayerManager.instance.gameObject)
    {
      enemy.backHit = false;
    }
  }
}
