using UnityEngine;
using UnityEngine.AI;
using UnityEngine.PostProcessing;

// The level objects every level shares, wired as a scene would hold them.
static partial class Prefabs
{
	public static GameObject Managers()
	{
		var go = Build.Make("Managers", null, Vector3.zero, typeof(SaveManager), typeof(CheckpointLoadManager),
			typeof(SceneLoadingManager), typeof(AudioManager), typeof(EnemyManager), typeof(DirectorAIScript),
			typeof(PauseAndCursorManager));
		var audio = go.GetComponent<AudioManager>();
		foreach (var track in new[] { "intro", "level5", "endmenu" })
		{
			var music = Build.Sound(track + " music", go.transform);
			music.clipLength = 600;   // a track lasts minutes
			Build.Set(audio, track + "Audio", music);
		}
		return go;
	}

	public static GameObject Player(Vector3 position, bool tutorial = false)
	{
		var world = Build.Make("World", null, Vector3.zero).transform;
		var player = Build.Make("Player", world, position, typeof(Rigidbody), typeof(SphereCollider),
			typeof(SkinnedMeshRenderer), typeof(NavMeshObstacle), typeof(PlayerManager), typeof(playerMovement),
			typeof(MorphShape));
		player.tag = "Player";
		player.GetComponent<Rigidbody>().drag = 2;
		player.GetComponent<NavMeshObstacle>().enabled = false;
		player.GetComponent<SkinnedMeshRenderer>().sharedMaterial = Build.Blank<Material>("beep skin");
		Build.Set(player.GetComponent<PlayerManager>(), "playerParent", world);
		var morphSound = Build.Sound("morph sound", player.transform);
		var morph = Build.Set(player.GetComponent<MorphShape>(), "morphSound", morphSound);
		Build.Set(morph, "morphingTimeLimit", 3).enabled = !tutorial;
		if (tutorial) Build.Set(player.AddComponent<MorphTutorial>(), "morphSound", morphSound);

		var animator = player.AddComponent<PlayerAnimator>();
		animator.blinkingTextures = new[] { Build.Blank<Texture>("eye half"), Build.Blank<Texture>("eye closed") };
		animator.cryingTextures = new[] { Build.Blank<Texture>("tears 1"), Build.Blank<Texture>("tears 2") };
		animator.beep = Build.Sound("beep", player.transform);
		animator.deathSound = Build.Sound("death sound", player.transform);
		animator.beepIndicator = Build.Make("beep indicator", player.transform, Vector3.up, typeof(Canvas)).GetComponent<Canvas>();
		animator.beepIndicator.enabled = false;
		animator.minBeepInterval = 3;
		animator.maxBeepInterval = 6;

		var idle = player.AddComponent<PlayerIdleAnimation>();
		idle.lookAroundMin = 1;
		idle.lookAroundMax = 2;

		var shake = ScriptableObject.CreateInstance<ShakeTransformEventData>();
		shake.name = "impact shake";
		shake.Init(0.05f, 8, 0.5f, shake.blendOverLifetime, ShakeTransformEventData.Target.Position);
		Build.Set(player.AddComponent<PlayerCameraShakeOnCollision>(), "data", shake);
		Build.Set(player.GetComponent<PlayerCameraShakeOnCollision>(), "explosionMode", ForceMode.Impulse);

		// The camera rig: rig (orbit, anti-clip, post) -> shaker -> camera; a separate pivot follows the player.
		var pivot = Build.Make("Camera Pivot", world, position, typeof(FollowPlayer));
		var rig = Build.Make("Camera Rig", world, position + new Vector3(0, 1, -3), typeof(PlayerCameraRig),
			typeof(AntiWallClip), typeof(PostProcessingBehaviour));
		rig.GetComponent<PostProcessingBehaviour>().profile = Build.Blank<PostProcessingProfile>("post profile");
		var clip = rig.GetComponent<AntiWallClip>();
		clip.layer = LayerMask.GetMask("Wall");
		Build.Set(clip, "m_Pivot", pivot.transform);
		var shaker = Build.Make("Camera Shaker", rig.transform, Vector3.zero, typeof(ShakeTransform));
		var cam = Build.Make("Main Camera", shaker.transform, Vector3.zero, typeof(Camera));
		cam.tag = "MainCamera";
		return player;
	}
}
