using UnityEngine;
using UnityEngine.SceneManagement;

// The build settings: layer names and one builder per build index.
static class Levels
{
	public const int Wall = 8;

	public static void Start(int buildIndex)
	{
		EngineHost.Reset();
		Random.InitState(1);
		LayerMask.SetLayerName(Wall, "Wall");
		SceneManager.RegisterLevel(0, () => Build.Scene(SandboxLevel.Build));
		SceneManager.RegisterLevel(1, () => Build.Scene(TutorialLevel.Build));
		SceneManager.RegisterLevel(2, () => Build.Scene(EnemiesLevel.Build));
		SceneManager.RegisterLevel(3, () => Build.Scene(PillarLevel.Build));
		SceneManager.RegisterLevel(4, () => Build.Scene(BossLevel.Build));
		SceneManager.RegisterLevel(5, () => Build.Scene(Level5.Build));
		SceneManager.RegisterLevel(6, () => Build.Scene(EndMenuLevel.Build));
		SceneManager.LoadLevelNow(buildIndex);
	}
}
