/*
 * Runs the physics of the corpse body. OnEnable frees and lightens the rigidbody, and Update
 * reapplies or lifts the X/Z rotation freeze every frame from freezeRotation while counting the
 * kick cooldown down. Wall contacts push the body away and reset the cooldown, and a player hit
 * adds an impulse from the collision's relative velocity once the cooldown has passed. Roll is a
 * coroutine that tips the body 90 degrees over its bottom edge across rollDuration.
 */
using System.Collections;
using UnityEngine;

public class CubeEnemyCorpseCollision : MonoBehaviour
{
  [Tooltip("ROLL TESTING")]
  public bool freezeRotation = true;
  [SerializeField] private Transform corpseCube;
  private Rigidbody rb;
  private Vector3 collisionDirection;
  private Vector3 hitDirectionNormal;
  enum HitDirection { none=0, Up, Down, Left, Right, Forward, Back };
  enum RotationAxis { x, y, z };
  private int playerkickCooldown = 0;
  private RotationAxis axis = new RotationAxis();
  // rolling testing
  bool canStartRolling = false;
  float rollDuration = 0;

  void OnEnable()
  {
    rb = GetComponent<Rigidbody>();
    rb.constraints = RigidbodyConstraints.None;
    rb.mass = 0.125f;
    rb.angularDrag = 1f;
  }

  void Update()
  {
    if (freezeRotation == true)
    {
      rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
    }
    else
    {
      rb.constraints = RigidbodyConstraints.None;
    }

    // This falls by one per frame with no floor. Kicks need a value below 0, so after a wall
    // bounce sets it to 50, 51 frames must pass.
    playerkickCooldown--;
  }

  private void OnCollisionStay(Collision collision)
  {
    if (collision.gameObject.tag == "Untagged" && LayerMask.LayerToName(collision.gameObject.layer) == "Wall")
    {
      bool doWallBounce = false;
      foreach (ContactPoint contact in collision.contacts)
      {
        Debug.Log(contact.normal);
        // A normal with |y| under 0.2 is close to horizontal, so only side contacts push, not
        // floor or ceiling contacts. Each such contact adds a quarter of its unit normal as an
        // impulse.
        if (Mathf.Abs(contact.normal.y) < 0.2)
        {
          rb.AddForce(contact.normal/4, ForceMode.Impulse);
          doWallBounce = true; 
        }
      }
      if (doWallBounce)
      {
        playerkickCooldown = 50;
      }
    }
  }

  void OnCollisionEnter(Collision collision)
  {
    if (this.gameObject.tag == "CubeCorpse" || gameObject.CompareTag("BossCrown"))
    {
      if (collision.gameObject == PlayerManager.instance.gameObject)
      {
        if (playerkickCooldown < 0)
        {
          collisionDirection = corpseCube.position - PlayerManager.instance.transform.position;
          // Half the relative velocity is applied as an impulse, so faster hits kick the corpse
          // harder.
          rb.AddForce(collision.relativeVelocity / 2, ForceMode.Impulse);
        }
      }
    }
  }

  IEnumerator Roll()
  {
    canStartRolling = false;
    float rollTime = 0;
    float rollAngle = 90;
    float halfSize = transform.localScale.x / 2;
    // The pivot is the bottom edge on the collisionDirection side, using half the X scale as the
    // cube's half-size.
    Vector3 pointAround = transform.position - (Vector3.up * halfSize) + collisionDirection * halfSize;
    Vector3 rollAxis = Vector3.Cross(Vector3.up, collisionDirection);
    Quaternion startRotation = transform.rotation;
    Quaternion endRotation = startRotation * Quaternion.Euler(rollAxis * rollAngle);
    Vector3 endPosition = transform.position + collisionDirection;
    float oldAngle = 0;

    while (rollTime < rollDuration)
    {
      yield return new WaitForEndOfFrame();
      rollTime += Time.deltaTime;
      // Each frame rotates only by the angle gained since the last frame. The final assignments
      // then snap to the exact end pose, which absorbs rounding.
      float angle = (rollTime / rollDuration) * rollAngle;
      float angleStep = (angle - oldAngle);
      oldAngle = angle;
      transform.RotateAround(pointAround, rollAxis, angleStep);
    }
    transform.position = endPosition;
    transform.rotation = endRotation;

    canStartRolling = true;
  }
}
