/*
 * Drives levels 3 to 5 end to end: cinematics that take the camera and the player's control, save
 * properties and PlayerPrefs checkpoints, the boss's watch, ground and defeat phases, the crown
 * and the king elevator, and the ending scene change. Each Until is asserted true, so its frame
 * count is an upper bound on a wait rather than an exact time. Helpers press the pillar button and
 * beat the boss from a fresh load, and the tests that follow depend on those exact key sequences.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;
using S = CubeEnemyAIRevised.states;

// Levels 3 to 5: the glow pillar, the bridge, the boss, its crown and the ending cinematic.
public class LevelTests
{
	static bool Saved(string key) => SaveManager.instance.LoadSavePropertyValue(key);

	static void PressPillarButton()
	{
		// 45 frames of W reach the pillar button, and 60 frames as a cube press it.
		Play.Level(3);
		Play.Frames(45, KeyCode.W);
		Play.Frames(60, KeyCode.Mouse0);
	}

	// From the start on the boss buttons: land the boss as a cube, then roll into its back.
	static BossGroundScript BeatBoss()
	{
		// 40 frames as a cube on the two boss buttons land the boss. After 30 frames to settle, 20
		// frames of W roll into its back, and the boss must be dead within 120 frames.
		var boss = Play.Get<BossGroundScript>("Boss");
		Play.Frames(40, KeyCode.Mouse0);
		Play.Frames(30);
		Play.Frames(20, KeyCode.W);
		Assert.True(Until(() => boss.cubeDead, 120));
		return boss;
	}

	[Fact]
	public void J08_PillarButtonPlaysTheCinematicLightsThePillarAndSaves()
	{
		PressPillarButton();
		var cinematic = Play.Get<CinematicMoment>("Pillar Cinematic");
		var guard = Play.Get<CubeEnemyAIRevised>("Guard");
		var pillar = Play.Get<MeshRenderer>("Glow Pillar");
		Assert.True(Until(() => cinematic.ReachedTarget, 300));
		// Unity appends " (Instance)" to a renderer's copied material, so the suffix is cut before
		// comparing the dark name. The lit material must match exactly.
		Assert.Equal("pillar dark", pillar.sharedMaterial.name.Replace(" (Instance)", ""));
		// While the camera travels, the guard is disabled and the player has no control; both come
		// back once the cinematic ends.
		Assert.False(cinematic.endTrigger.releaseCameraHijack);
		Assert.True(PlayerCameraRig.instance.hijackedForCinematic);
		Assert.False(guard.enabled);
		Assert.False(PlayerManager.instance.playerHasControl);
		Assert.True(Until(() => cinematic.endTrigger.releaseCameraHijack, 300));
		Assert.Equal("pillar lit", pillar.sharedMaterial.name);
		Assert.True(Until(() => cinematic.cinematicEnded, 2));
		Assert.False(PlayerCameraRig.instance.hijackedForCinematic);
		// The saved checkpoint's z of 6 is where the death reload in
		// LitPillarAndItsCheckpointSurviveADeathReload puts the player.
		Assert.True(Until(() => Saved("GlowPillar_Section1"), 2));
		Assert.Equal(6, PlayerPrefs.GetFloat("Checkpoint_3_z"), 0);
		Assert.True(guard.enabled);
		Assert.True(PlayerManager.instance.playerHasControl);
	}

	[Fact]
	public void J09_BossWatchSpinsSeesThePlayerLocksMorphingAndCallsTheGuards()
	{
		Play.Level(4);
		var watch = Play.Get<BossEnemyAI>("Boss");
		var guards = new[] { Play.Get<CubeEnemyAIRevised>("Guard Left"), Play.Get<CubeEnemyAIRevised>("Guard Right") };
		// One frame in, the watch is idle. It spins within 80 frames and chases within 600 once it
		// sees the player, which locks morphing so that 30 frames of Mouse0 leave a sphere. Both
		// guards then search, and the BossEnemyAI stays on Boss.
		Play.Frames(1);
		Assert.Equal(S.idle, watch.state);
		Assert.True(Until(() => watch.state == S.spin, 80));
		Assert.True(Until(() => watch.state == S.chase, 600));
		Assert.True(PlayerManager.instance.lockMorphing);
		Play.Frames(30, KeyCode.Mouse0);
		Assert.Equal(PlayerManager.PlayerShape.sphere, PlayerManager.instance.shape);
		Assert.True(Until(() => guards[0].state == S.searching && guards[1].state == S.searching, 150));
		Assert.NotNull(Play.Get<BossEnemyAI>("Boss"));
	}

	[Fact]
	public void J10_GroundBossAlertedByItsProxiSensorFleesAndRoams()
	{
		Play.Level(4);
		var boss = Play.Get<BossGroundScript>("Boss");
		// A cube on the buttons for 40 frames enables the ground boss, and its proxi sensor alerts
		// it. It flees at runSpeed to a waypoint named "Boss waypoint", idles within 0.5 of it,
		// then patrols to a different point. None of this saves the fight.
		Play.Frames(40, KeyCode.Mouse0);
		Assert.True(boss.enabled);
		Assert.True(boss.proxi.detected);
		Assert.Equal(S.alert, boss.state);
		Assert.True(Until(() => boss.state == S.patrol, 200));
		Assert.Equal(boss.runSpeed, boss.nav.speed);
		var fled = boss.currentControlPoint;
		Assert.StartsWith("Boss waypoint", fled.name);
		Assert.True(Until(() => boss.state == S.idle, 600));
		Assert.True(Vector3.Distance(boss.transform.position, fled.position) < 0.5f);
		Assert.True(Until(() => boss.state == S.patrol, 300));
		Assert.NotEqual(fled, boss.currentControlPoint);
		Assert.False(Saved(SaveManager.Completed_BossFight));
	}

	[Fact]
	public void J11_CrownLeavesTheBeatenBossFloatsToItsButtonAndRidesTheKingElevator()
	{
		Play.Level(4);
		var crown = Play.Find("Boss Crown").transform;
		Assert.Equal("Boss", crown.parent.name);
		BeatBoss();
		// The crown leaves the boss within 5 frames of its death, passes Crown Midpoint, parents
		// to Crown Button and settles at its origin.
		Assert.True(Until(() => crown.parent == null, 5));
		Assert.True(Until(() => Vector3.Distance(crown.position, Play.Find("Crown Midpoint").transform.position) < 0.5f, 200));
		var button = Play.Find("Crown Button").transform;
		Assert.True(Until(() => crown.parent == button, 200));
		Assert.True(Until(() => crown.localPosition.magnitude < 0.01f, 200));
		var safety = Play.Get<BoxCollider>("Safety Front");
		var elevator = Play.Get<MovablePlatform>("King Elevator");
		Assert.False(safety.enabled);
		// Safety Front switches on only when the player is on the elevator. The elevator stays at
		// 0 until the cube press, and the safety switches off again when the ride ends.
		Play.Frames(40, KeyCode.D);
		Play.Frames(30);
		Assert.True(safety.enabled);
		Assert.Equal(0, elevator.transform.position.y);
		Play.Frames(30, KeyCode.Mouse0);
		Assert.True(elevator.transform.position.y > 0);
		Assert.True(Until(() => elevator.finishedMoving, 200));
		Assert.False(safety.enabled);
		Assert.Equal(button, crown.parent);
	}

	[Fact]
	public void KingElevatorTakesTheCrownAfterThePlayerEnteredFirst()
	{
		Play.Level(4);
		var crown = Play.Find("Boss Crown").transform;
		BeatBoss();
		// Here the player boards and presses before the crown has landed, yet the crown still
		// reaches its button within 400 frames and rides up with the elevator.
		Play.Frames(50, KeyCode.D);
		Play.Frames(15);
		Play.Frames(30, KeyCode.Mouse0);
		var button = Play.Find("Crown Button").transform;
		Assert.True(Until(() => crown.parent == button, 400), crown.position.ToString());
		Assert.True(Until(() => Play.Get<MovablePlatform>("King Elevator").finishedMoving, 200));
		Assert.Equal(button, crown.parent);
	}

	[Fact]
	public void J14_EndingCinematicSwapsCamerasFadesMusicMovesThePlayerAndLoadsTheNextLevel()
	{
		// Rolling into the ending trigger swaps to the cinematic camera, fades level5 music by at
		// least 0.1 and moves the player past z 7.5. The main camera and the end-menu music then
		// come back, the shaker turns, and scene 5 gives way to scene 6 within 90 frames.
		Play.Level(5);
		var end = Play.Get<CinematicMoment>("Ending Cinematic").endTrigger;
		var main = Camera.main;
		var level5 = Play.Get<AudioSource>("level5 music");
		var ending = Play.Get<AudioSource>("endmenu music");
		var shaker = Play.Find("Camera Shaker").transform;
		Play.Frames(60, KeyCode.W);
		Assert.True(Until(() => end.cinematicCamera.enabled, 30));
		Assert.False(main.enabled);
		float volume = level5.volume;
		Assert.True(Until(() => level5.volume < volume - 0.1f, 60));
		Assert.True(Until(() => PlayerManager.instance.transform.position.z > 7.5f, 60));
		Assert.True(Until(() => main.enabled, 90));
		Assert.False(end.cinematicCamera.enabled);
		Assert.True(Until(() => ending.isPlaying && ending.volume > 0, 30));
		Assert.True(Until(() => shaker.localRotation != Quaternion.identity, 30));
		Assert.True(main.enabled);
		Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
		Assert.True(Until(() => SceneManager.GetActiveScene().buildIndex == 6, 90));
	}

	[Fact]
	public void LevelMusicFadesInWhenItsLevelStarts()
	{
		Play.Level(5);
		var track = Play.Get<AudioSource>("level5 music");
		Play.Frames(60);
		Assert.True(track.isPlaying);
		// Precision 1 accepts a volume between 0.45 and 0.55.
		Assert.Equal(0.5f, track.volume, 1);
		Assert.False(Play.Get<AudioSource>("endmenu music").isPlaying);
		SceneManager.LoadScene(6);
		Play.Frames(60);
		Assert.True(Play.Get<AudioSource>("endmenu music").isPlaying);
	}

	[Fact]
	public void J15_BridgeShakesDissolvesAndDropsItsBlocksWithImpactSounds()
	{
		// During the camera move the slice is 0 and the player still has physics. After release,
		// the shake starts and the player is held kinematic while the top dissolves past 0.5.
		// Block 1 stays kinematic until the top is deactivated, then it falls with an impact sound
		// louder than 1.
		Play.Level(3);
		var bridge = Play.Get<CinematicMoment>("Bridge Cinematic");
		var top = Play.Get<MeshRenderer>("Bridge Top");
		var block = Play.Get<Rigidbody>("Bridge Block 1");
		Play.Frames(60, KeyCode.A);
		Assert.True(Until(() => bridge.ReachedTarget, 300));
		Play.Frames(10);
		Assert.False(bridge.endTrigger.releaseCameraHijack);
		Assert.False(PlayerManager.instance.rb.isKinematic);
		Assert.Equal(0, top.material.GetFloat("_SliceAmount"));
		Assert.True(Until(() => bridge.endTrigger.releaseCameraHijack, 300));
		Play.Frames(10);
		Assert.True(Play.Find("Camera Shaker").transform.localPosition.magnitude > 0.001f);
		Assert.True(PlayerManager.instance.rb.isKinematic);
		Assert.True(Until(() => top.material.GetFloat("_SliceAmount") > 0.5f, 200));
		Assert.True(block.isKinematic);
		Assert.True(Until(() => !top.gameObject.activeSelf, 60));
		Assert.False(block.isKinematic);
		Assert.False(PlayerManager.instance.rb.isKinematic);
		var impact = Play.Get<AudioSource>("Bridge Block 1 impact");
		Assert.True(Until(() => impact.isPlaying, 120));
		Assert.True(impact.volume > 1);
	}

	// Save and checkpoint across a reload: the guard catches the player after the pillar is lit.
	[Fact]
	public void LitPillarAndItsCheckpointSurviveADeathReload()
	{
		// Until(pillar == null) relies on Unity's destroyed-object equality to detect the reload.
		// The player then stands at the checkpoint (0, 0.5, 6) within 0.2, the pillar loads lit,
		// and the button and cinematic do not run again.
		PressPillarButton();
		var pillar = Play.Find("Glow Pillar");
		Assert.True(Until(() => Saved("GlowPillar_Section1"), 600));
		Play.Frames(60, KeyCode.W);
		Assert.True(Until(() => PlayerManager.instance.playerDeathAnim, 240));
		Assert.True(Until(() => pillar == null, 200));
		Play.Frames(2);
		Assert.True(Vector3.Distance(new Vector3(0, 0.5f, 6), PlayerManager.instance.transform.position) < 0.2f);
		Assert.Equal("pillar lit", Play.Get<MeshRenderer>("Glow Pillar").sharedMaterial.name);
		var button = Play.Get<ControlButton>("Pillar Button");
		Assert.True(button.firstPress);
		Assert.False(button.enabled);
		Assert.False(Play.Get<CinematicMoment>("Pillar Cinematic").ReachedTarget);
	}

	// The boss handover: a sphere on both buttons does not land the boss.
	[Fact]
	public void BossStaysUpWhileASphereHoldsBothButtons()
	{
		// With a sphere on both buttons the ground script and its agent stay off for 30 frames,
		// and the watch script remains.
		Play.Level(4);
		var boss = Play.Get<BossGroundScript>("Boss");
		Play.Frames(30);
		Assert.False(boss.enabled);
		Assert.False(boss.nav.enabled);
		Assert.NotNull(Play.Get<BossEnemyAI>("Boss"));
	}

	// The defeat is saved once with a checkpoint; after a reload the landed boss is dead at once and saves nothing.
	[Fact]
	public void BossDefeatIsSavedOnceAndTheBeatenBossStaysDead()
	{
		// The defeat is saved within 2 frames. The checkpoint z is read so that the reload can be
		// checked to place the player there, within one decimal.
		Play.Level(4);
		var boss = BeatBoss();
		Assert.True(Until(() => Saved(SaveManager.Completed_BossFight), 2));
		Assert.False(boss.enabled);
		float z = PlayerPrefs.GetFloat("Checkpoint_4_z");
		SceneManager.LoadLevelNow(4);
		Play.Frames(2);
		Assert.Equal(z, PlayerManager.instance.transform.position.z, 1);
		boss = Play.Get<BossGroundScript>("Boss");
		Assert.False(boss.cubeDead);
		// Backing 15 frames and holding the cube lands the boss again. It is dead at once with
		// startScript off, releases the crown, and leaves the checkpoint unchanged.
		Play.Frames(15, KeyCode.S);
		Play.Frames(40, KeyCode.Mouse0);
		Assert.True(z - PlayerManager.instance.transform.position.z > 0.1f);
		Assert.True(boss.enabled);
		Assert.True(boss.cubeDead);
		Assert.False(boss.startScript);
		Assert.True(Until(() => Play.Find("Boss Crown").transform.parent == null, 5));
		Assert.Equal(z, PlayerPrefs.GetFloat("Checkpoint_4_z"));
	}
}
