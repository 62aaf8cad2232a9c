/*
 * Orbits the camera at a fixed distance of 20 around the Player-tagged object. Update changes yaw
 * and pitch from mouse movement only while the right button is held, and clamps pitch to 0–60
 * degrees. LateUpdate then places the camera along that rotation and aims it at the target, after
 * the target has moved this frame.
 */
using UnityEngine;

public class thirdPTestLevel6 : MonoBehaviour
{
	/* This camera script only works when the right mouse button is held down, and pivots around the player character */

	private float distance = 20.0f;
	private const float Y_ANGLE_MIN = 0.0f;
	private const float Y_ANGLE_MAX = 60.0f;
	private float currentX = -1.0f;
	private const float X_ANGLE_MIN = -107.0f;
	private const float X_ANGLE_MAX = 114.0f;
	private float sensitivityX = 2.5f;
	private float sensitivityY = 1.0f;

	public Transform lookAt;
	public Transform camTransform;
	private Camera cam;

	private float currentY = 0.0f;

	private void Start()
	{
		camTransform = transform;
		cam = Camera.main;
		lookAt = GameObject.FindGameObjectWithTag("Player").transform;
	}

	private void Update()
	{
		if (Input.GetMouseButton(BeepUtility.MouseButton_Right))
		{
			currentX += Input.GetAxis("Mouse X") * sensitivityX;
			currentY += Input.GetAxis("Mouse Y") * -1 * sensitivityY;

			currentY = Mathf.Clamp(currentY, Y_ANGLE_MIN, Y_ANGLE_MAX);
		}
	}

	private void LateUpdate()
	{
		// With currentY at 0 and currentX at -1, the camera sits 20 units back along world -Z,
		// turned by one degree.
		Vector3 dir = new Vector3(0, 0, -distance);
		Quaternion rotation = Quaternion.Euler(currentY, currentX, 0);
		camTransform.position = lookAt.position + rotation * dir;

		camTransform.LookAt(lookAt.position);
	}
}
