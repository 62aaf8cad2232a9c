/*
 * Checks the player and its camera rig: the orbit offset, the pitch clamp and inversion, the wall
 * pull-in and depth of field, the cinematic hijack and blend-back, morphing with its time limit,
 * cooldown, lock and tutorial, rolling, death and reload, blinking, and level 1 props. Rig offsets
 * are compared to Behind, the rest offset (0, 1, -3), rotated by the expected angles, and Near
 * allows a set distance. Each test loads its level first and counts frames from there.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests
{
	static PlayerManager Player => PlayerManager.instance;
	static Transform Rig => Play.Find("Camera Rig").transform;
	static Vector3 RigOffset => Rig.position - Player.transform.position;
	static readonly Vector3 Behind = new Vector3(0, 1, -3);

	/// <summary>
	/// The failure message shows both vectors. The default tolerance is 0.1 world units.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float within = 0.1f) =>
		Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + " got " + actual);

	[Fact]
	public void J12_MouseOrbitsTheRigAndPitchIsClamped()
	{
		Play.Level(0);
		Play.Frames(10);
		Near(Behind, RigOffset);
		// Yawing Behind 90 degrees gives (-3, 1, 0). The next 30 frames of upward mouse would
		// pitch far further, yet the offset stops at -40 degrees, which is the clamp.
		Play.Mouse(30, 3, 0);
		Play.Frames(20);
		Near(new Vector3(-3, 1, 0), RigOffset);
		Play.Mouse(30, 0, 10);
		Play.Frames(20);
		Near(Quaternion.Euler(-40, 90, 0) * Behind, RigOffset);
	}

	[Fact]
	public void J13_WallPullsTheCameraInAndFocusFollowsThePlayer()
	{
		Play.Level(0);
		// At the level 0 start a wall is close behind, so after 120 frames the camera sits at
		// positive local z. Depth-of-field focus equals the rig-to-player distance, and the pivot
		// is displacement above the player. Rolling away brings z below -0.3.
		Play.Frames(120);
		var cam = Play.Find("Main Camera").transform;
		Assert.True(cam.localPosition.z > 0, "pulled in near the wall: " + cam.localPosition.z);
		var dof = Rig.GetComponent<PostProcessingBehaviour>().profile.depthOfField.settings;
		Assert.Equal(Vector3.Distance(Rig.position, Player.transform.position), dof.focusDistance, 2);
		Near(Player.transform.position + Vector3.up * Play.Get<FollowPlayer>("Camera Pivot").displacement, Play.Find("Camera Pivot").transform.position, 0.01f);
		Play.Frames(40, KeyCode.W);
		Play.Frames(200);
		Assert.True(cam.localPosition.z < -0.3f, "clear of the wall: " + cam.localPosition.z);
	}

	[Fact]
	public void J16_MorphTutorialRunsToItsEndAndIsSaved()
	{
		var output = Play.Output();
		Play.Level(1);
		// Blend shape 2 must peak at 70 or more within 200 frames as the wobble prompt. Holding
		// the cube wakes Enemy Left, and further holding finishes the tutorial, saves it, swaps
		// MorphTutorial for MorphShape and returns a sphere.
		Play.Frames(100, KeyCode.W);
		var skin = Player.GetComponent<SkinnedMeshRenderer>();
		float wobble = 0;
		for (int i = 0; i < 200; i++)
		{
			Play.Frames(1);
			wobble = Mathf.Max(wobble, skin.GetBlendShapeWeight(2));
		}
		Assert.True(wobble >= 70, "wobble prompt: " + wobble);
		Play.Frames(150, KeyCode.Mouse0);
		Assert.Equal(PlayerManager.PlayerShape.cube, Player.shape);
		Assert.True(Play.Get<CubeEnemyAIRevised>("Enemy Left").startScript);
		Play.Frames(250, KeyCode.Mouse0);
		Play.Frames(100);
		Assert.Contains("TUTORIAL FINISHED!!", output.ToString());
		Assert.True(SaveManager.instance.LoadSavePropertyValue(SaveManager.Completed_MorphTutorial));
		Assert.False(Player.GetComponent<MorphTutorial>().enabled);
		Assert.True(Player.GetComponent<MorphShape>().enabled);
		Assert.Equal(PlayerManager.PlayerShape.sphere, Player.shape);
	}

	[Fact]
	public void J17_HoldingTheLeftButtonMakesACube()
	{
		Play.Level(0);
		Play.Frames(5);
		// Releasing the button for 15 frames returns the sphere.
		Play.Frames(15, KeyCode.Mouse0);
		Assert.Equal(PlayerManager.PlayerShape.cube, Player.shape);
		Play.Frames(15);
		Assert.Equal(PlayerManager.PlayerShape.sphere, Player.shape);
	}

	[Fact]
	public void J18_PlayerRollsAndLooksAroundWhenIdle()
	{
		Play.Level(0);
		// 1500 idle frames turn the player between 10 and 30 degrees; 30 frames of W then move it
		// more than 0.5 forward.
		Play.Frames(1500);
		// The look turns steadily toward 30 degrees off the start, and no further.
		Assert.InRange(Quaternion.Angle(Quaternion.identity, Player.transform.rotation), 10, 30);
		float z = Player.transform.position.z;
		Play.Frames(30, KeyCode.W);
		Assert.True(Player.transform.position.z > z + 0.5f);
	}

	[Fact]
	public void J19_CaughtPlayerCriesThenReloadsAtTheLevelStartAndChirps()
	{
		var output = Play.Output();
		Play.Level(2);
		// Caught at frame 130, the player logs its death sound and shows tears 20 frames later;
		// 105 more frames reload it at (0, 0.5, 0). The beep is absent right after the reload and
		// logged within 370 more frames.
		Play.Frames(130, KeyCode.W);
		Assert.True(Player.playerDeathAnim);
		Assert.Contains("sound: death sound", output.ToString());
		Play.Frames(20);
		Assert.StartsWith("tears", Play.Get<SkinnedMeshRenderer>("Player").material.GetTexture("_DetailAlbedoMap").name);
		Play.Frames(105);
		Assert.Contains("level loaded: 2", output.ToString());
		Near(new Vector3(0, 0.5f, 0), Player.transform.position, 0.01f);
		Assert.False(Player.playerDeathAnim);
		Assert.DoesNotContain("sound: beep", output.ToString());
		Play.Frames(370);
		Assert.Contains("sound: beep", output.ToString());
	}

	// The player animator: an idle player blinks once every blinkFrequencyMin to blinkFrequencyMax seconds.
	[Fact]
	public void IdlePlayerBlinksWithinItsFrequency()
	{
		Play.Level(0);
		var animator = Player.GetComponent<PlayerAnimator>();
		var skin = Player.GetComponent<SkinnedMeshRenderer>();
		// The null check covers a missing detail texture, which then counts as open.
		bool Closed() => skin.material.GetTexture("_DetailAlbedoMap")?.name == "eye closed";
		var closings = new List<int>();
		// Records each frame where the eye goes from open to closed, over 900 frames. Gaps are
		// turned into seconds at 60 frames a second and may exceed the maximum by 0.25. Closings
		// at frames 120 and 300, for example, give 3 s.
		for (int frame = 0; frame < 900; frame++)
		{
			bool open = !Closed();
			Play.Frames(1);
			if (open && Closed()) closings.Add(frame);
		}
		Assert.True(closings.Count >= 3, closings.Count + " blinks");
		for (int i = 1; i < closings.Count; i++)
			Assert.InRange((closings[i] - closings[i - 1]) / 60f, animator.blinkFrequencyMin, animator.blinkFrequencyMax + 0.25f);
	}

	[Fact]
	public void J20_FloatyPlatformCarriesThePlayerAndStopsWhilePaused()
	{
		Play.Level(1);
		var platform = Play.Find("Floaty Platform").transform;
		Play.Frames(30);
		// After 30 frames World is parented to Floaty Platform, and the platform has moved off
		// -0.15.
		Assert.Equal("Floaty Platform", Play.Find("World").transform.parent?.name);
		Assert.NotEqual(-0.15f, platform.position.y, 3);
		// Escape pauses, so y holds for 30 frames. A second Escape resumes, and rolling off for 60
		// frames leaves World without a parent.
		Play.Frames(1, KeyCode.Escape);
		float y = platform.position.y;
		Play.Frames(30);
		Assert.Equal(y, platform.position.y);
		Play.Frames(1, KeyCode.Escape);
		Play.Frames(60, KeyCode.W);
		Assert.Null(Play.Find("World").transform.parent);
	}

	[Fact]
	public void J21_OccluderFadesWhileThePlayerIsInItsTrigger()
	{
		Play.Level(1);
		var occluder = Play.Get<MeshRenderer>("Occluder");
		// The occluder is at alpha 0.3 while the player is inside its trigger after 75 frames and
		// back to 1 once the player leaves.
		Play.Frames(75, KeyCode.W);
		Assert.Equal(0.3f, occluder.material.color.a, 3);
		Play.Frames(30, KeyCode.W);
		Assert.Equal(1f, occluder.material.color.a, 3);
	}

	// Camera rig rules: inverted pitch, the lock on a direction, the cinematic hijack and its blend back.
	[Fact]
	public void Rig_InvertedMouseYPitchesTheOtherWay()
	{
		Play.Level(0);
		// With inversion on, upward mouse pitches to +25 degrees instead of down.
		Build.Set(Rig.GetComponent<PlayerCameraRig>(), "invertCameraYAxis", true);
		Play.Frames(5);
		Play.Mouse(5, 0, 1);
		Play.Frames(20);
		Near(Quaternion.Euler(25, 0, 0) * Behind, RigOffset);
	}

	[Fact]
	public void Rig_BossLevelLocksTheViewOnTheBossAndIgnoresTheMouse()
	{
		// On level 4 the offset follows Player.Direction, pitched 20 degrees down, and 400 frames
		// of mouse movement change nothing.
		Play.Level(4);
		Play.Frames(5);
		Near(Behind, RigOffset);
		Play.Mouse(400, 5, 5);
		Near(Quaternion.Euler(Player.Direction.y - 20, Player.Direction.x, 0) * Behind, RigOffset);
	}

	[Fact]
	public void Rig_CinematicHijacksTheRigThenBlendsBack()
	{
		Play.Level(1);
		// 130 frames of W reach the level 1 cinematic trigger. After the release, the first frame
		// the rig moves closes 10 percent of the remaining gap: 5 units from the target becomes
		// 4.5, a ratio of 0.9. After 200 frames it rests at Behind.
		Play.Frames(130, KeyCode.W);
		Assert.True(Rig.GetComponent<PlayerCameraRig>().hijackedForCinematic);
		Play.Frames(15);
		Assert.True(Play.Get<Camera>("Cinematic Camera").enabled);
		Assert.False(Play.Get<Camera>("Main Camera").enabled);
		Play.Until(() => !Rig.GetComponent<PlayerCameraRig>().hijackedForCinematic, 200);
		var released = Rig.position;
		Play.Until(() => Rig.position != released, 3);
		var target = Player.transform.position + Behind;
		Assert.Equal(0.9f, Vector3.Distance(Rig.position, target) / Vector3.Distance(released, target), 2);
		Play.Frames(200);
		Near(Behind, RigOffset);
	}

	[Fact]
	public void Rig_TurnsTowardThePlayerMovedInTheCinematicWhileItBlendsBack()
	{
		Play.Level(1);
		var rig = Rig.GetComponent<PlayerCameraRig>();
		Play.Frames(130, KeyCode.W);
		// The player moved during the cinematic, so within 30 frames of the release the rig turns
		// more than 20 degrees toward it.
		Play.Until(() => !rig.hijackedForCinematic, 200);
		var released = Rig.rotation;
		Play.Frames(30);
		Assert.True(Quaternion.Angle(released, Rig.rotation) > 20, "turned " + Quaternion.Angle(released, Rig.rotation));
	}

	// Morph rules: the time limit and its cooldown, the lock, the tutorial's refusal and its saved end.
	[Fact]
	public void Morph_TimeLimitForcesTheSphereThenCoolsDown()
	{
		Play.Level(0);
		Play.Frames(5);
		// Held for 200 frames, the cube is forced back to a sphere. A press right after is refused
		// during the cooldown, but after 60 frames a press works.
		Play.Frames(200, KeyCode.Mouse0);
		Assert.Equal(PlayerManager.PlayerShape.sphere, Player.shape);
		Play.Frames(1);
		Play.Frames(15, KeyCode.Mouse0);
		Assert.Equal(PlayerManager.PlayerShape.sphere, Player.shape);
		Play.Frames(60);
		Play.Frames(15, KeyCode.Mouse0);
		Assert.Equal(PlayerManager.PlayerShape.cube, Player.shape);
	}

	[Fact]
	public void Morph_LockedMorphingRefusesThePress()
	{
		Play.Level(0);
		Play.Frames(5);
		Player.lockMorphing = true;
		Play.Frames(15, KeyCode.Mouse0);
		Assert.Equal(PlayerManager.PlayerShape.sphere, Player.shape);
	}

	[Fact]
	public void Morph_TutorialIgnoresPressesBeforeItsPromptAndIsSkippedOnceSaved()
	{
		Play.Level(1);
		// Before the prompt a press neither morphs nor moves blend shape 0. Once completion is
		// saved, a reload starts with MorphShape, and a 15-frame press makes a cube.
		Play.Frames(30, KeyCode.Mouse0);
		Assert.Equal(PlayerManager.PlayerShape.sphere, Player.shape);
		Assert.Equal(0, Player.GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(0));
		SaveManager.instance.SaveProperty(SaveManager.Completed_MorphTutorial, true);
		SceneManager.LoadScene(1);
		Play.Frames(2);
		Assert.True(Player.GetComponent<MorphShape>().enabled);
		Assert.False(Player.GetComponent<MorphTutorial>().enabled);
		Play.Frames(15, KeyCode.Mouse0);
		Assert.Equal(PlayerManager.PlayerShape.cube, Player.shape);
	}

	// Movement rules: only a sphere under control rolls.
	[Fact]
	public void Move_CubeOrPlayerWithoutControlDoesNotRoll()
	{
		Play.Level(0);
		// A cube pressing W stays below z 0.05, and so does a sphere once playerHasControl is
		// false.
		Play.Frames(20, KeyCode.Mouse0);
		Play.Frames(30, KeyCode.Mouse0, KeyCode.W);
		Assert.True(Player.transform.position.z < 0.05f);
		Play.Frames(30);
		Player.playerHasControl = false;
		Play.Frames(30, KeyCode.W);
		Assert.True(Player.transform.position.z < 0.05f);
	}
}
