/*
 * Public methods hand the view between the player's camera rig and a cinematic camera and move the
 * player to a placeholder. They also set releaseCameraHijack, which other code waits on. OnEnable
 * turns the cinematic camera off and clears the flag, so each new run starts unreleased.
 */
using UnityEngine;

public class CinematicEndTrigger : MonoBehaviour
{
    [Header("Player / Camera Movement in Cutscenes")]
    public Transform newPlayerLocation;
    public Camera cinematicCamera;

    [Header("Cinematic End Timing")]
    public bool releaseCameraHijack = false;

    void OnEnable()
    {
        if (cinematicCamera != null)
        {
            cinematicCamera.enabled = false;
        }
        releaseCameraHijack = false;
    }

    public void ReleaseCamera()
    {
        releaseCameraHijack = true;
    }

    /// <summary>
    /// Along with releasing the camera, this asks the scene loader to fade.
    /// </summary>
    void TriggerSceneFade()
    {
        releaseCameraHijack = true;
        SceneLoadingManager.instance.fadeScene = true;
    }

    public void MovePlayerToCinematicPlaceholder()
    {
        PlayerManager.instance.transform.position = newPlayerLocation.position;
    }

    public void TogglePlayerCameraOff()
    {
        cinematicCamera.enabled = true;
        PlayerCameraRig.instance.enabled = false;
        PlayerCameraRig.instance.camera.enabled = false;
    }

    public void TogglePlayerCameraOn()
    {
        // The rig takes on the cinematic camera's pose before it is re-enabled, so the view
        // continues from where the cutscene ended.
        PlayerCameraRig.instance.transform.position = cinematicCamera.transform.position;
        PlayerCameraRig.instance.transform.rotation = cinematicCamera.transform.rotation;
        PlayerCameraRig.instance.camera.enabled = true;
        PlayerCameraRig.instance.enabled = true;
        cinematicCamera.enabled = false;
    }
}
