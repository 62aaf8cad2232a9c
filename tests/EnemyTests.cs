/*
 * Plays level 2, and level 4 once, frame by frame through the Play helper, holding keys for set
 * frame counts and then asserting enemy state, sight, animator, physics, buttons and the platform.
 * Every test loads its level first, so nothing carries over from an earlier test. The asserts hold
 * only for the level layout in the header comment and the frame counts shown, so moving scene
 * objects or changing timings changes which tests pass. Private fields are read by reflection
 * through Field, and objects are found by their scene names.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using State = CubeEnemyAIRevised.states;

// Level 2: Enemy1 watches the player's start from ahead (W), Enemy2 spins, Enemy3 stands with its
// back to the start (S), Button1 lies to the right (D), the platform's two buttons to the left (A).
public class EnemyTests
{
	static CubeEnemyAIRevised Enemy(string name) => Play.Get<CubeEnemyAIRevised>(name);
	static bool Playing(string sound) => Play.Get<AudioSource>(sound).isPlaying;
	/// <summary>
	/// Passing true includes inactive children, which the dead-enemy checks need because the FOV
	/// and proximity sensor objects are switched off by then.
	/// </summary>
	static T Child<T>(string enemy) => Play.Find(enemy).GetComponentInChildren<T>(true);
	/// <summary>
	/// The tests treat 0 as the plain idle clip and 8 or 9 as the extra idle clips.
	/// </summary>
	static int Clip(string enemy) => Child<Animator>(enemy).GetInteger(Animator.StringToHash("state"));
	/// <summary>
	/// GetField returns null for an unknown or public name, so a misspelt field makes this throw a
	/// NullReferenceException instead of failing an assert.
	/// </summary>
	static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

	// Rolls back into Enemy3's back, then waits until its corpse rests on Button2 by the wall.
	static void KillEnemy3()
	{
		// At 52 frames of S the player reaches Enemy3's back, which is the moment J04 checks the
		// kick.
		Play.Frames(52, KeyCode.S);
		Play.Frames(40);
	}

	// Rolls along the key for 30 frames, then waits for the roll to die down, about 2.4 away.
	static void RollAndStop(KeyCode key)
	{
		Play.Frames(30, key);
		Play.Frames(90);
	}

	[Fact]
	public void J01_EnemySeesTheRollingPlayerChasesAndCatchesIt()
	{
		// After 90 frames of W the player is in Enemy1's view and Enemy1 is alert; 40 more frames
		// bring chase and the catch. A frontal catch leaves the enemy alive.
		Play.Level(2);
		var enemy = Enemy("Enemy1");
		Assert.Equal(State.idle, enemy.state);
		Play.Frames(90, KeyCode.W);
		Assert.Equal(State.alert, enemy.state);
		Play.Frames(40, KeyCode.W);
		Assert.Equal(State.chase, enemy.state);
		Assert.True(PlayerManager.instance.playerDeathAnim);
		Assert.False(enemy.cubeDead);
	}

	[Fact]
	public void J02_AnimatorPlaysIdleClipsFootstepsAndTheAngryFace()
	{
		Play.Level(2);
		Play.Frames(110, KeyCode.W);
		// At 110 frames Enemy1 is chasing, which shows the angry face texture and plays its run
		// sound. Meanwhile the idle Enemy3 is on clip 8 or 9, and 60 frames later it is back on
		// clip 0.
		Assert.Equal("angry face", Child<SkinnedMeshRenderer>("Enemy1").material.mainTexture.name);
		Assert.True(Playing("Enemy1 run"));
		Assert.Contains(Clip("Enemy3"), new[] { 8, 9 });
		Play.Frames(60);
		Assert.Equal(State.idle, Enemy("Enemy3").state);
		Assert.Equal(0, Clip("Enemy3"));
	}

	[Fact]
	public void J03_BackHitKillsShakesTheCameraAndLeavesAFadingCorpse()
	{
		Play.Level(2);
		var enemy = Enemy("Enemy3");
		var shaker = Play.Find("Camera Shaker").transform;
		// At 55 frames of S the player has hit Enemy3 from behind. Death retags it, switches off
		// its FOV and proximity sensor and starts the camera shake.
		Play.Frames(55, KeyCode.S);
		Assert.True(enemy.cubeDead);
		Assert.Equal("CubeCorpse", enemy.tag);
		Assert.False(enemy.sight.FOV.gameObject.activeSelf);
		Assert.False(Child<CubeEnemyProximitySensorRevised>("Enemy3").gameObject.activeSelf);
		Assert.True(Playing("hurt sound"));
		Assert.NotEqual(Vector3.zero, shaker.localPosition);
		Play.Frames(40);
		// 40 frames after the hit the corpse detector is on and navigation is off. After 120 more
		// frames the shake has ended and the AI script has disabled itself.
		Assert.True(Child<CubeEnemyCorpseHitDetectorRevised>("Enemy3").gameObject.activeSelf);
		Assert.False(enemy.nav.enabled);
		Play.Frames(120);
		Assert.Equal(Vector3.zero, shaker.localPosition);
		Assert.False(enemy.enabled);
	}

	[Fact]
	public void J04_KickedCorpseComesBackOffTheWall()
	{
		// Output is taken before the level loads, so it holds the log of the whole run.
		var output = Play.Output();
		Play.Level(2);
		var body = Play.Get<Rigidbody>("Enemy3");
		Play.Frames(52, KeyCode.S);
		// The kick must be past -10 on z. "(0.00, 0.00, 1.00)" is how Vector3 prints forward: it
		// is absent at the kick but logged within 50 frames, when the corpse bounces off the wall
		// and its z velocity turns positive.
		Assert.True(body.velocity.z < -10, "kicked at 4 times the roll: " + body.velocity);
		Assert.DoesNotContain("(0.00, 0.00, 1.00)", output.ToString());
		Play.Frames(50);
		Assert.Contains("(0.00, 0.00, 1.00)", output.ToString());
		Assert.True(body.velocity.z > 0, "away from the wall: " + body.velocity);
	}

	[Fact]
	public void J05_LingeringBehindAnEnemyTurnsItAround()
	{
		Play.Level(2);
		var sensor = Child<CubeEnemyProximitySensorRevised>("Enemy3");
		// The player starts behind Enemy3. It is in proximity within 30 frames, but turningAround
		// only comes between 30 and 70 frames, so lingering has to last that long.
		Play.Frames(30);
		Assert.True(sensor.inProximity);
		Assert.False((bool)Field(sensor, "turningAround"));
		Play.Frames(40);
		Assert.True((bool)Field(sensor, "turningAround"));
	}

	[Fact]
	public void J06_CubeOnTheButtonPressesItAndTheLampTurnsBlue()
	{
		var output = Play.Output();
		Play.Level(2);
		var button = Play.Get<ControlButton>("Button1");
		var lamp = Play.Get<MeshRenderer>("Lamp");
		// A sphere resting on Button1 does not press it; 60 frames as a cube do. Blue must beat
		// red by more than 0.5. Splitting on the press line gives 2 pieces, meaning the sound was
		// logged exactly once.
		RollAndStop(KeyCode.D);
		Play.Frames(60, KeyCode.Mouse0);
		Assert.True(button.onButton);
		Assert.True(button.firstPress);
		Assert.True(lamp.material.color.b > lamp.material.color.r + 0.5f);
		Assert.Equal(2, output.ToString().Split("sound: Button1 press").Length);
	}

	[Fact]
	public void J07_PlatformRidesWithItsEnemiesOnceBothButtonsAreHeld()
	{
		Play.Level(2);
		var platform = Play.Get<MovablePlatform>("Platform");
		var nav = Play.Get<NavMeshAgent>("Enemy4");
		// Both platform buttons lie under the rolled-to spot, so 20 frames as a cube start the
		// ride. During it Enemy4's agent is off and Enemy5 is a physics body. When the ride
		// finishes both are restored, with the platform at 3.25 and Enemy5 at height 4.
		RollAndStop(KeyCode.A);
		Play.Frames(20, KeyCode.Mouse0);
		Assert.False(nav.enabled);
		Assert.False(Play.Get<Rigidbody>("Enemy5").isKinematic);
		Play.Frames(100);
		Assert.True(platform.finishedMoving);
		Assert.Equal(3.25f, platform.transform.position.y, 2);
		Assert.True(nav.enabled);
		Assert.True(Play.Get<Rigidbody>("Enemy5").isKinematic);
		Assert.Equal(4, Play.Find("Enemy5").transform.position.y, 1);

		// Riders set to rest on the elevator switch to physics as soon as they are aboard.
		Play.Level(2);
		// Build.Set writes the private flag after the reload. Two frames are enough for the riders
		// already aboard to switch.
		Build.Set(Play.Get<ElevatorNavMeshController>("Platform aboard"), "enemyRestsOnElevator", true);
		Play.Frames(2);
		Assert.False(Play.Get<NavMeshAgent>("Enemy4").enabled);
		Assert.False(Play.Get<Rigidbody>("Enemy5").isKinematic);
	}

	// Riders that patrolled before a late ride stay aboard, ride with their agents off, then walk at the top.
	[Fact]
	public void RidersWalkTheirPatrolAtThePlatformTop()
	{
		Play.Level(2);
		var rider = Play.Find("Enemy4").transform;
		// The 220 idle frames let Enemy4 patrol out to x below -9.9 before the ride starts. After
		// the ride it walks back past -8.1 at the top, height 4.
		Play.Frames(30, KeyCode.A);
		Play.Frames(220);
		Assert.True(rider.position.x < -9.9f, rider.position.ToString());
		Play.Frames(20, KeyCode.Mouse0);
		Assert.False(rider.GetComponent<NavMeshAgent>().enabled);
		Play.Frames(300);
		Assert.True(rider.position.x > -8.1f, rider.position.ToString());
		Assert.Equal(4, rider.position.y, 1);
	}

	// The enemy state machine

	[Fact]
	public void IdleTimerLeadsToPatrolOrSpinAndAWaypointBackToIdle()
	{
		Play.Level(2);
		// At frame 181 Enemy1 patrols and Enemy2 spins. The spin ends within 51 frames, and within
		// 40 more Enemy1 reaches its waypoint at x 2 (zero decimals, so 1.5 to 2.5) and idles.
		Play.Frames(181);
		Assert.Equal(State.patrol, Enemy("Enemy1").state);
		Assert.Equal(State.spin, Enemy("Enemy2").state);
		Play.Frames(51);
		Assert.Equal(State.idle, Enemy("Enemy2").state);
		Play.Frames(40);
		Assert.Equal(State.idle, Enemy("Enemy1").state);
		Assert.Equal(2, Play.Find("Enemy1").transform.position.x, 0);
	}

	[Fact]
	public void DirectorSendsEnemiesSearchingThenTheyWaitAndPatrolAgain()
	{
		Play.Level(2);
		var enemy = Enemy("Enemy1");
		// alertNearby acts within the call, with no frame run: Enemy1 is searching at once and
		// Enemy3 stays idle. Searching becomes alert after 60 frames and patrol after 125 more.
		DirectorAIScript.instance.alertNearby(new Vector3(2, 0.5f, 12));
		Assert.Equal(State.searching, enemy.state);
		Assert.Equal(State.idle, Enemy("Enemy3").state);
		Play.Frames(60);
		Assert.Equal(State.alert, enemy.state);
		Play.Frames(125);
		Assert.Equal(State.patrol, enemy.state);
	}

	[Fact]
	public void ChasedPlayerTurningCubeIsLostAndNotCaught()
	{
		Play.Level(2);
		var enemy = Enemy("Enemy1");
		// Holding Mouse0 while rolling turns the player into a cube, which ends the sighting; the
		// enemy drops from chase to alert and never catches the player.
		Play.Frames(105, KeyCode.W);
		Assert.Equal(State.chase, enemy.state);
		Play.Frames(20, KeyCode.W, KeyCode.Mouse0);
		Assert.False(enemy.sight.seen);
		Assert.Equal(State.alert, enemy.state);
		Play.Frames(40, KeyCode.Mouse0);
		Assert.False(PlayerManager.instance.playerDeathAnim);
	}

	[Fact]
	public void IdleClipsPlayAgainAfterASpin()
	{
		Play.Level(2);
		// 232 is 181 plus 51, when Enemy2 has just come back from its spin. Each of the next 120
		// frames is sampled for an extra idle clip.
		Play.Frames(232);
		Assert.Equal(State.idle, Enemy("Enemy2").state);
		bool played = false;
		for (int i = 0; i < 120; i++)
		{
			Play.Frames(1);
			played |= Clip("Enemy2") >= 8;
		}
		Assert.True(played);
	}

	[Fact]
	public void BackTriggersAreHeldOnlyByThePlayer()
	{
		Play.Level(2);
		// Enemy4 and Enemy5 start without a back hit. Then Enemy2 is teleported just behind Enemy1
		// to show that another enemy does not set it.
		Play.Frames(2);
		Assert.False(Enemy("Enemy4").backHit);
		Assert.False(Enemy("Enemy5").backHit);
		// Another enemy standing behind Enemy1 gives it no back hit.
		Play.Find("Enemy2").transform.position = new Vector3(0, 0.5f, 10.5f);
		Play.Frames(2);
		Assert.False(Enemy("Enemy1").backHit);
	}

	// Level 4: the guards the boss calls search, then chase a sphere player that rolls away and catch it.
	[Fact]
	public void GuardsTheBossCallsSearchThenChaseAndCatchThePlayer()
	{
		// Output is taken after the load, so "level loaded: 4" can only come from the reload after
		// the catch. The guards are searching by frame 520; rolling S draws the chase, and Until
		// waits up to 400 frames for the catch.
		Play.Level(4);
		var output = Play.Output();
		var guard = Enemy("Guard Left");
		Play.Frames(520);
		Assert.Equal(State.searching, guard.state);
		Play.Frames(110, KeyCode.S);
		Play.Until(() => PlayerManager.instance.playerDeathAnim, 400);
		Assert.Equal(State.chase, guard.state);
		Assert.True(PlayerManager.instance.playerDeathAnim);
		Play.Frames(130);
		Assert.Contains("level loaded: 4", output.ToString());
	}

	// Sight

	[Fact]
	public void SightNeedsTheConeAndAlertsAtOnceOnlyWithinRange()
	{
		Play.Level(2);
		var sight = Enemy("Enemy1").sight;
		// startScript is switched off before any frame runs, and from then on the test checks only
		// sight.
		Enemy("Enemy1").startScript = false;
		Play.Frames(10);
		// Enemy3 faces away from the start, so it does not see the player standing there.
		Assert.False(Enemy("Enemy3").sight.seen);
		// Seen right after the approach but not yet alert; the alert builds over the next 60
		// frames.
		Play.Frames(60, KeyCode.W);
		Play.Frames(30);
		Assert.True(sight.seen);
		Assert.False(sight.alert);
		Play.Frames(60);
		Assert.True(sight.alert);
	}

	// Only the FOV feeds the sight: inside the proximity sphere it counts one step a step, and leaving that sphere keeps the alert.
	[Fact]
	public void SightHearsItsFOVAndNotTheProximitySphere()
	{
		Play.Level(2);
		var sight = Enemy("Enemy1").sight;
		Enemy("Enemy1").startScript = false;
		// With range 0 and the player placed straight ahead, seeing takes 70 frames and the alert
		// 80. Moving into the proximity sphere at z 4.5 keeps the alert.
		sight.range = 0;
		var player = PlayerManager.instance.transform;
		player.position = new Vector3(0, 0.5f, 6);
		Play.Frames(70);
		Assert.True(sight.seen);
		Assert.False(sight.alert);
		Play.Frames(10);
		Assert.True(sight.alert);
		player.position = new Vector3(0, 0.5f, 4.5f);
		Play.Frames(10);
		Assert.True(sight.alert);
	}

	// Buttons and the platform

	[Fact]
	public void ButtonTakesACubeOrAnAllowedCorpseOnly()
	{
		Play.Level(2);
		var button = Play.Get<ControlButton>("Button1");
		// A sphere alone leaves Button1 up. A cube presses it, and once the cube turns back into a
		// sphere onButton clears while firstPress stays set.
		RollAndStop(KeyCode.D);
		Assert.False(button.onButton);
		Play.Frames(20, KeyCode.Mouse0);
		Play.Frames(20);
		Assert.False(button.onButton);
		Assert.True(button.firstPress);

		Play.Level(2);
		// Enemy3's corpse ends on Button2 at z -8.75, give or take 0.31.
		KillEnemy3();
		Assert.True(Play.Get<ControlButton>("Button2").onButton);
		Assert.Equal(-8.75f, Play.Find("Enemy3").transform.position.z, 0.31f);
		// A second corpse comes and goes: the first still holds the button, and the one gone isn't pulled back.
		var second = Enemy("Enemy2");
		// Setting cubeDead and the tag makes Enemy2 count as a corpse without a kill. It is placed
		// on the button for 5 frames, then moved away and must stay at x 5.
		second.cubeDead = true;
		second.tag = "CubeCorpse";
		Play.Frames(40);
		second.transform.position = new Vector3(0.95f, 0.5f, -7.8f);
		Play.Frames(5);
		second.transform.position = new Vector3(5, 0.5f, -5);
		Play.Frames(60);
		Assert.True(Play.Get<ControlButton>("Button2").onButton);
		Assert.Equal(5, second.transform.position.x, 0.1f);
		Play.Level(2);
		// With corpse activation off, the same kill leaves Button2 up.
		Play.Get<ControlButton>("Button2").allowEnemyCorpseActivation = false;
		KillEnemy3();
		Assert.False(Play.Get<ControlButton>("Button2").onButton);
	}

	[Fact]
	public void PlatformWaitsForEveryButton()
	{
		Play.Level(2);
		var platform = Play.Get<MovablePlatform>("Platform");
		RollAndStop(KeyCode.A);
		// Both buttons count at first. Moving one 5 units forward drops the count to 1, and the
		// platform then stays at its start height 0.25 even though the cube is held.
		Assert.Equal(2, platform.getControlButtonSize());
		Play.Find("PlatformButton2").transform.position += Vector3.forward * 5;
		Play.Frames(60, KeyCode.Mouse0);
		Assert.Equal(1, platform.getControlButtonSize());
		Assert.Equal(0.25f, platform.transform.position.y);
	}
}
