using UnityEngine;

/// <summary>
/// Event Data object for the ShakeTransformEvents to use
/// </summary>
[CreateAssetMenu(fileName = "Shake Transform Event", menuName = "Custom/Shake Transform Event", order = 1)]
public class ShakeTransformEventData : ScriptableObject
{
	/// <summary>
	/// Chooses whether the shaker offsets position or rotation.
	/// </summary>
	public Target target;
	
	public float amplitude = 1;
	public float frequency = 1;
	public float duration = 1;
	/// <summary>
	/// The default curve rises steeply from 0, peaks at 20% of the lifetime, and fades to 0 at the
	/// end. With a duration of 1, the peak comes at 0.2 s.
	/// </summary>
	public AnimationCurve blendOverLifetime = new AnimationCurve(
		new Keyframe(0, 0, 0, Mathf.PI * 4),
		new Keyframe(0.2f, 1),
		new Keyframe(1, 0));

	/// <summary>
	/// Use this to update the properties of an event that is
	/// used/referenced by multiple sources
	/// </summary>
	public void Init(float amplitude, float frequency, float duration, AnimationCurve blendOverLifetime, Target target)
	{
		// Overwrites the shared asset, so every source that references it sees the new values. The
		// curve is stored by reference.
		this.target = target;
		this.amplitude = amplitude;
		this.frequency = frequency;
		this.duration = duration;
		this.blendOverLifetime = blendOverLifetime;
	}

	/// <summary>
	/// Do we want to shake POSITION or ROTATION?
	/// </summary>
	public enum Target
	{
		Position,
		Rotation,
	}
}
