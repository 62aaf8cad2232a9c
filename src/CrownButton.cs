/*
 * A button variant pressed only by the boss crown. On entry it stops the crown's floating, parents
 * the crown to the button and starts a one-shot fade to the active material. While the crown stays
 * in the trigger it is pulled toward the button centre and frozen once it is close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrownButton : ControlButton
{
    private bossCrownScript bossCrown;
    
    private Vector3 buttonSurfacePosition;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
    }

    private IEnumerator ButtonMaterialTransition()
    {
        if (buttonPressSound)
        {
            if (!buttonPressSound.isPlaying)
            {
                buttonPressSound.Play();
            }
        }

        // Runs the active fade until the timer reaches 2, then clears the handle, so a later crown
        // entry can start it again.
        while (colourChangeTimer < 2)
        {
            ActiveMaterialTransition();
            yield return null;
        }

        materialTransition = null;
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("BossCrown"))
        {
            if (materialTransition == null)
            {
                materialTransition = StartCoroutine(ButtonMaterialTransition());
                bossCrown = other.gameObject.GetComponentInParent<bossCrownScript>();
                // Setting floatCrown to false ends FloatyObject's float loop at its next check.
                bossCrown.GetComponentInChildren<FloatyObject>().floatCrown = false;
                bossCrown.transform.SetParent(transform);
                bossCrown.MoveOnButton();
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("BossCrown"))
        {
            onButton = true;
            // Relies on bossCrown having been set by OnTriggerEnter; the target keeps the crown's
            // height, so the pull is horizontal.
            buttonSurfacePosition = new Vector3(transform.position.x, bossCrown.transform.position.y, transform.position.z);
            bossCrown.transform.position = Vector3.MoveTowards(bossCrown.transform.position, buttonSurfacePosition, Time.deltaTime*1.8f);

            // Freeze is called on every step once the crown is within 1 unit of the target, not
            // only the first time.
            if (Vector3.Distance(bossCrown.transform.position, buttonSurfacePosition) < 1f)
            {
                bossCrown.Freeze();
            }
        }
    }
}
