/*
 * One room entry on the map: Init wires its click to report the room's scene name through
 * onButtonClicked, and the other methods switch its locked look, unlock animation and coming-soon
 * text.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RoomButton : MonoBehaviour
{
    public RoomCodeName roomCodeName;

    public Action<string> onButtonClicked;

    public TMP_Text roomNameText;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Image roomIsometricImage;

    [SerializeField]
    private RoomUnlockAnimation unlockAnimation;

    [SerializeField]
    private GameObject comingSoonTextGO;

    private AudioManager audioManager;

    public void Init(RoomInfo roomInfo)
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }

        // Clearing first keeps repeated Init calls from stacking listeners.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            var controller = Singleton<GameController>.Instance;

            // Clicks on a locked room do nothing. The check runs at click time, so a room bought
            // after Init becomes enterable.
            if (controller.roomsLockedData.IsUnlocked((int)roomCodeName, false))
            {
                onButtonClicked?.Invoke(roomInfo.sceneName);
            }
        });

        audioManager = Singleton<AudioManager>.Instance;
    }

    public void SetLockedState(bool locked)
    {
        unlockAnimation.gameObject.SetActive(locked);
        // Locked rooms are darkened to black at 80% alpha, the same colour RoomUnlockAnimation
        // fades from.
        roomIsometricImage.color = locked ? new Color(0, 0, 0, 0.8f) : Color.white;
    }

    public void StartRoomUnlockingAnimation()
    {
        // audioManager is set in Init, which must run first.
        audioManager.PlaySFXClip(AudioManager.CHOIR_SOUND, false, 1f);
        audioManager.PlaySFXClip(AudioManager.CHAIN_UNLOCKING, false, 1f);

        unlockAnimation.PlayAnimation();
    }

    public void SetComingSoonTextEnabled(bool enable)
    {
        comingSoonTextGO.SetActive(enable);
    }
}
