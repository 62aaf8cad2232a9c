using UnityEngine;

/// <summary>
/// Fades targetObj while the player is inside this trigger and restores full opacity on exit.
/// </summary>
public class ChangeTransparency : MonoBehaviour
{
     public GameObject targetObj;
     private Renderer targetRenderer;
     private Color defaultColour;
     private GameObject player;


     private bool collide;
     private void Start()
     {
          player = GameObject.FindGameObjectWithTag("Player");
          targetRenderer = targetObj.GetComponent<Renderer>();
          // Reading .material gives this renderer its own material instance, so the fade affects
          // only targetObj.
          defaultColour = targetRenderer.material.color;
     }

     // Update is called once per frame
     void Update()
     {
          if(collide)
          {
               float alpha, opaque = 1, faded = 0.3f, time = 100;

               // Lerp clamps t to 1, so a t of 100 always yields faded: alpha 0.3.
               alpha = Mathf.Lerp(opaque, faded, time);

               targetRenderer.material.color = new Color(defaultColour.r, defaultColour.g, defaultColour.b, alpha);
          }
     }

     private void OnTriggerEnter(Collider other)
     {
          if (other.gameObject == player)
          {
               collide = true;
          }
     }
     private void OnTriggerExit(Collider other)
     {
          // Only the player leaving the trigger restores alpha 1 and clears the flag.
          if (other.gameObject == player)
          {
               targetRenderer.material.color = new Color(defaultColour.r, defaultColour.g, defaultColour.b, 1);

               collide = false;
          }
     }
}
