/*
 * Only the first click moves the umbrella to sorting order 20 on the Default layer and stops its
 * collider from colliding with the bin's.
 */
using UnityEngine;

public class InteractionHiddenUmbrella : Interaction
{
    [SerializeField] private SpriteRenderer _umbrellaSpriteRenderer;
    [SerializeField] private Collider2D _umbrellaCollider;
    [SerializeField] private Collider2D _binCollider;

    private bool pickedUp;

	public override void OnInputDown()
    {
        if (!pickedUp)
        {
            _umbrellaSpriteRenderer.sortingLayerName = "Default";
            _umbrellaSpriteRenderer.sortingOrder = 20;
            Physics2D.IgnoreCollision(_umbrellaCollider, _binCollider);
            pickedUp = true;
        }
    }
}
