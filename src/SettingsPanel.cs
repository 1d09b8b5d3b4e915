/*
 * Settings popup that shows the audio preferences on switches, opens external pages and the
 * credits, and offers a tutorial skip. OnStart loads the switch states once from
 * PlayerPrefManager, and the switch handlers write changes back. BeforeShow shows the skip button
 * only while GameController reports the tutorial as running.
 */
using UnityEngine;

public class SettingsPanel : PopupDialog
{
    [SerializeField]
    private ToggleSwitch musicSwitch = null;

    [SerializeField]
    private ToggleSwitch sfxSwitch = null;

    [SerializeField]
    private GameObject skipTutorialButtonGO = null;

    /// <summary>
    /// Set in the inspector and passed unchanged to Application.OpenURL.
    /// </summary>
    public string helpAndSupportURL;
    public string privacyURL;
    public string termsOfServicesURL;

    [SerializeField]
    private PopupDialog creditsPopup = null;

    protected override void OnStart()
    {
        PlayerPrefManager ppm = Singleton<PlayerPrefManager>.Instance;

        musicSwitch.Set(ppm.IsMusicOn(), true);
        sfxSwitch.Set(ppm.IsSoundFXOn(), true);
    }

    protected override void BeforeShow()
    {
        skipTutorialButtonGO.SetActive(Singleton<GameController>.Instance.IsOnTutorial());
    }

    public void OnSwitchedMusic(bool isOn)
    {
        Singleton<PlayerPrefManager>.Instance.SetMusic(isOn);
    }

    public void OnSwitchedSFX (bool isOn)
    {
        Singleton<PlayerPrefManager>.Instance.SetSoundFX(isOn);
    }

    public void OpenHelpAndSupport()
    {
        Application.OpenURL(helpAndSupportURL);
    }

    public void OpenPrivacy()
    {
        Application.OpenURL(privacyURL);
    }

    public void OpenTermsOfServices()
    {
        Application.OpenURL(termsOfServicesURL);
    }

    public void OpenCredits()
    {
        // A click sound plays before the credits popup opens on top of this panel.
        Singleton<AudioManager>.Instance.PlaySFXClip(AudioManager.BUTTON_PRESS, true);
        creditsPopup.Show();
    }

    public void SkipTutorial()
    {
        TutorialController tc = Singleton<TutorialController>.Instance;
        // The tutorial controller may be absent, so it is checked before skipping; the panel hides
        // either way.
        if (tc != null)
        {
            tc.Skip();
        }
        Hide();
    }
}
