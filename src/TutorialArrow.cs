using UnityEngine;

/// <summary>
/// The arrow the tutorial steps point with; TutorialController holds the one in the scene.
/// </summary>
public class TutorialArrow : MonoBehaviour
{
}
