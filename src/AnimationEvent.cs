using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    public bool animationEnded = false;

	// Animation Event - Morph On Attack
	private void AnimationEnded()
	{
		// Set by the animation event. Nothing in this class ever resets it, so readers must clear
		// it themselves.
		animationEnded = true;
	}
}
