using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the morph tutorial's prompt sprites and tells MorphTutorial when the enemies have passed
/// the player.
/// </summary>
public class TutorialSpritePrompt : MonoBehaviour
{
    #region Prompt Sprites
    [Header("Tutorial Sprites")]
    [SerializeField]
    private SpriteRenderer movementPrompt;

    [SerializeField]
    private SpriteRenderer mousePrompt;

    [Tooltip("Mask over the mouse prompt; MorphTutorial scales it with the hold timer")]
    public Transform promptMask;

    [SerializeField]
    [Tooltip("Seconds between hiding the movement prompt and showing the mouse prompt")]
    private float mousePromptDelay = 1f;

    [HideInInspector]
    public bool startMousePressTracking;
    #endregion

    #region Enemy Sighting
    [Header("Enemy Sighting")]
    [SerializeField]
    private Transform[] enemies;

    [SerializeField]
    [Tooltip("An enemy this close to the player has sighted it")]
    private float sightingDistance = 5f;

    private bool[] enemyCameClose;
    #endregion

    // Start is called before the first frame update
    void Start()
    {
        enemyCameClose = new bool[enemies.Length];
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < enemies.Length; i++)
        {
            if (Vector3.Distance(enemies[i].position, PlayerManager.instance.transform.position) <= sightingDistance)
            {
                enemyCameClose[i] = true;
            }
        }
    }

    public void MovementTutorialPrompt()
    {
        movementPrompt.enabled = true;
    }

    public void DisplayDelayedSpritePrompt()
    {
        StartCoroutine(DelayedSpritePrompt());
    }

    private IEnumerator DelayedSpritePrompt()
    {
        movementPrompt.enabled = false;

        yield return new WaitForSeconds(mousePromptDelay);

        mousePrompt.enabled = true;
        // MorphTutorial only counts mouse presses from here on.
        startMousePressTracking = true;
    }

    /// <summary>
    /// True once every enemy has come within sightingDistance of the player and is farther than
    /// that again, while the player is not dying.
    /// </summary>
    public bool PlayerEscapedSighting()
    {
        if (PlayerManager.instance.playerDeathAnim || PlayerManager.instance.isDead)
        {
            return false;
        }

        for (int i = 0; i < enemies.Length; i++)
        {
            if (!enemyCameClose[i] || Vector3.Distance(enemies[i].position, PlayerManager.instance.transform.position) <= sightingDistance)
            {
                return false;
            }
        }

        return true;
    }
}
