/*
 * Each call to ShakeCamera adds one shake event, built from the serialized data, to the assigned
 * ShakeTransform.
 */
using UnityEngine;

public class CinematicCustomScreenShake : MonoBehaviour
{
    [SerializeField] private ShakeTransformEventData data;
    [SerializeField] private ShakeTransform shakeTarget;

    public void ShakeCamera()
    {
        shakeTarget.AddShakeEvent(data.amplitude, data.frequency, data.duration, data.blendOverLifetime, data.target);
    }
}
