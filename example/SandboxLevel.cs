/*
 * Builds the sandbox level in code: the managers, a 40 by 40 floor whose top sits at y 0, the
 * player, and then the clouds, crates, explosion, wheel and camera. Each object is wired to its
 * scripts either through public fields or through Set by field name.
 */
using UnityEngine;
using static Build;

// Level 0: clouds, an impact explosion among crates, a wheel on the arrow keys, an orbit camera, a wall behind the start.
static class SandboxLevel
{
	public static void Build()
	{
		Prefabs.Managers();
		Box("Floor", null, new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
		Box("Wall", null, new Vector3(0, 2, -3.2f), new Vector3(20, 6, 0.4f)).layer = Levels.Wall;
		var player = Prefabs.Player(new Vector3(0, 0.5f, 0));

		var clouds = Make("Clouds", null, new Vector3(0, 20, 0), typeof(CloudController));
		Set(clouds.GetComponent<CloudController>(), "clouds", new[] {
			Make("Cloud 1", clouds.transform, new Vector3(-5, 0, 0)).transform,
			Make("Cloud 2", clouds.transform, new Vector3(5, 0, 3)).transform });

		// Each crate sits at x 2 + 2 × i, so at x 4 and x 6 on z 5. That puts both 1 unit from the
		// explosion's centre at (5, 0.5, 5), well inside its trigger radius of 3.
		for (int i = 1; i <= 2; i++) Box("Crate " + i, null, new Vector3(2 + 2 * i, 0.5f, 5), Vector3.one).AddComponent<Rigidbody>();
		var blast = Make("Explosion", null, new Vector3(5, 0.5f, 5), typeof(SphereCollider), typeof(ImpactExplosion));
		blast.GetComponent<SphereCollider>().radius = 3;
		blast.GetComponent<SphereCollider>().isTrigger = true;
		Set(blast.GetComponent<ImpactExplosion>(), "impactRadiusCollider", blast.GetComponent<SphereCollider>()).mode = ForceMode.Impulse;

		var wheel = Make("Wheel", null, new Vector3(-5, 2, 5), typeof(Rigidbody), typeof(ExampleWheelController));
		// Without gravity, the wheel's body stays at its start height of 2 until something pushes
		// it.
		wheel.GetComponent<Rigidbody>().useGravity = false;
		var controller = wheel.GetComponent<ExampleWheelController>();
		controller.acceleration = 20;
		controller.motionVectorRenderer = Make("Wheel Blur", wheel.transform, Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
		controller.motionVectorRenderer.sharedMaterial = Blank<Material>("motion vectors");

		Make("Orbit Camera", null, new Vector3(0, 0, -20), typeof(Camera), typeof(thirdPTestLevel6));
		// The AntiWallClip search includes inactive children and starts from the parent of the
		// object that Prefabs.Player returns.
		Debug.Log("Wall is in the anti-clip mask: " + BeepUtility.IsInLayerMask(Levels.Wall, player.transform.parent.GetComponentInChildren<AntiWallClip>(true).layer));
	}
}
