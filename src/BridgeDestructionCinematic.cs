/*
 * Start clears the dissolve amount and launches a coroutine that waits until the cinematic has
 * released the camera and reached its target. It then freezes the player, shakes the camera, plays
 * the shake sound and waits two seconds. Next it dissolves the bridge over about a second,
 * unfreezes the player, hides the bridge top and hands the blocks to gravity, with an optional
 * explosion force.
 */
using System.Collections;
using UnityEngine;

public class BridgeDestructionCinematic : MonoBehaviour
{
    private static readonly int Shader_DissolverSliceAmount = Shader.PropertyToID("_SliceAmount");

    [Header("Cinematic Components")]
    [SerializeField] private CinematicMoment cinematic;

    [Header("Bridge Components")]
    [SerializeField] private Rigidbody[] bridgeBlocks;

    [Header("Actual Bridge Before Explosion")]
    [SerializeField] private GameObject bridgeTop;
    [SerializeField] private MeshRenderer bridgeRenderer;

    [Header("Explosion Settings")]
    [SerializeField] private ShakeTransformEventData explosionData;
    [Tooltip("Actually explode the bridge? If false we just let gravity do the work without any explosion stuff")]
    [SerializeField] private bool explodeForReal;
    [SerializeField] private float explosionForce = 1.0f;
    [SerializeField] private float explosionRadius = 1.0f;
    [SerializeField] private Transform explosionSource;
    [SerializeField] private float upwardsModifier;
    [SerializeField] private ForceMode mode = ForceMode.Impulse;
    [SerializeField] private float bridgeShakeSoundLength = 3.5f;
    [SerializeField] private AudioSource bridgeShakeSound;

    private float sliceAmount = 0.0f;

    void Start()
    {
        // Reading material gives this renderer its own instance, so the slice value affects only
        // this bridge.
        bridgeRenderer.material.SetFloat(Shader_DissolverSliceAmount, 0.0f);
        ExplodeBridge();
    }

    void ExplodeBridge()
    {
        StartCoroutine(Explosion());
    }

    IEnumerator Explosion()
    {
        yield return new WaitUntil(() => cinematic.endTrigger.releaseCameraHijack);

        yield return new WaitUntil(() => cinematic.ReachedTarget);

        // While kinematic, the player's rigidbody is not moved by physics during the dissolve.
        PlayerManager.instance.rb.isKinematic = true;

        PlayerCameraRig.instance.cameraTransformShaker.AddShakeEvent(explosionData.amplitude, explosionData.frequency, explosionData.duration, explosionData.blendOverLifetime, explosionData.target);

        // The sound runs in its own coroutine, so its fade does not hold up the dissolve below.
        StartCoroutine(PlayBridgeShakeSound());

        yield return BeepUtility.Wait_Two;

        // Adding frame time means the slice reaches 1 after about one second; the last step can
        // take it slightly above 1.
        while (sliceAmount < 1.0f)
        {
            sliceAmount += Time.deltaTime;
            bridgeRenderer.material.SetFloat(Shader_DissolverSliceAmount, sliceAmount);
            yield return null;
        }

        PlayerManager.instance.rb.isKinematic = false;

        bridgeTop.SetActive(false);

        foreach (var block in bridgeBlocks)
        {
            block.isKinematic = false;
            block.useGravity = true;
            if (explodeForReal)
            {
                block.AddExplosionForce(explosionForce, explosionSource.position, explosionRadius, upwardsModifier, mode);
            }
        }
    }

    IEnumerator PlayBridgeShakeSound()
    {
        if (bridgeShakeSound)
        {
            if (!bridgeShakeSound.isPlaying)
            {
                bridgeShakeSound.Play();
            }
        }

        yield return new WaitForSeconds(bridgeShakeSoundLength);

        // The sound is optional, so without one there is nothing to fade.
        if (!bridgeShakeSound)
        {
            yield break;
        }

        // Volume drops by one per second, so a fade from full volume takes about a second.
        while (bridgeShakeSound.volume > 0.0f)
        {
            bridgeShakeSound.volume -= Time.deltaTime;
            yield return null;
        }

        bridgeShakeSound.Stop();
    }
}
