using System.Collections;
using UnityEngine;

/// <summary>
/// A cutscene: takes the camera rig and control from the player, turns on the end trigger (its
/// Animator plays the cinematic's events) and moves the cinematic camera to its target, until the
/// end trigger releases the camera.
/// </summary>
public class CinematicMoment : MonoBehaviour
{
    [Header("Cinematic Camera")]
    public CinematicEndTrigger endTrigger;
    [Tooltip("The pose the end trigger's cinematic camera eases to")]
    [SerializeField] private Transform cameraTarget;
    [Tooltip("Share of the remaining way the camera covers per second")]
    [SerializeField] private float cameraSpeed = 2f;

    [Header("Enemies Released By The Cinematic")]
    [SerializeField] private CubeEnemyAIRevised[] enemies;

    [HideInInspector] public bool ReachedTarget;
    [HideInInspector] public bool cinematicEnded;

    private Coroutine cinematicRoutine;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == PlayerManager.instance.gameObject)
        {
            StartCinematic();
        }
    }

    // Plays the cinematic; later calls do nothing.
    public void StartCinematic()
    {
        if (cinematicRoutine == null)
        {
            cinematicRoutine = StartCoroutine(PlayCinematic());
        }
    }

    private IEnumerator PlayCinematic()
    {
        PlayerCameraRig.instance.hijackedForCinematic = true;
        PlayerManager.instance.playerHasControl = false;
        // Enabling the end trigger clears its release flag and starts its Animator's events.
        endTrigger.gameObject.SetActive(true);
        Transform cinematicCamera = endTrigger.cinematicCamera.transform;
        Vector3 playerStart = PlayerManager.instance.transform.position;

        while (!endTrigger.releaseCameraHijack)
        {
            // Eases toward the target, so ReachedTarget is set once within 0.1 units.
            cinematicCamera.position = Vector3.Lerp(cinematicCamera.position, cameraTarget.position, Time.deltaTime * cameraSpeed);
            cinematicCamera.rotation = Quaternion.Slerp(cinematicCamera.rotation, cameraTarget.rotation, Time.deltaTime * cameraSpeed);
            if (Vector3.Distance(cinematicCamera.position, cameraTarget.position) < 0.1f)
            {
                ReachedTarget = true;
            }
            yield return null;
        }

        // A player moved meanwhile makes the rig turn toward it while it blends back.
        if (PlayerManager.instance.transform.position != playerStart)
        {
            PlayerCameraRig.instance.playerMovedInCinematic = true;
        }
        PlayerCameraRig.instance.hijackedForCinematic = false;
        PlayerManager.instance.playerHasControl = true;
        cinematicEnded = true;
    }

    // Lets the cinematic's enemies start their AI.
    public void TriggerEnemyMovement()
    {
        foreach (CubeEnemyAIRevised enemy in enemies)
        {
            enemy.startScript = true;
        }
    }
}
