/*
 * While the player stays in this trigger and the enemy is alive, sets inProximity. If the player
 * is also behind the sensor and below height 1, lingerTimer accumulates, and turningAround is set
 * once the timer passes endOfLingerTimer. The player leaving resets all three.
 */
using UnityEngine;

public class CubeEnemyProximitySensorRevised : MonoBehaviour
{
  [Header("Not used but should be reimplemented")]
  public bool inProximity;
  private bool turningAround;
  private CubeEnemyAIRevised enemy;
  public float lingerTimer = 0;
  public float endOfLingerTimer = 1;
  private GameObject player;
  private MorphShape playerShape;
  // Start is called before the first frame update
  void Start()
  {
    enemy = GetComponentInParent<CubeEnemyAIRevised>();
    inProximity = false;
    player = GameObject.FindGameObjectWithTag("Player");
    playerShape = player.GetComponent<MorphShape>();
  }

  void OnTriggerStay(Collider other)
  {
    if (other.gameObject.CompareTag("Player") && enemy.cubeDead == false)
    {
      Vector3 direction = other.transform.position - (transform.position);
      // Vector3.Angle returns 0 to 180 degrees, so 90 or more means the player is in the rear
      // half.
      float angle = Vector3.Angle(direction, transform.forward);
      inProximity = true;
      if (!turningAround && angle >= 90.0f && player.transform.position.y < 1)
      {
        lingerTimer += Time.deltaTime;
        if (lingerTimer > endOfLingerTimer)
        {
          turningAround = true;
        }
      }
    }
  }

  void OnTriggerExit(Collider other)
  {
    if (other.gameObject.CompareTag("Player"))
    {
      inProximity = false;
      turningAround = false;
      lingerTimer = 0;
    }
  }
}
