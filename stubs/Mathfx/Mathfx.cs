// Stands in for Mathfx, the interpolation helper script: only Coserp.
using UnityEngine;

public static class Mathfx
{
    /// <summary>Cosine ease-in: starts slowly and speeds up into the end.</summary>
    public static Vector3 Coserp(Vector3 start, Vector3 end, float value)
    {
        return Vector3.Lerp(start, end, 1f - Mathf.Cos(value * Mathf.PI * 0.5f));
    }
}
