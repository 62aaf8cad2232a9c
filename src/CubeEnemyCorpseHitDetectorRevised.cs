using UnityEngine;

/// <summary>
/// Locks X and Z rotation on the parent body while the player touches it, and releases it when the
/// player leaves.
/// </summary>
public class CubeEnemyCorpseHitDetectorRevised : MonoBehaviour
{
  private CubeEnemyAIRevised cubeEnemy;
  private Rigidbody rb;

  private void Start()
  {
    cubeEnemy = GetComponentInParent<CubeEnemyAIRevised>();
    rb = GetComponentInParent<Rigidbody>();
  }

  void OnCollisionEnter(Collision collision)
  {
    // If player hits this trigger, freeze rotation on
    if (collision.gameObject == PlayerManager.instance.gameObject) rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
  }

  void OnCollisionExit(Collision collision)
  {
    // If player leaves this trigger, release rotation
    if (collision.gameObject == PlayerManager.instance.gameObject) rb.constraints = RigidbodyConstraints.None;
  }
}
