/*
 * Builds the tutorial level in code, laid out along +z: the start platform at 0, the fade zone at
 * 4, the cinematic trigger at 8, the tutorial spot at 10, the prompt at 12 and the enemies from
 * 18. The enemies start with startScript off, and the CinematicMoment's TriggerEnemyMovement turns
 * it on for the same two. The morph tutorial on the player receives the cinematic, the prompt and
 * the mouse sprite.
 */
using UnityEngine;
using static Build;

// Level 1: the start floats; W rolls through a fade zone into the intro cinematic; then the morph tutorial
// (hold Mouse0 while two enemies pass).
static class TutorialLevel
{
	public static void Build()
	{
		Prefabs.Managers();
		Box("Floor", null, new Vector3(0, -0.5f, 0), new Vector3(40, 1, 60));
		var floaty = Box("Floaty Platform", null, new Vector3(0, -0.15f, 0), new Vector3(3, 0.3f, 3));
		// The platform's top sits at y 0, level with the floor and under the player's start.
		floaty.AddComponent<FloatyObject>().amplitude = 0.003f;
		var player = Prefabs.Player(new Vector3(0, 0.5f, 0), true);

		var fade = Box("Fade Zone", null, new Vector3(0, 1, 4), new Vector3(4, 2, 2), true).AddComponent<ChangeTransparency>();
		fade.targetObj = Make("Occluder", null, new Vector3(0, 2, 6), typeof(MeshRenderer));
		fade.targetObj.GetComponent<MeshRenderer>().sharedMaterial = Blank<Material>("rock");

		var prompt = Make("Tutorial Prompt", null, new Vector3(0, 2, 12), typeof(TutorialSpritePrompt)).GetComponent<TutorialSpritePrompt>();
		var movementPrompt = Make("Movement Prompt", prompt.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		var mousePrompt = Make("Mouse Prompt", prompt.transform, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		// Both prompt sprites start hidden.
		movementPrompt.enabled = mousePrompt.enabled = false;
		prompt.promptMask = Make("Prompt Mask", prompt.transform, Vector3.zero).transform;

		var left = Prefabs.Enemy("Enemy Left", new Vector3(-2.5f, 0.5f, 18), new Vector3(-2.5f, 0.5f, 0));
		var right = Prefabs.Enemy("Enemy Right", new Vector3(2.5f, 0.5f, 18), new Vector3(2.5f, 0.5f, 0));
		left.startScript = right.startScript = false;
		left.walkSpeed = right.walkSpeed = 3;
		Set(Set(Set(Set(prompt, "movementPrompt", movementPrompt), "mousePrompt", mousePrompt),
			"enemies", new[] { left.gameObject.transform, right.gameObject.transform }), "sightingDistance", 4f);

		// The intro cinematic: its end trigger's clip moves the player to the tutorial spot and releases the camera.
		var cinematic = Box("Cinematic Trigger", null, new Vector3(0, 1, 8), new Vector3(6, 2, 1), true).AddComponent<CinematicMoment>();
		var end = Make("Intro Cinematic", null, Vector3.zero, typeof(CinematicEndTrigger));
		// The end trigger is kept off so its events do not play at load. CinematicMoment turns it
		// on once the player enters the cinematic trigger.
		end.SetActive(false);
		var trigger = end.GetComponent<CinematicEndTrigger>();
		trigger.newPlayerLocation = Make("Tutorial Spot", null, new Vector3(0, 0.5f, 10)).transform;
		// The camera starts at z 8 and eases toward the target at z 14, covering cameraSpeed's
		// share of the remaining way each second. It flags ReachedTarget once within 0.1 units.
		trigger.cinematicCamera = Make("Cinematic Camera", end.transform, new Vector3(0, 3, 8), typeof(Camera)).GetComponent<Camera>();
		// At 0.5 seconds the player is moved from near z 8 to the spot at z 10. When the cinematic
		// ends, it finds the player away from its start and sets playerMovedInCinematic.
		Clip(end, null, 0, (0.2f, "TogglePlayerCameraOff"), (0.5f, "MovePlayerToCinematicPlaceholder"),
			(1f, "TogglePlayerCameraOn"), (1.2f, "ReleaseCamera"));
		Set(Set(Set(cinematic, "endTrigger", trigger), "cameraTarget", Make("Cinematic Target", null, new Vector3(0, 3, 14)).transform),
			"enemies", new[] { left, right });

		var tutorial = player.GetComponent<MorphTutorial>();
		Set(Set(Set(Set(Set(tutorial, "cinematic", cinematic), "spritePrompter", prompt), "promptSpriteRenderer", mousePrompt),
			"minimumHoldTimer", 1f), "slowMorphSpeed", 5f);
	}
}
