using UnityEngine;

/// <summary>
/// Reports every non-"Interactable" collision to GameController as damage and, when rubber-like,
/// squashes the scale by impact speed.
/// </summary>
public class DamageReceiver : MonoBehaviour
{
    [SerializeField]
    private Vector3 originalScale;
    [SerializeField]
    private Rigidbody2D body;


    private GameController gameController;

    private Vector3 targetScale;
    
    [SerializeField]
    private bool isRubberLike;

    void Awake()
    {
        if (body == null)
        {
            body = GetComponent<Rigidbody2D>();
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Interactable")
        {
            return;
        }

        if (gameController == null)
        {
            gameController = Singleton<GameController>.Instance;
        }

        Vector2 velocity = coll.relativeVelocity;
   
        // Damage is one hundredth of impact speed, so a hit at 30 units/s sends 0.3.
        gameController.DamagePlayer(coll.relativeVelocity.magnitude * 0.01f, coll.contacts[0].point, true);

        if (isRubberLike)
        {
            // Each axis shrinks by the impact speed on that axis but never below 40% of the
            // original scale.
            targetScale = new Vector3(Mathf.Clamp(originalScale.x - Mathf.Abs(velocity.x), originalScale.x*0.4f, originalScale.x), Mathf.Clamp(originalScale.y - Mathf.Abs(velocity.y), originalScale.y * 0.4f, originalScale.y), originalScale.z);
        }
    }

    void Update()
    {
        if (isRubberLike)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, targetScale, Time.deltaTime);
            // Target resets each frame, so a squash pulls toward the squashed scale for one frame
            // and then eases back to the original.
            targetScale = originalScale;
        }
    }
}
