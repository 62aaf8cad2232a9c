/*
 * Applies a one-time explosion force at its spawn position, during Awake, to each rigidbody whose
 * collider overlaps a sphere of the referenced collider's radius.
 */
using UnityEngine;

public class ImpactExplosion : MonoBehaviour
{

    public float power = 10f;
    [SerializeField] private SphereCollider impactRadiusCollider;

    private Rigidbody impactedRb; 
    
    //values for the explosion force
    public ForceMode mode;
    public float upwardsModifier = 3f;
    
    
    
    private Vector3 explosionPos;

    void Awake()
    {
        explosionPos = transform.position;
        Explode();
    }

    private void Explode()
    {
       Collider[] overlap = Physics.OverlapSphere(explosionPos, impactRadiusCollider.radius);
       foreach (Collider col in overlap)
       {
            // A rigidbody with several overlapping colliders on its own GameObject is pushed once
            // per collider.
            impactedRb = col.GetComponent<Rigidbody>();
            if (impactedRb != null) 
                impactedRb.AddExplosionForce(power, explosionPos, impactRadiusCollider.radius, upwardsModifier, mode);
        }
    }
}
