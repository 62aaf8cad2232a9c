using UnityEngine;

/// <summary>
/// These empty Start and Update methods are the ones Unity runs on this component.
/// </summary>
public class bossAIGround : CubeEnemyAIRevised
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
