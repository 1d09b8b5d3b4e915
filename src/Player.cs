using UnityEngine;

/// <summary>
/// Holds the current spine reference; its methods do nothing.
/// </summary>
public class Player : MonoBehaviour
{

    public Spine currentSpine;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitBunnyView()
    {
    }

    public void InitBunnyRoom()
    {


    }
}
