using System.Collections;
using UnityEngine;

namespace UnityEngine.GameManagement
{
    /// <summary>
    /// Base for level elements that act once their control button is first pressed. A subclass
    /// starts ActivateButtonCoroutine itself and yields Wait_PressedButton in it.
    /// </summary>
    public abstract class ButtonControlledElement : MonoBehaviour
    {
        [SerializeField] protected CinematicMoment cinematic;
        [SerializeField] private ControlButton controlButton;

        /// <summary>
        /// Waits until the control button has been pressed once. Made in Awake, so a subclass
        /// calls base.Awake() from its own Awake.
        /// </summary>
        protected WaitUntil Wait_PressedButton;

        protected void Awake()
        {
            Wait_PressedButton = new WaitUntil(() => controlButton.firstPress);
        }

        protected abstract IEnumerator ActivateButtonCoroutine();
    }
}
