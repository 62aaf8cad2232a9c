using UnityEngine;
using UnityEngine.AI;
using static Build;

// The cube enemy, wired as its prefab holds it.
static partial class Prefabs
{
	public static CubeEnemyAIRevised Enemy(string name, Vector3 position, params Vector3[] waypoints)
	{
		if (GameObject.Find("hurt sound") == null) Sound("hurt sound", null);
		var root = Make(name, null, position);
		root.tag = "Cube Enemy";
		var t = root.transform;
		var body = root.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		body.drag = 2;   // the floor's friction on a corpse, which the stand-in lacks
		root.AddComponent<NavMeshAgent>();
		var ai = root.AddComponent<CubeEnemyAIRevised>();
		var sight = root.AddComponent<CubeSightRevised>();
		var anim = root.AddComponent<CubeEnemyAnimatorRevised>();
		var corpseHit = root.AddComponent<CubeEnemyCorpseCollision>();
		var main = root.AddComponent<BoxCollider>();

		var fov = Make(name + " fov", t, Vector3.zero, typeof(SphereCollider));
		sight.FOV = fov.GetComponent<SphereCollider>();
		sight.FOV.isTrigger = true;
		fov.layer = Levels.Sensor;
		sight.FOV.radius = 5;
		sight.range = 3;
		sight.viewAngle = 90;
		sight.hittable = ~0;

		var back = Box(name + " back", t, new Vector3(0, 0, -0.8f), new Vector3(1, 1, 0.6f), true);
		// Its own kinematic body keeps its trigger messages from the sight on the root.
		var prox = Make(name + " proximity", t, Vector3.zero, typeof(SphereCollider), typeof(Rigidbody), typeof(CubeEnemyProximitySensorRevised));
		prox.GetComponent<Rigidbody>().isKinematic = true;
		prox.GetComponent<SphereCollider>().isTrigger = true;
		prox.layer = Levels.Sensor;
		prox.GetComponent<SphereCollider>().radius = 3;
		var sprite = Make(name + " sighting sprite", t, Vector3.up, typeof(SpriteRenderer));
		var model = Make(name + " model", t, Vector3.zero, typeof(AnimationEvent), typeof(CubeEnemyCorpseSetupRevised), typeof(SkinnedMeshRenderer));
		model.GetComponent<SkinnedMeshRenderer>().sharedMaterial = Blank<Material>("enemy skin");
		Clip(model, "state", (int)CubeEnemyAnimatorRevised.EnemyAnimationState.KICK_GROUND, (1, "AnimationEnded"));
		Clip(model, "state", (int)CubeEnemyAnimatorRevised.EnemyAnimationState.SCRATCH, (1, "AnimationEnded"));
		Clip(model, "state", (int)CubeEnemyAnimatorRevised.EnemyAnimationState.HURT, (0.5f, "Corpse"));
		var corpse = Box(name + " corpse", t, Vector3.zero, Vector3.one);
		corpse.tag = "CubeCorpse";
		corpse.AddComponent<NavMeshObstacle>().enabled = false;
		corpse.AddComponent<CubeEnemyCorpseHitDetectorRevised>();
		corpse.SetActive(false);
		var ride = Box(name + " platform collider", t, new Vector3(0, -0.05f, 0), new Vector3(0.9f, 0.9f, 0.9f));
		ride.GetComponent<BoxCollider>().enabled = false;

		var backHit = back.AddComponent<CubeEnemyBackHitRevised>();
		Set(backHit, "backCollider", back);
		Set(backHit, "fov", fov);
		Set(backHit, "indicator", sprite);
		Set(backHit, "proximitySensor", prox);

		ai.backCollider = backHit;
		ai.rootBone = model.transform;
		ai.platformCollider = ride.GetComponent<BoxCollider>();
		ai.startScript = true;
		ai.walkSpeed = 1.5f;
		ai.runSpeed = 3.5f;
		ai.rotationSpeed = 2;
		var points = new Transform[waypoints.Length];
		for (int i = 0; i < points.Length; i++) points[i] = Make(name + " waypoint " + i, null, waypoints[i]).transform;
		Set(ai, "patrolWaypoints", points);
		Set(ai, "lookWaypoints", new Transform[0]);
		Set(ai, "sightingSprite", sprite.GetComponent<SpriteRenderer>());
		Set(ai, "questionMark", Blank<Sprite>("question mark"));
		Set(ai, "exclamationMark", Blank<Sprite>("exclamation mark"));
		Set(ai, "alertSound", Sound(name + " alert", t));
		Set(ai, "questionMarkSound", Sound(name + " question", t));
		Set(ai, "alertRange", 1f);
		Set(ai, "idleTimer", 180);
		Set(ai, "alertTimer", 120);

		anim.mainCollider = main;
		anim.minIdleWait = 1;
		anim.maxIdleWait = 1.5f;
		Set(anim, "neutralFace", Blank<Texture>("neutral face"));
		Set(anim, "angryFace", Blank<Texture>("angry face"));
		Set(anim, "deadFace", Blank<Texture>("dead face"));
		Set(anim, "fadeMaterial", Blank<Material>("fade"));
		Set(anim, "cubeCorpse", corpse);
		Set(anim, "walkingSound", Sound(name + " walk", t));
		Set(anim, "runningSound", Sound(name + " run", t));
		Set(corpseHit, "corpseCube", corpse.transform);
		return ai;
	}
}
