using UnityEngine;
using static Build;

// Level 5: its music fades in; W rolls into the ending cinematic. Its clip turns the player camera off, fades the
// level music out, moves the player, turns the camera back on, fades the ending music in, shakes the camera and
// fades the scene to the next level (the end menu, 6, whose music fades in).
static class Level5
{
	public static void Build()
	{
		Prefabs.Managers();
		Box("Floor", null, new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20));
		var player = Prefabs.Player(new Vector3(0, 0.5f, 0));
		var cinematic = PillarLevel.Cinematic("Ending Cinematic", new Vector3(0, 1, 3), new Vector3(4, 2, 1), new Vector3(0, 5, 0), new Vector3(0, 0.5f, 8),
			(0.1f, "TogglePlayerCameraOff"), (0.2f, "FadeToIntroAudio"), (0.3f, "FadeOutLevelBGM"),
			(1f, "MovePlayerToCinematicPlaceholder"), (2f, "TogglePlayerCameraOn"), (2.1f, "FadeInEndingBGM"), (2.2f, "ShakeCamera"), (3f, "TriggerSceneFade"));
		var end = cinematic.endTrigger.gameObject;
		end.AddComponent<CinematicAudioController>();
		var shake = ScriptableObject.CreateInstance<ShakeTransformEventData>();
		shake.Init(0.3f, 6, 1, shake.blendOverLifetime, ShakeTransformEventData.Target.Rotation);
		Set(Set(end.AddComponent<CinematicCustomScreenShake>(), "data", shake), "shakeTarget",
			player.transform.parent.GetComponentInChildren<ShakeTransform>(true));
	}
}
