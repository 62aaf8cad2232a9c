using UnityEngine;

/// <summary>
/// A platform that rides once to its end point after all its control buttons are pressed at the
/// same time. Enemies aboard switch to physics for the ride.
/// </summary>
public class MovablePlatform : MonoBehaviour
{
	[Tooltip("Every one of these must be pressed at once for the platform to ride")]
	[SerializeField]
	private ControlButton[] controlButtons;
	[Tooltip("Where the ride ends; keep it outside the platform so it stays put")]
	[SerializeField]
	private Transform endPoint;
	[SerializeField]
	private float speed = 2f;

	[HideInInspector] public bool finishedMoving;
	private bool moving;
	private ElevatorNavMeshController[] navMeshControllers;

	void Start()
	{
		// Blockers keep enemies from walking off where the platform has not arrived yet.
		navMeshControllers = GetComponentsInChildren<ElevatorNavMeshController>();
		foreach (ElevatorNavMeshController controller in navMeshControllers)
		{
			controller.ToggleBlockerVolumes(true);
		}
	}

	void Update()
	{
		if (finishedMoving)
		{
			return;
		}

		// Once started, the ride goes on even if a button is let go.
		if (!moving && getControlButtonSize() == 0)
		{
			moving = true;
			foreach (ElevatorNavMeshController controller in navMeshControllers)
			{
				controller.ToggleNavMeshAgents(false);
			}
		}

		if (moving)
		{
			transform.position = Vector3.MoveTowards(transform.position, endPoint.position, speed * Time.deltaTime);
			if (transform.position == endPoint.position)
			{
				finishedMoving = true;
				foreach (ElevatorNavMeshController controller in navMeshControllers)
				{
					controller.ToggleNavMeshAgents(true);
					controller.ToggleBlockerVolumes(false);
				}
			}
		}
	}

	// How many of the control buttons are not pressed right now; 0 means all are held.
	public int getControlButtonSize()
	{
		int notPressed = 0;
		foreach (ControlButton button in controlButtons)
		{
			if (!button.onButton)
			{
				notPressed++;
			}
		}
		return notPressed;
	}
}
