/*
 * Every LateUpdate, unless the camera rig is hijacked for a cinematic, this sets the
 * depth-of-field focus to the distance from this object to the player. It then finds the nearest
 * blocking surface with a ray and three sphere casts fired from the pivot away from the camera,
 * eases the camera's local z toward a target worked out from that distance, and sets the
 * FollowPlayer displacement to match. While the rig is hijacked, it instead eases the camera back
 * to local zero. Start must run first, because it caches the camera, the starting distance, the
 * post-processing profile and the FollowPlayer component.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;

public class AntiWallClip : MonoBehaviour
{
	public float sphereCastRadius = 0.1f;
	public float offset = 0.5f;
	public float minDistance;
	public LayerMask layer;
    public PostProcessingProfile postProfile;
    public FollowPlayer follow;
    public Camera cam;

	Transform m_Cam;
	/// <summary>
	/// Start reads FollowPlayer from this pivot, so the pivot needs that component.
	/// </summary>
	[SerializeField] private Transform m_Pivot;
	float m_OriginalDist, m_CurrentDist;
	Ray m_Ray;

	private void Start()
	{
        // find camera in the object hierarchy
        m_Cam = GetComponentInChildren<Camera>().transform;
        cam = GetComponentInChildren<Camera>();
        // This is the starting local z plus 3. The casts use it as their reach, and the no-hit
        // case reverses the shift to get back the starting z.
        m_OriginalDist = m_Cam.localPosition.z + 3;
        m_CurrentDist = m_OriginalDist;
        postProfile = GetComponent<PostProcessingBehaviour>().profile;
        follow = m_Pivot.GetComponent<FollowPlayer>();
	}

    private void LateUpdate()
    {
        if (!PlayerCameraRig.instance.hijackedForCinematic)
        {
            float dist = Vector3.Distance(transform.position, PlayerManager.instance.transform.position);
            // The settings come back as a copy, so the edited focus only takes effect once it is
            // assigned back below.
            var dof = postProfile.depthOfField.settings;
            dof.focusDistance = dist;
            postProfile.depthOfField.settings = dof;

            //"pushes" the point we start casting from away by the radius of the sphere cast applied in this direction
            //this prevents the sphere cast from immediately colliding. Assumes your level is sensibly designed and does not allow your camera to go inside or past objects
            m_Ray.origin = m_Pivot.position + (m_Pivot.position - m_Cam.position).normalized * sphereCastRadius;

            //extending z vector removes the need to add correction for distance between camera and pivot which are not the same always
            m_Ray.direction = -(m_Pivot.position - m_Cam.position).normalized;

            // The debug ray shows only in the Scene view and is drawn at unit length.
            Debug.DrawRay(m_Ray.origin, m_Ray.direction, Color.red);
            RaycastHit hitInfo;
            // A value of 100 means nothing was hit, and the check against 90 below picks that case
            // out.
            float finalDistance = 100;

            // The ray reaches offset further than the sphere casts, and 0.75 is taken off its hit
            // so the camera stops short of the surface.
            if (Physics.Raycast(m_Ray.origin, m_Ray.direction, out hitInfo, m_OriginalDist + offset, layer))
            {
                finalDistance = hitInfo.distance - 0.75f;
            }

            // Each sphere cast of growing radius can only lower finalDistance, so the closest hit
            // among all four casts wins.
            if (Physics.SphereCast(m_Ray.origin, 0.25f, m_Ray.direction, out hitInfo, m_OriginalDist, layer))
            {
                if (finalDistance > hitInfo.distance)
                {
                    finalDistance = hitInfo.distance;
                }
            }

            if (Physics.SphereCast(m_Ray.origin, 0.5f, m_Ray.direction, out hitInfo, m_OriginalDist, layer))
            {
                if (finalDistance > hitInfo.distance)
                {
                    finalDistance = hitInfo.distance;
                }
            }

            if (Physics.SphereCast(m_Ray.origin, 0.75f, m_Ray.direction, out hitInfo, m_OriginalDist, layer))
            {
                if (finalDistance > hitInfo.distance)
                {
                    finalDistance = hitInfo.distance;
                }
            }

            if (finalDistance > minDistance)
            {
                // Away from the player the near plane goes back to its standard 0.3.
                cam.nearClipPlane = 0.3f;
                if (finalDistance < 90)
                {
                    // The target z is (3 - finalDistance) - offset; with finalDistance 2 and
                    // offset 0.5 it is 0.5. From a z of -1, -1 - 1 is below zero, so this branch
                    // lerps ten times faster.
                    if (m_Cam.localPosition.z - (3 - finalDistance) < 0)
                    {
                        m_Cam.localPosition = Vector3.Lerp(m_Cam.localPosition,
                                                            new Vector3(m_Cam.localPosition.x, m_Cam.localPosition.y, (3 - finalDistance) - offset),
                                                            Time.fixedDeltaTime * 10);
                        follow.displacement = 0.6f;
                    }
                    else
                    {
                        m_Cam.localPosition = Vector3.Lerp(m_Cam.localPosition,
                                                            new Vector3(m_Cam.localPosition.x, m_Cam.localPosition.y, (3 - finalDistance) - offset),
                                                            Time.fixedDeltaTime);
                        follow.displacement = 0.6f;
                    }

                }
                else
                {
                    // With no hit the target is (m_OriginalDist - 3) - offset, which is the
                    // starting local z minus offset, and displacement is cleared.
                    m_Cam.localPosition = Vector3.Lerp(m_Cam.localPosition,
                                                        new Vector3(m_Cam.localPosition.x, m_Cam.localPosition.y, (m_OriginalDist - 3) - offset),
                                                        Time.fixedDeltaTime);
                    follow.displacement = 0;
                }
            }
            else
            {
                // Very close to the player the near plane shrinks. For example, a distance of 0.9
                // gives 0.4904. It stays at least 0.01, as a near plane must be above zero.
                if (dist < 1)
                {
                    cam.nearClipPlane = Mathf.Max(dist - 0.4096f, 0.01f);
                }
                else
                {
                    cam.nearClipPlane = 0.3f;
                }
                // Within minDistance the camera heads for z = 3 - offset at six times the base
                // rate.
                m_Cam.localPosition = Vector3.Lerp(m_Cam.localPosition,
                                                    new Vector3(m_Cam.localPosition.x, m_Cam.localPosition.y, 3 - offset),
                                                    Time.fixedDeltaTime * 6);
                follow.displacement = 0.75f;
            }
        }
        else
        {
            if (m_Cam.localPosition != Vector3.zero)
            {
                m_Cam.localPosition = Vector3.Lerp(m_Cam.localPosition,
                                                    Vector3.zero,
                                                    Time.fixedDeltaTime * 6);
                // A lerp only approaches its target, so the camera snaps to zero once it is within
                // 0.1.
                if (Vector3.Distance(m_Cam.localPosition, Vector3.zero) < 0.1)
                {
                    m_Cam.localPosition = Vector3.zero;
                }
            }
        }
    }
}
