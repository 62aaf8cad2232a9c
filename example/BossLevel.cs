using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using static Build;

// Level 4: the camera is locked on the boss. The player starts on the boss platform's two buttons, behind the boss. Waiting lets the boss spin
// round, see the player (morphing locks) and call two guards. Mouse0 (cube on both buttons) lands it; then
// W rolls into its back and beats it. Its crown floats to the king elevator; D and Mouse0 there ride it up.
static class BossLevel
{
	public static void Build()
	{
		Prefabs.Managers();
		Box("Floor", null, new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
		// The camera locks on the boss: straight ahead from the start (yaw 0), tilted up 10 degrees (pitch 10 - 20).
		var player = Prefabs.Player(new Vector3(0, 0.5f, 2.5f)).GetComponent<PlayerManager>();
		player.trulyFixed = true;
		player.Direction = new Vector3(0, 10, 0);

		var platform = Make("Boss Platform", null, new Vector3(0, 0, 5), typeof(BossPlatform)).GetComponent<BossPlatform>();
		Set(platform, "controlButtons", new ControlButton[] { PillarLevel.Button<ControlButton>("Boss Button Left", null, new Vector3(-0.55f, 0.1f, 2.5f)),
			PillarLevel.Button<ControlButton>("Boss Button Right", null, new Vector3(0.55f, 0.1f, 2.5f)) });

		// The boss is a cube enemy whose AI is the ground AI (off until the handover) and whose sight is BossSight.
		var enemy = Prefabs.Enemy("Boss", new Vector3(0, 0.5f, 5), new Vector3(-6, 0.5f, 10), new Vector3(0, 0.5f, 13),
			new Vector3(6, 0.5f, 10), new Vector3(-6, 0.5f, 17), new Vector3(6, 0.5f, 17), new Vector3(0, 0.5f, 21));
		var boss = enemy.gameObject.transform;
		var ground = Swap<BossGroundScript>(enemy);
		ground.enabled = false;
		Set(Set(ground, "idleTimer", 240), "alertTimer", 180);
		boss.GetComponent<NavMeshAgent>().enabled = false;
		var sight = Swap<BossSight>(boss.GetComponent<CubeSightRevised>());
		sight.FOV.radius = 10;
		sight.viewAngle = 120;
		sight.range = 4;
		var proxi = Make("Boss Proxi Sensor", boss, Vector3.zero, typeof(SphereCollider), typeof(Rigidbody), typeof(BossProxiSensor)).GetComponent<BossProxiSensor>();
		proxi.GetComponent<Rigidbody>().isKinematic = true;
		proxi.GetComponent<SphereCollider>().isTrigger = true;
		proxi.gameObject.layer = Levels.Sensor;
		proxi.backRange = 2.6f;
		proxi.idleTimer = 30;
		proxi.layer = ~0;
		ground.proxi = proxi;

		var watch = boss.gameObject.AddComponent<BossEnemyAI>();
		watch.feetCollider = Box("Boss Feet", boss, new Vector3(0, -0.4f, 0), new Vector3(1, 0.2f, 1)).GetComponent<BoxCollider>();
		watch.platform = platform;
		Set(Set(watch, "sightingSprite", boss.GetComponentInChildren<SpriteRenderer>(true)), "questionMark", Blank<Sprite>("question mark"));
		Set(Set(Set(watch, "exclamationMark", Blank<Sprite>("exclamation mark")), "idleTimer", 60), "rotationSpeed", 2f);
		// The spotlight's pose is turned half round on its mount, so it shines where the boss looks.
		var mount = Make("Spotlight Mount", boss, new Vector3(0, 3, 0));
		mount.transform.localRotation = Quaternion.Euler(0, 180, 0);
		Make("Boss Spotlight", mount.transform, Vector3.zero, typeof(Light), typeof(SpotlightAngleToPlayer)).GetComponent<Light>().spotAngle = 60;

		Prefabs.Enemy("Guard Left", new Vector3(-6, 0.5f, -2));
		Prefabs.Enemy("Guard Right", new Vector3(6, 0.5f, -3));

		// The king elevator: a crown button, a button for the player, safety walls and the trigger that joins them.
		var elevator = Make("King Elevator", null, new Vector3(4, 0, 4), typeof(MovablePlatform)).GetComponent<MovablePlatform>();
		var e = elevator.transform;
		Box("King Elevator Floor", e, new Vector3(0, -0.1f, 0), new Vector3(3, 0.1f, 3));
		var crownButton = PillarLevel.Button<CrownButton>("Crown Button", e, new Vector3(0.7f, 0.1f, 0));
		var kingButton = PillarLevel.Button<ControlButton>("King Button", e, new Vector3(-0.7f, 0.1f, 0));
		Set(Set(elevator, "controlButtons", new ControlButton[] { crownButton, kingButton }), "endPoint", Make("King Elevator Top", null, new Vector3(4, 4, 4)).transform);
		// Low over the floor, so the crown enters it only as it lands on its button: its top is level with the button's.
		var king = Box("King Trigger", e, new Vector3(0, 0.15f, 0), new Vector3(3, 0.4f, 3), true).AddComponent<KingOfElevatorsTrigger>();
		var safety = new[] { Box("Safety Front", e, new Vector3(0, 1, 1.5f), new Vector3(3, 2, 0.1f)).GetComponent<BoxCollider>(),
			Box("Safety Back", e, new Vector3(0, 1, -1.5f), new Vector3(3, 2, 0.1f)).GetComponent<BoxCollider>() };
		safety[0].enabled = safety[1].enabled = false;
		Set(Set(Set(king, "triggerVolume", king.GetComponent<BoxCollider>()), "elevatorSafety", safety), "kingOfElevators", elevator);

		// The crown sits on the boss; its model (first child) bobs once it is free.
		var crown = Box("Boss Crown", boss, Vector3.up, new Vector3(0.5f, 0.5f, 0.5f));
		crown.tag = "BossCrown";
		crown.AddComponent<Rigidbody>().isKinematic = true;
		crown.AddComponent<NavMeshAgent>().enabled = false;
		var model = Make("Crown Model", crown.transform, Vector3.zero, typeof(FloatyObject)).GetComponent<FloatyObject>();
		model.enabled = false;
		var light = Make("Crown Light", crown.transform, Vector3.up, typeof(Light)).GetComponent<Light>();
		light.enabled = false;
		var crownScript = crown.AddComponent<bossCrownScript>();
		crownScript.cube = ground;
		Set(Set(Set(crownScript, "crownModel", model.transform), "crownLight", light), "floatScript", model);
		Set(crownScript, "midpoint", Make("Crown Midpoint", null, new Vector3(4.7f, 2, 4)).transform);
		Set(crownScript, "destination", Make("Crown Destination", null, new Vector3(4.7f, -0.6f, 4)).transform);
		Set(crown.AddComponent<CubeEnemyCorpseCollision>(), "corpseCube", crown.transform);
	}

	// Replaces a component by one of a derived type holding the same field values, as a prefab variant does.
	static T Swap<T>(Component old) where T : Component
	{
		var made = old.gameObject.AddComponent<T>();
		for (var t = old.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				f.SetValue(made, f.GetValue(old));
		Object.DestroyImmediate(old);
		return made;
	}
}
