using UnityEngine;

public class BridgeBlockHit : MonoBehaviour
{
    private AudioSource audio;

    void Start()
    {
        audio = GetComponentInChildren<AudioSource>();
    }

    //the blocks at the end of cinematic 1 should play sounds when they fall.
    void OnCollisionEnter(Collision collision)
    {
        // Only impacts above 10 m/s play a sound.
        if (collision.relativeVelocity.magnitude > 10)
        {
            float velocity = collision.relativeVelocity.magnitude;
            // For example, 10 m/s against a gravity y of -9.81 gives about 1.02.
            audio.volume = Mathf.Abs((velocity / Physics.gravity.y));
            audio.Play();
        }
    }
}
