using TMPro;
using UnityEngine;

/// <summary>
/// The feet and hearts counters; each change since the last update is handed to its "+N" notice.
/// </summary>
public class InfoPanels : MonoBehaviour
{
    [SerializeField]
    private TMP_Text feetText = null;
    [SerializeField]
    private InfoValueNotification feetNotification = null;
    [SerializeField]
    private TMP_Text heartsText = null;
    [SerializeField]
    private InfoValueNotification heartsNotification = null;

    private bool countersShown;
    private int shownFeet;
    private int shownHearts;

    /// <summary>
    /// The first update only sets the counters, so the starting amounts are not announced as
    /// changes.
    /// </summary>
    public void UpdateCounters()
    {
        GameController gameController = Singleton<GameController>.Instance;

        int feet = gameController.gameDataSerializer.GetData().feet;
        int hearts = gameController.currentBunnyCollectedHearts;

        if (countersShown)
        {
            feetNotification.NotifyChange(feet - shownFeet, feet);
            heartsNotification.NotifyChange(hearts - shownHearts, hearts);
        }

        countersShown = true;
        shownFeet = feet;
        shownHearts = hearts;

        feetText.text = feet.ToString();
        heartsText.text = hearts.ToString();
    }
}
