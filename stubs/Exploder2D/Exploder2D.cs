// Stands in for Exploder2D, the asset that breaks 2D objects into flying pieces: the exploder object
// (Exploder2DObject), its scene-wide instance (Utils.Exploder2DSingleton) and GetCentroid. Objects
// are explodable when tagged "Exploder2D"; Explode breaks those whose centre lies within Radius of
// the exploder into TargetFragments new pieces, then hides the original (or destroys it with
// DestroyOriginalObject).
using System.Collections.Generic;
using UnityEngine;

namespace Exploder2D
{
    public class Exploder2DObject : MonoBehaviour
    {
        public const string Tag = "Exploder2D";

        public int TargetFragments = 30;
        public bool DestroyOriginalObject;
        public float Radius = 1f;

        /// <summary>The pieces made by the last explosion; each goes after FragmentLifetime seconds.</summary>
        public readonly List<GameObject> Fragments = new List<GameObject>();
        private const float FragmentLifetime = 3f;
        private const float FragmentSpeed = 5f;

        public void Explode()
        {
            Vector2 center = transform.position;
            Fragments.Clear();
            foreach (Transform t in FindObjectsOfType<Transform>())
            {
                GameObject original = t.gameObject;
                if (original.tag != Tag || Vector2.Distance(Exploder2DUtils.GetCentroid(original), center) > Radius)
                    continue;

                Break(original);
                if (DestroyOriginalObject)
                    Destroy(original);
                else
                    original.SetActive(false);
            }
        }

        /// <summary>Pieces spread evenly round the centre, each flying straight out.</summary>
        private void Break(GameObject original)
        {
            Vector3 centroid = Exploder2DUtils.GetCentroid(original);
            SpriteRenderer sprite = original.GetComponent<SpriteRenderer>();
            for (int i = 0; i < TargetFragments; i++)
            {
                float angle = 2f * Mathf.PI * i / TargetFragments;
                Vector2 direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));

                GameObject fragment = new GameObject(original.name + " fragment " + i);
                fragment.layer = original.layer;
                fragment.transform.position = centroid;
                fragment.transform.rotation = original.transform.rotation;
                fragment.transform.localScale = original.transform.lossyScale / Mathf.Sqrt(TargetFragments);
                if (sprite != null)
                {
                    SpriteRenderer piece = fragment.AddComponent<SpriteRenderer>();
                    piece.sprite = sprite.sprite;
                    piece.color = sprite.color;
                }
                fragment.AddComponent<Rigidbody2D>().velocity = direction * FragmentSpeed;

                Fragments.Add(fragment);
                Destroy(fragment, FragmentLifetime);
            }
        }
    }

    public static class Exploder2DUtils
    {
        /// <summary>Sprites carry no mesh here, so an object's centre is its position.</summary>
        public static Vector3 GetCentroid(GameObject obj)
        {
            return obj.transform.position;
        }
    }
}

namespace Exploder2D.Utils
{
    public static class Exploder2DSingleton
    {
        private static Exploder2DObject instance;

        /// <summary>The scene's exploder; made on first use when the scene holds none.</summary>
        public static Exploder2DObject Exploder2DInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = Object.FindObjectOfType<Exploder2DObject>();
                }
                if (instance == null)
                {
                    instance = new GameObject("Exploder2D").AddComponent<Exploder2DObject>();
                }
                return instance;
            }
        }
    }
}
