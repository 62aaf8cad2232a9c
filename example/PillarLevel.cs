using UnityEngine;
using static Build;

// Level 3: W rolls onto the pillar button, Mouse0 (cube) presses it: the pillar cinematic plays, the pillar
// lights, the checkpoint is saved; a guard ahead (W again) catches the player and the reload resumes there.
// A rolls into the bridge cinematic: after its release the bridge shakes, dissolves and its blocks fall.
static class PillarLevel
{
	public static void Build()
	{
		Prefabs.Managers();
		Box("Floor", null, new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
		Prefabs.Player(new Vector3(0, 0.5f, 0));

		var button = Button<ControlButton>("Pillar Button", null, new Vector3(0, 0.1f, 3));
		var cinematic = Cinematic("Pillar Cinematic", new Vector3(4, 0, 6), Vector3.zero, new Vector3(4, 2, 3), new Vector3(0, 0.5f, 6),
			(0.1f, "TogglePlayerCameraOff"), (0.5f, "MovePlayerToCinematicPlaceholder"), (3f, "TogglePlayerCameraOn"));
		var pillar = Make("Glow Pillar", null, new Vector3(3, 1.5f, 8), typeof(MeshRenderer), typeof(LightTriggerScript));
		var dark = Blank<Material>("pillar dark");
		dark.SetColor("_EmissionColor", Color.black);
		pillar.GetComponent<MeshRenderer>().material = dark;
		var lit = Blank<Material>("pillar lit");
		lit.SetColor("_EmissionColor", new Color(1, 0.8f, 0.4f));
		var glow = pillar.GetComponent<LightTriggerScript>();
		Set(Set(Set(glow, "lightOnMaterial", lit), "lightOffMaterial", dark), "cinematic", cinematic);
		Set(Set(Set(glow, "glowPillarActivationSound", Sound("pillar sound", pillar.transform)), "pillarButton", button), "controlButton", button);
		Set(glow, "pillarNumber", LightTriggerScript.GlowPillar.GlowPillar_Section1);

		// The guard stands facing the checkpoint, out of sight of it.
		Prefabs.Enemy("Guard", new Vector3(0, 0.5f, 15)).gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);

		// The bridge: the intact top dissolves, then its blocks drop onto the floor far below.
		var bridge = Cinematic("Bridge Cinematic", new Vector3(-4, 1, 0), new Vector3(1, 2, 4), new Vector3(-5, 5, -2), new Vector3(-4, 0.5f, 0),
			(0.1f, "TogglePlayerCameraOff"), (2f, "TogglePlayerCameraOn"), (2.5f, "ReleaseCamera"));
		var top = Make("Bridge Top", null, new Vector3(-12, 10, 10), typeof(MeshRenderer));
		top.GetComponent<MeshRenderer>().material = Blank<Material>("bridge dissolve");
		var blocks = new Rigidbody[2];
		for (int i = 0; i < 2; i++)
		{
			var block = Box("Bridge Block " + (i + 1), null, new Vector3(-13 + 2 * i, 10, 10), new Vector3(1.8f, 1, 2));
			blocks[i] = block.AddComponent<Rigidbody>();
			blocks[i].isKinematic = true;
			block.AddComponent<BridgeBlockHit>();
			Sound("Bridge Block " + (i + 1) + " impact", block.transform);
		}
		var destruction = Make("Bridge Destruction", null, new Vector3(-12, 10, 10), typeof(BridgeDestructionCinematic)).GetComponent<BridgeDestructionCinematic>();
		var shake = ScriptableObject.CreateInstance<ShakeTransformEventData>();
		shake.Init(0.2f, 10, 3, shake.blendOverLifetime, ShakeTransformEventData.Target.Position);
		Set(Set(Set(destruction, "cinematic", bridge), "bridgeBlocks", blocks), "bridgeTop", top);
		Set(Set(Set(destruction, "bridgeRenderer", top.GetComponent<MeshRenderer>()), "explosionData", shake), "bridgeShakeSound", Sound("bridge shake", top.transform));
	}

	// A pressure pad with its look and press sound.
	public static T Button<T>(string name, Transform parent, Vector3 position) where T : ControlButton
	{
		var pad = Box(name, parent, position, new Vector3(1, 0.5f, 2), true);
		var button = pad.AddComponent<T>();
		Set(button, "mesh", pad.AddComponent<MeshRenderer>());
		Set(Set(button, "activeMaterial", Blank<Material>("button on")), "inactiveMaterial", Blank<Material>("button off"));
		return Set(button, "buttonPressSound", Sound(name + " sound", pad.transform));
	}

	// A cinematic (a trigger when trigger has a size), its end trigger (inactive; its clip sends the events),
	// the end trigger's camera (3 up, 4 back) and the spot the player can be moved to.
	public static CinematicMoment Cinematic(string name, Vector3 position, Vector3 trigger, Vector3 cameraTarget, Vector3 playerSpot,
		params (float time, string message)[] events)
	{
		var moment = (trigger == Vector3.zero ? Make(name, null, position) : Box(name, null, position, trigger, true)).AddComponent<CinematicMoment>();
		var end = Make(name + " End", null, position, typeof(CinematicEndTrigger));
		end.SetActive(false);
		var endTrigger = end.GetComponent<CinematicEndTrigger>();
		endTrigger.newPlayerLocation = Make(name + " Spot", null, playerSpot).transform;
		endTrigger.cinematicCamera = Make(name + " Camera", end.transform, new Vector3(0, 3, -4), typeof(Camera)).GetComponent<Camera>();
		Clip(end, null, 0, events);
		Set(Set(moment, "endTrigger", endTrigger), "cameraTarget", Make(name + " Target", null, cameraTarget).transform);
		return Set(moment, "enemies", new CubeEnemyAIRevised[0]);
	}
}
