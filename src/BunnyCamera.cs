/*
 * Shows a single bunny preview for the UI. TurnOn destroys any current instance, creates a frozen
 * copy of the prefab at this object's position, matches the preview camera's aspect to the main
 * camera, and widens the target image to fit. TurnOff destroys the instance and hides this object.
 */
using UnityEngine;


public class BunnyCamera : MonoBehaviour {

    [SerializeField]
    private Camera bunnyCamera; //We must re-calculate aspect ratio by screen ratio (w/h)

    private GameObject bunnyInstanceGO;

	// Use this for initialization
	void Start () {
        // Stays hidden until TurnOn has created an instance.
        if( bunnyInstanceGO == null )
        {
            gameObject.SetActive(false);
        }
	}

    public Bunny TurnOn( Bunny bunnyPrefab, RectTransform bunnyImageTrans )
    {
        if (bunnyInstanceGO != null)
        {
            TurnOff();
        }

        Bunny bunny = Instantiate( bunnyPrefab );
        bunnyInstanceGO = bunny.gameObject;

        // Freezing happens before positioning, so the static bodies stay where they are placed.
        bunny.SetStaticForUI();

        bunny.spine.transform.localPosition = Vector3.zero;

        bunnyInstanceGO.transform.localScale = Vector3.one;
        bunnyInstanceGO.transform.localPosition = new Vector2(transform.position.x, transform.position.y);
        bunnyInstanceGO.SetActive(true);

        bunnyCamera.aspect = Camera.main.aspect;

        Vector2 size = bunnyImageTrans.sizeDelta;
        // Keeps the image's height and sets its width from the main camera's aspect, for example
        // height 400 at aspect 1.5 gives width 600.
        size.x = size.y * Camera.main.aspect;
        bunnyImageTrans.sizeDelta = size;

        gameObject.SetActive(true);
        return bunny;
    }

    public void TurnOff()
    {
        if (bunnyInstanceGO != null)
        {
            Destroy(bunnyInstanceGO);
        }

        gameObject.SetActive(false);

    }


   
}
