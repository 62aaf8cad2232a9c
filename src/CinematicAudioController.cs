using UnityEngine;

/// <summary>
/// Public entry points for cinematic events. Each one forwards to AudioManager.
/// </summary>
public class CinematicAudioController : MonoBehaviour
{
	// Fade In Intro Cinematic BGM
	public void FadeToIntroAudio()
	{
		AudioManager.instance.FadeIntroAudio();
	}

	// Fade Out Level Cinematic BGM
	public void FadeOutLevelBGM()
	{
		// Always fades the level5 track, whichever scene is loaded.
		AudioManager.instance.FadeOutAudio(SceneLoadingManager.LevelBuildIndex.level5);
	}

	// Fade In End Cinematic BGM
	public void FadeInEndingBGM()
	{
		AudioManager.instance.FadeInAudio(SceneLoadingManager.LevelBuildIndex.endmenu);
	}
}
