using UnityEngine;
using UnityEngine.SceneManagement;

// The build settings: layer names, the layer collision matrix and one builder per build index.
static class Levels
{
	public const int Wall = 8, Sensor = 9;

	public static void Start(int buildIndex)
	{
		EngineHost.Reset();
		Random.InitState(1);
		LayerMask.SetLayerName(Wall, "Wall");
		LayerMask.SetLayerName(Sensor, "Sensor");
		// The layer collision matrix: triggers on the sensor layer never touch one another.
		Physics.IgnoreLayerCollision(Sensor, Sensor);
		SceneManager.RegisterLevel(0, SandboxLevel.Build);
		SceneManager.RegisterLevel(1, TutorialLevel.Build);
		SceneManager.RegisterLevel(2, EnemiesLevel.Build);
		SceneManager.RegisterLevel(3, PillarLevel.Build);
		SceneManager.RegisterLevel(4, BossLevel.Build);
		SceneManager.RegisterLevel(5, Level5.Build);
		SceneManager.RegisterLevel(6, EndMenuLevel.Build);
		SceneManager.LoadLevelNow(buildIndex);
	}
}
