/*
 * Popup where the player spends currency to speed up heart collection for the current bunny or to
 * finish it at once. BeforeShow refreshes the hearts progress and works out the finish price each
 * time the panel opens. The click handlers charge through GameController.Pay and act only when it
 * returns true. The half and full speedups spawn a ray whose callback starts a hearts boost.
 * Finishing adds the missing hearts and hides the panel, and a flag blocks repeat payments until
 * AfterHide clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EggSpeedupPanel : PopupDialog
{
    [SerializeField]
    private int _halfBonusCost = 0;
    [SerializeField]
    private int _fullBonusCost = 0;
    [SerializeField]
    private TMP_Text _heartsText = null;
    [SerializeField]
    private ProgressBar _heartsProgressBar = null;
    [SerializeField]
    private TMP_Text _halfAnHourButtonCostText = null;
    [SerializeField]
    private TMP_Text _oneHourButtonCostText = null;
    [SerializeField]
    private Button _halfAnHourButton = null;
    [SerializeField]
    private Button _oneHourButton = null;
    [SerializeField]
    private Button _finishButton = null;
    [SerializeField]
    private TMP_Text _finishCostText = null;

    /// <summary>
    /// Finish price captured in BeforeShow, so OnFinishClick charges exactly the amount shown on
    /// the label.
    /// </summary>
    private int mCurrentFinishCost;

    [SerializeField]
    private RayItem rayPrefab = null;

    private GameController gameController;

    /// <summary>
    /// Set on a successful finish payment so rapid extra clicks before the hide cannot pay twice;
    /// AfterHide clears it.
    /// </summary>
    private bool finishingBunny = false;

    protected override void OnStart()
    {
        _halfAnHourButton.onClick.AddListener(OnHalfAnHourClick);
        _oneHourButton.onClick.AddListener(OnOneHourClick);
        _finishButton.onClick.AddListener(OnFinishClick);
    }

    protected override void BeforeShow()
    {
        // Fetched lazily on first show; the click handlers rely on BeforeShow having run first to
        // set it.
        if (gameController == null)
        {
            gameController = Singleton<GameController>.Instance;
        }

        _halfAnHourButtonCostText.text = _halfBonusCost.ToString();
        _oneHourButtonCostText.text = _fullBonusCost.ToString();

        //update data
        if (gameController.currentBunny == null)
        {
            // With no bunny there is nothing to finish, so the finish button is hidden and
            // mCurrentFinishCost keeps its last value.
            _finishButton.gameObject.SetActive(false);
            _heartsProgressBar.SetValue(0);
            _heartsText.text = "vacant";
        }
        else
        {
            _finishButton.gameObject.SetActive(true);

            float totalHearts = gameController.GetTotalHeartsFromBunny(gameController.currentBunny);
            // Float division because totalHearts is a float, for example 30 collected of 120 gives
            // 0.25.
            float currentProgress = gameController.currentBunnyCollectedHearts / totalHearts;
            _heartsProgressBar.SetValue(currentProgress);
            _heartsText.text = string.Format("{0}/{1}", gameController.currentBunnyCollectedHearts, totalHearts);

            // The remaining share of the feet reward plus 30 percent, for example a reward of 20
            // at progress 0.25 gives 20 * 0.75 * 1.3 = 19.5, rounded up to 20.
            float remainingCost = gameController.GetFeetRewardFromBunny(gameController.currentBunny) * (1.0f - currentProgress) * 1.3f;
            // Max keeps the price at least 1 even when progress reaches 1 and the formula gives 0.
            mCurrentFinishCost = Mathf.Max(1, Mathf.CeilToInt(remainingCost));
            _finishCostText.text = mCurrentFinishCost.ToString();
        }
    }

    private void OnHalfAnHourClick()
    {
        if (gameController.Pay(_halfBonusCost))
        {
            // 60 is passed as the boost time that ActivateHeartsBoost receives once the ray calls
            // back; the one-hour button passes 160.
            ShootRay(_halfAnHourButton.transform.position, 60);
        }
    }

    private void OnOneHourClick()
    {
        if (gameController.Pay(_fullBonusCost))
        {
            ShootRay(_oneHourButton.transform.position, 160);
        }
    }

    private void OnFinishClick()
    {
        if (!finishingBunny && gameController.Pay(mCurrentFinishCost))
        {
            finishingBunny = true;
            // Adds exactly the hearts still missing, total minus collected, so the bunny reaches
            // its full heart count.
            gameController.ChangeHearts(gameController.GetTotalHeartsFromBunny(gameController.currentBunny) - gameController.currentBunnyCollectedHearts);
            Hide();
        }
    }

    private void ShootRay(Vector2 position, float boostTime)
    {
        RayItem ray = Instantiate(rayPrefab, position, Quaternion.identity);
        // The boost is not applied at payment time; it runs only when the ray invokes the callback
        // given to Init.
        ray.Init(() => gameController.ActivateHeartsBoost(boostTime));
    }

    /// <summary>
    /// Affects only the two speedup buttons; the finish button keeps its state.
    /// </summary>
    public void SetSpeedUpButtonsActive(bool active)
    {
        _halfAnHourButton.interactable = active;
        _oneHourButton.interactable = active;
    }

    public GameObject GetFinishNowButtonGO()
    {
        return _finishButton.gameObject;
    }

    protected override void AfterHide()
    {
        finishingBunny = false;
    }
}
