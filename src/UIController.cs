/*
 * Scene-level UI hub that drives the main animator's shop and map flags, refreshes the currency
 * panels and switches from a room to the map. OpenMap unloads the current room scene, loads the
 * Map scene additively and closes the room in GameController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
    [SerializeField]
    private Animator _anim = null;
    [SerializeField]
    private InfoPanels _infoPanels = null;
    [SerializeField]
    private GameObject _mapButtonGO = null;
    [SerializeField]
    private GameObject _itemsButtonGO = null;
    [SerializeField]
    private RectTransform _settingsButtonRectTrans = null;

    public RectTransform tutorialContainerRectTrans = null;

    public DialogBox dialogBox;

    public void OpenMap()
    {
        Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.CLICK);

        // Both scene operations are asynchronous and neither is awaited, so CloseCurrentRoom runs
        // before the unload or the load has finished.
        SceneManager.UnloadSceneAsync(Singleton<GameController>.Instance.currentSceneReferences.sceneName);
        SceneManager.LoadSceneAsync("Map", LoadSceneMode.Additive);

        Singleton<GameController>.Instance.CloseCurrentRoom();
    }

    public void SetUIForShop(bool enabled)
    {
        _anim.SetBool("inShop", enabled);
    }

    public void SetUIForMap()
    {
        // Map and room views share the single inMap flag: true here, false in SetUIForRoom.
        _anim.SetBool("inMap", true);
    }

    public void SetUIForRoom()
    {
        _anim.SetBool("inMap", false);
    }

    public void UpdateCurrencyCounters()
    {
        _infoPanels.UpdateCounters();
    }
}
