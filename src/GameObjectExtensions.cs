using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// With children, every object below takes the layer too.
    /// </summary>
    public static void SetLayer(this GameObject gameObject, int layer, bool children)
    {
        gameObject.layer = layer;

        if (children)
        {
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetLayer(layer, true);
            }
        }
    }
}
