// Stands in for Anima2D's SpriteMeshInstance, the renderer of a skinned sprite mesh: only its tint.
using UnityEngine;

namespace Anima2D
{
    public class SpriteMeshInstance : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
