/*
 * Lights a glow pillar once its button is pressed and records that in the save. For a pillar not
 * yet lit, a coroutine waits for the press, runs the camera cinematic, ramps the material to its
 * lit look and then saves both a checkpoint and the pillar flag. For a pillar already saved as
 * lit, it shows the lit material and disables the button instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.GameManagement;
using UnityEngine.SceneManagement;

public class LightTriggerScript : ButtonControlledElement
{
    private MeshRenderer mesh;

    public enum GlowPillar
    {
        GlowPillar_Section1 = 1,
        GlowPillar_Section2 = 2,
        GlowPillar_Section3 = 3,
        GlowPillar_Section4 = 4
    };
    
    [SerializeField]
    private Material lightOnMaterial;
    [SerializeField]
    private Material lightOffMaterial;

    [Header("Glow Pillar Properties")]
    [SerializeField] private float speed = 0.5f;
    [SerializeField] private AudioSource glowPillarActivationSound;

    [Header("Glow Pillar Saving Properties")]
    [SerializeField] private GlowPillar pillarNumber;
    [SerializeField] private ControlButton pillarButton;

    private new void Awake()
    {
        base.Awake();
        mesh = GetComponent<MeshRenderer>();
    }

    private void Start()
    {
        // The save key is the enum member's name, such as GlowPillar_Section2, not its number.
        if (!SaveManager.instance.LoadSavePropertyValue(pillarNumber.ToString()))
        {
            StartCoroutine(ActivateButtonCoroutine());
        }
        else
        {
            mesh.material = lightOnMaterial;
            // Marks the button as already pressed, matching a pillar lit in an earlier session.
            pillarButton.firstPress = true;
            pillarButton.enabled = false;
        }
    }

    private IEnumerator RampEmissionIntensity(Material endMaterial)
    {
        float rate = 1 * speed;
        float progress = 0;
        if (glowPillarActivationSound)
        {
            if (!glowPillarActivationSound.isPlaying)
            {
                glowPillarActivationSound.Play();
            }
        }

        while (progress < 1)
        {
            mesh.material.Lerp(mesh.material, endMaterial, progress);
            // Progress uses unscaled time, so the ramp runs even when the time scale is zero; it
            // lasts 1/speed seconds, which is two seconds at the default 0.5.
            progress += rate * Time.unscaledDeltaTime;
            yield return null;
        }

        mesh.material = endMaterial;
        cinematic.endTrigger.ReleaseCamera();
    }
    
    protected override IEnumerator ActivateButtonCoroutine()
    {
        yield return Wait_PressedButton;
        yield return BeepUtility.Wait_One;
        cinematic.StartCinematic();
        EnemyManager.instance.HandleEnemiesDuringEvent(true);
        yield return new WaitUntil(delegate { return cinematic.ReachedTarget; }); 
        yield return BeepUtility.Wait_Half;
        yield return StartCoroutine(RampEmissionIntensity(lightOnMaterial)); 
        yield return new WaitUntil(delegate { return cinematic.cinematicEnded; }); 
        CheckpointLoadManager.instance.SaveAtPlayerPosition();
        // Once this flag is saved, Start takes the already-lit branch on later loads.
        SaveManager.instance.SaveProperty(pillarNumber.ToString(), true);
        EnemyManager.instance.HandleEnemiesDuringEvent(false);
    }
}
