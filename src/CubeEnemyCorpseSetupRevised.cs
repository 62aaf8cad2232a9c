using UnityEngine;

public class CubeEnemyCorpseSetupRevised : MonoBehaviour
{
  private CubeEnemyAnimatorRevised animator;

  // Start is called before the first frame update
  void Start()
  {
    animator = GetComponentInParent<CubeEnemyAnimatorRevised>();   
  }

  // Animation event
  void Corpse()
  {
    // This releases CreateCorpse, which is waiting on this flag.
    animator.turnIntoCorpse = true;
  }
}
