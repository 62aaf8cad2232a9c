using UnityEngine;
using UnityEngine.AI;
using static Build;

// Build index 2: cube enemies (J1-J5, J19), buttons and a light (J6), the riding platform (J7).
// The player starts behind Enemy3 (S rolls into its back), Enemy1 watches from ahead (W), Button1
// lies 2.5 to the right (30 frames of D roll onto it), the platform's two buttons 2.5 to the left.
static class EnemiesLevel
{
	public static void Build()
	{
		Prefabs.Managers();
		Prefabs.Player(new Vector3(0, 0.5f, 0));
		Box("Floor", null, new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		Box("Wall", null, new Vector3(0, 1, -10), new Vector3(10, 2, 1)).layer = Levels.Wall;

		var back = Quaternion.Euler(0, 180, 0);
		Prefabs.Enemy("Enemy1", new Vector3(0, 0.5f, 9), new Vector3(2, 0.5f, 9), new Vector3(-2, 0.5f, 9)).gameObject.transform.rotation = back;
		var spinner = Prefabs.Enemy("Enemy2", new Vector3(-10, 0.5f, 9));
		spinner.spin = true;
		Set(spinner, "lookWaypoints", new[] {
			Make("Enemy2 look 0", null, new Vector3(-10, 0.5f, 5)).transform,
			Make("Enemy2 look 1", null, new Vector3(-10, 0.5f, 13)).transform });
		Prefabs.Enemy("Enemy3", new Vector3(0, 0.5f, -3)).gameObject.transform.rotation = back;

		var button1 = Button("Button1", new Vector3(2.5f, 0.1f, 0), false);
		var lamp = Make("Lamp", null, new Vector3(2.5f, 2, 1.5f), typeof(MeshRenderer), typeof(LightChangeByButtonScript));
		lamp.GetComponent<MeshRenderer>().sharedMaterial = Blank<Material>("lamp");
		var blue = Blank<Material>("blue");
		blue.color = Color.blue;
		Set(lamp.GetComponent<LightChangeByButtonScript>(), "button", button1);
		Set(lamp.GetComponent<LightChangeByButtonScript>(), "blue", blue);
		// Button2 pulls a corpse to within 0.3 of its centre, which a corpse against the wall already is.
		Button("Button2", new Vector3(0, 0.1f, -8.75f), true);

		var platform = Box("Platform", null, new Vector3(-9, 0.25f, 0), new Vector3(4, 0.5f, 4));
		var mover = platform.AddComponent<MovablePlatform>();
		Set(mover, "controlButtons", new[] {
			Button("PlatformButton1", new Vector3(-2.5f, 0.1f, -0.55f), false),
			Button("PlatformButton2", new Vector3(-2.5f, 0.1f, 0.55f), false) });
		Set(mover, "endPoint", Make("Platform end", null, new Vector3(-9, 3.25f, 0)).transform);
		var lift = Box("Platform aboard", platform.transform, new Vector3(0, 1, 0), new Vector3(4, 1.5f, 4), true);
		Set(lift.AddComponent<ElevatorNavMeshController>(), "elevatorBlockerVolumes", new[] {
			Make("Blocker1", platform.transform, new Vector3(2.5f, 1, 0), typeof(NavMeshObstacle)).GetComponent<NavMeshObstacle>(),
			Make("Blocker2", platform.transform, new Vector3(-2.5f, 1, 0), typeof(NavMeshObstacle)).GetComponent<NavMeshObstacle>() });
		// The riders patrol the platform's top: their waypoints ride up with it.
		var left = Quaternion.Euler(0, -90, 0);
		Prefabs.Enemy("Enemy4", new Vector3(-9, 1, -1), new Vector3(-10.5f, 1, -1), new Vector3(-7.5f, 1, -1)).gameObject.transform.rotation = left;
		Prefabs.Enemy("Enemy5", new Vector3(-9, 1, 1), new Vector3(-7.5f, 1, 1), new Vector3(-10.5f, 1, 1)).gameObject.transform.rotation = left;
		foreach (var rider in new[] { "Enemy4", "Enemy5" })
			for (int i = 0; i < 2; i++) GameObject.Find(rider + " waypoint " + i).transform.parent = platform.transform;
	}

	static ControlButton Button(string name, Vector3 position, bool corpses)
	{
		var go = Box(name, null, position, new Vector3(1, 0.2f, 1), true);
		var button = go.AddComponent<ControlButton>();
		button.allowEnemyCorpseActivation = corpses;
		Set(button, "mesh", go.AddComponent<MeshRenderer>());
		var on = Blank<Material>(name + " on");
		on.color = Color.green;
		Set(button, "activeMaterial", on);
		Set(button, "inactiveMaterial", Blank<Material>(name + " off"));
		Set(button, "buttonPressSound", Sound(name + " press", go.transform));
		return button;
	}
}
