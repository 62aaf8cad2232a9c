using UnityEngine;

/// <summary>
/// Rolls the player: Update turns the movement keys into a world direction seen from the main
/// camera, FixedUpdate pushes the body that way.
/// </summary>
public class playerMovement : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Force applied per unit of movement input")]
    private float movePower = 10f;

    [HideInInspector]
    public Vector3 m_Move;

    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        PlayerManager player = PlayerManager.instance;

        // Only a round player under control rolls; a cube or a dying player gets no input.
        if (player.playerHasControl && !player.playerDeathAnim && !player.isDead && player.shape == PlayerManager.PlayerShape.sphere)
        {
            float h = Input.GetAxis("Horizontal");
            float v = Input.GetAxis("Vertical");

            if (Camera.main != null)
            {
                // Flattened onto the ground, so a camera looking down does not slow the roll.
                Vector3 camForward = Camera.main.transform.forward;
                camForward.y = 0;
                Vector3 camRight = Camera.main.transform.right;
                camRight.y = 0;
                m_Move = camForward.normalized * v + camRight.normalized * h;
            }
            else
            {
                m_Move = Vector3.forward * v + Vector3.right * h;
            }
        }
        else
        {
            m_Move = Vector3.zero;
        }
    }

    void FixedUpdate()
    {
        rb.AddForce(m_Move * movePower);
    }
}
