using UnityEngine;

/// <summary>
/// Keeps the camera pivot on the player, raised by displacement (AntiWallClip changes it near
/// walls).
/// </summary>
public class FollowPlayer : MonoBehaviour
{
    public float displacement;

    private void LateUpdate()
    {
        transform.position = PlayerManager.instance.transform.position + Vector3.up * displacement;
    }
}
