/*
 * Checks level 0 sandbox props, the cloud drift, the crate explosion, the wheel spin and blur, and
 * the orbit camera, along with the layer-mask helper and ShakeTransformEventData.Init.
 */
using UnityEngine;
using Xunit;

public class SandboxTests
{
	[Fact]
	public void J22_CloudsDriftTogether()
	{
		Play.Level(0);
		// After 60 frames Cloud 1 has moved more than 0.05, and Cloud 2 moved by the same vector
		// within 0.01.
		Vector3 one = Play.Find("Cloud 1").transform.position, two = Play.Find("Cloud 2").transform.position;
		Play.Frames(60);
		Vector3 moved = Play.Find("Cloud 1").transform.position - one;
		Assert.True(moved.magnitude > 0.05f);
		Assert.True(Vector3.Distance(moved, Play.Find("Cloud 2").transform.position - two) < 0.01f);
	}

	[Fact]
	public void J23_ExplosionPushesTheCratesApart()
	{
		Play.Level(0);
		Play.Frames(1);
		// One frame after the load, the crates fly apart on x at more than 1 each and both rise.
		Vector3 left = Play.Get<Rigidbody>("Crate 1").velocity, right = Play.Get<Rigidbody>("Crate 2").velocity;
		Assert.True(left.x < -1 && right.x > 1 && left.y > 0 && right.y > 0, left + " " + right);
	}

	[Fact]
	public void J24_ArrowKeysSpinTheWheelAndItsMotionAmountFollows()
	{
		Play.Level(0);
		// The blur amount is -spin/100 clamped to plus or minus 0.25: a spin of -12 gives 0.12,
		// and -40 caps at 0.25.
		Play.Frames(30, KeyCode.UpArrow);
		float spin = Play.Get<Rigidbody>("Wheel").angularVelocity.x;
		Assert.True(spin < -5, "spin " + spin);
		Assert.Equal(Mathf.Clamp(-spin / 100, -0.25f, 0.25f), Play.Get<MeshRenderer>("Wheel Blur").material.GetFloat("_MotionAmount"), 3);
	}

	[Fact]
	public void J25_RightMouseTurnsTheOrbitCamera()
	{
		Play.Level(0);
		Play.Frames(1);
		var cam = Play.Find("Orbit Camera").transform;
		var player = PlayerManager.instance.transform;
		// Without the right button, the camera stays 20 units out at yaw -1. With it held, 10
		// frames of x 4 bring it to yaw 99.
		Play.Mouse(10, 4, 0);
		Assert.True(Vector3.Distance(player.position + Quaternion.Euler(0, -1, 0) * new Vector3(0, 0, -20), cam.position) < 0.01f);
		Play.Mouse(10, 4, 0, KeyCode.Mouse1);
		Assert.True(Vector3.Distance(player.position + Quaternion.Euler(0, 99, 0) * new Vector3(0, 0, -20), cam.position) < 0.01f);
	}

	[Fact]
	public void J26_LayerMaskTestAndShakeDataInit()
	{
		Play.Level(0);
		// The rig's AntiWallClip mask includes Levels.Wall but not layer 0.
		var mask = Play.Get<AntiWallClip>("Camera Rig").layer;
		Assert.True(BeepUtility.IsInLayerMask(Levels.Wall, mask));
		Assert.False(BeepUtility.IsInLayerMask(0, mask));
		var data = ScriptableObject.CreateInstance<ShakeTransformEventData>();
		var curve = new AnimationCurve();
		// Init stores its arguments as they are, and the curve is kept by reference, not copied.
		data.Init(2, 3, 4, curve, ShakeTransformEventData.Target.Rotation);
		Assert.Equal((2f, 3f, 4f, ShakeTransformEventData.Target.Rotation), (data.amplitude, data.frequency, data.duration, data.target));
		Assert.Same(curve, data.blendOverLifetime);
	}
}
