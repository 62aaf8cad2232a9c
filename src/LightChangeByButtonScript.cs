/*
 * While the button is pressed, moves the renderer's material toward blue each frame by a
 * fixed-timestep fraction; nothing here reverts it.
 */
using UnityEngine;


public class LightChangeByButtonScript : MonoBehaviour
{
    [SerializeField]
    private ControlButton button;
    
    private Renderer rend;
    [SerializeField]
    private Material blue;

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        if (button.onButton)
        {
            rend.material.Lerp(rend.material, blue, Time.fixedDeltaTime);
        }
    }
}
