using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shakes its transform around the local pose it starts in. Every live event adds a wave of its
/// frequency to the local position or rotation, scaled by its amplitude and by its curve over
/// the event's lifetime.
/// </summary>
public class ShakeTransform : MonoBehaviour
{
	private class ShakeEvent
	{
		public float amplitude;
		public float frequency;
		public float duration;
		public AnimationCurve blendOverLifetime;
		public ShakeTransformEventData.Target target;
		public float age;
	}

	private List<ShakeEvent> shakeEvents = new List<ShakeEvent>();

	private Vector3 restPosition;
	private Quaternion restRotation;

	void Start()
	{
		restPosition = transform.localPosition;
		restRotation = transform.localRotation;
	}

	public void AddShakeEvent(float amplitude, float frequency, float duration, AnimationCurve blendOverLifetime, ShakeTransformEventData.Target target)
	{
		ShakeEvent shakeEvent = new ShakeEvent();
		shakeEvent.amplitude = amplitude;
		shakeEvent.frequency = frequency;
		shakeEvent.duration = duration;
		shakeEvent.blendOverLifetime = blendOverLifetime;
		shakeEvent.target = target;
		shakeEvents.Add(shakeEvent);
	}

	void LateUpdate()
	{
		Vector3 positionOffset = Vector3.zero;
		Vector3 rotationOffset = Vector3.zero;

		// Backwards, so finished events can be removed while looping.
		for (int i = shakeEvents.Count - 1; i >= 0; i--)
		{
			ShakeEvent shakeEvent = shakeEvents[i];
			shakeEvent.age += Time.deltaTime;

			if (shakeEvent.age >= shakeEvent.duration)
			{
				shakeEvents.RemoveAt(i);
				continue;
			}

			// x and y are a quarter period apart, so the shake circles rather than moving on a line.
			float wave = 2 * Mathf.PI * shakeEvent.frequency * shakeEvent.age;
			float strength = shakeEvent.amplitude * shakeEvent.blendOverLifetime.Evaluate(shakeEvent.age / shakeEvent.duration);
			Vector3 offset = new Vector3(Mathf.Sin(wave), Mathf.Sin(wave + Mathf.PI / 2), 0) * strength;

			if (shakeEvent.target == ShakeTransformEventData.Target.Position)
			{
				positionOffset += offset;
			}
			else
			{
				rotationOffset += offset;
			}
		}

		// With no events left both offsets are zero, so the rest pose is back.
		transform.localPosition = restPosition + positionOffset;
		transform.localRotation = restRotation * Quaternion.Euler(rotationOffset);
	}
}
