/*
 * Popup that presents a newly found weapon. StartItemAnimation fills the UI from the weapon,
 * places its image at the item's scene position converted into canvas space, starts a choir sound,
 * shows the dialog and runs the Animation coroutine. The coroutine flies the image to a fixed spot
 * while clearing its rotation, then reveals a spinning glow and fires the animator's show trigger.
 * Hiding stops the glow and the sound, fires the close trigger and hands the weapon and its stored
 * position to GameController.UseWeapon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemAnimation : PopupDialog
{
    [SerializeField]
    private TMP_Text itemNameText = null;
    [SerializeField]
    private Image itemImage = null;
    [SerializeField]
    private Button closeButton = null;
    [SerializeField]
    private TMP_Text closeButtonText = null;
    [SerializeField]
    private Animator anim = null;
    [SerializeField]
    private ParticleSystem smokeExplosionPS = null;
    [SerializeField]
    private GameObject glowGO = null;

    private AudioSource choirAudioSource = null;

    private GameController gameController = null;
    private Weapon item = null;
    private Vector3 itemWorldPosition;

    /// <summary>
    /// One entry is picked at random as the close button label each time an item is shown.
    /// </summary>
    string[] button_texts = new string[]
    {
            "Dope", "Rad", "Sweet", "OK", "Done", "Aight"
    };

    protected override void OnStart()
    {
        glowGO.SetActive(false);
    }
    public void StartItemAnimation(Vector3 itemWorldPosition, Vector3 itemEulerAngles, Weapon newItem)
    {
        item = newItem;

        this.itemWorldPosition = itemWorldPosition;

        //play sound
        choirAudioSource = Singleton<AudioManager>.Instance.CreateAudioSourceWithSFXClip(AudioManager.CHOIR_SOUND);
        // The sound is optional; playback here and cleanup in BeforeHide are both skipped when no
        // source was created.
        if (choirAudioSource != null)
        {
            choirAudioSource.Play();
        }

        itemImage.sprite = newItem.sprite;
        closeButton.gameObject.SetActive(false);
        itemNameText.text = newItem.name;
        itemNameText.gameObject.SetActive(false);
        itemImage.transform.eulerAngles = itemEulerAngles;
        // Converts the item's world position into the parent canvas's local space, so the image
        // starts where the item appeared in the scene.
        itemImage.rectTransform.anchoredPosition = GetComponentInParent<Canvas>().transform.InverseTransformPoint(itemWorldPosition);

        // Random.Range with int arguments excludes the upper bound, so every label can be picked
        // and the index stays in range.
        closeButtonText.text = button_texts[Random.Range(0, button_texts.Length)];

        Show();

        StartCoroutine(Animation());
    }


    private IEnumerator Animation()
    {
        smokeExplosionPS.Play();

        GameObject itemGO = itemImage.gameObject;

        // Moves to local (0, 91, 0) over one second, the same length as the wait below, so the
        // glow appears when the motion ends.
        iTween.MoveTo(itemGO, iTween.Hash("position", Vector3.up * 91.0f, "time", 1.0f, "islocal", true));
        iTween.RotateTo(itemGO, iTween.Hash("rotation", Vector3.zero, "time", 1.0f, "islocal", true));

        yield return new WaitForSeconds(1.0f);

        //setup glow
        glowGO.SetActive(true);
        // iTween RotateBy counts in whole turns, so this spins the glow one full turn every 4
        // seconds, looping linearly.
        iTween.RotateBy(glowGO, iTween.Hash("z", 1f, "time", 4f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));

        anim.SetTrigger("show");
    }

    public void OnPressedShare()
    {
        // Uses the displayed name text as the item name in both the share message and the logged
        // event.
        Singleton<SocialManager>.Instance.ShareScreenshot("I found a " + itemNameText.text + "!");
        Singleton<FacebookManager>.Instance.Log("fb_click_share_item", 1, new Dictionary<string, object>() { { "fb_item", itemNameText.text } });
    }

    protected override void BeforeHide()
    {
        // Stops the looping rotation before deactivating the glow, so the tween does not keep
        // running on it.
        iTween.Stop(glowGO);
        glowGO.SetActive(false);

        if (choirAudioSource != null)
        {
            Singleton<AudioManager>.Instance.DestroySFXAudioSource(choirAudioSource);
        }

        anim.SetTrigger("close");

        if (gameController == null)
        {
            gameController = Singleton<GameController>.Instance;
        }

        // The weapon is used when the popup closes, at the world position stored in
        // StartItemAnimation.
        gameController.UseWeapon(item, itemWorldPosition);
    }
}
