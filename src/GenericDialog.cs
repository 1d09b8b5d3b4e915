/*
 * Shows or hides a UI panel by moving its RectTransform between two serialized anchored positions
 * and toggling its GameObject.
 */
using UnityEngine;

public class GenericDialog : MonoBehaviour {
    [SerializeField] private Vector2 outside;
    [SerializeField] private Vector2 inside;

    private RectTransform trans;

    private void Awake() {
        trans = GetComponent<RectTransform>();
    }

    private void Start() {
        // Hides the panel once at startup without moving it, so a Show call made before this runs
        // is undone.
        gameObject.SetActive(false);
    }

    public void Show() {
        trans.anchoredPosition = inside;
        gameObject.SetActive(true);
    }

    public void Hide() {
        trans.anchoredPosition = outside;
        gameObject.SetActive(false);
    }
}
