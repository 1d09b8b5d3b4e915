/*
 * A letter puzzle that frees a throwing star when letters are pressed in a set order. Each
 * LetterInteraction reports its ID through the callback wired in Start. Every press plays a note.
 * A correct press removes the head of a queue of expected IDs, and a wrong one refills the queue.
 * Emptying the queue wakes the Interactible, enables the star's hidden object and reports the
 * secret. If the item is already unlocked, the star object is destroyed at start and presses only
 * play notes.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractionHiddenThrowingStar : Interaction
{
    [SerializeField] private ItemCodeName _itemCodeName;
    [SerializeField] private Interactible _interactible;
    [SerializeField] private WeaponHiddenObject throwingStarHiddenObject;
    [SerializeField] private SpriteRenderer throwingStarImage;

    [SerializeField] private LetterInteraction[] letters;

    private bool unlocked;
    private AudioManager audioManager;

    private Queue<int> order = new Queue<int>();

    void Start()
    {
        audioManager = Singleton<AudioManager>.Instance;

        for (int i = 0; i < letters.Length; i++)
        {
            // Assigning, rather than adding, replaces any handler a letter already held.
            letters[i].onClickedLetter = ClickedLetter;
        }

        if (Singleton<GameController>.Instance.itemsLockedData.IsUnlocked((int)_itemCodeName, false))
        {
            Destroy(throwingStarHiddenObject.gameObject);
        }
        else
        {
            // While locked, the star is disabled and ignores input.
            throwingStarHiddenObject.enabled = false;
            throwingStarHiddenObject.lockInput = true;
            ResetButtonOrder();
        }
    }

    private void ResetButtonOrder()
    {
        order.Clear();
        // The expected sequence is IDs 0, 1, 2, 2, 6, matched against each letter's serialized
        // letterID, not its array index.
        order.Enqueue(0);
        order.Enqueue(1);
        order.Enqueue(2);
        order.Enqueue(2);
        order.Enqueue(6);
    }

    public void ClickedLetter(int letterID)
    {
        PlaySFXForLetterID(letterID);

        // A destroyed Unity object compares equal to null, so after the destroy in Start only the
        // sound plays.
        if (throwingStarHiddenObject == null) return;

        if (order.Count > 0 && order.Peek() == letterID)
        {
            order.Dequeue();
            // When the queue is empty, a later press falls into the reset branch and the sequence
            // can be completed again; unlocked stops the reward from firing twice.
            if (order.Count == 0 && !unlocked)
            {
                unlocked = true;
                _interactible.WakeUp();
                throwingStarImage.sortingLayerName = "fg";
                throwingStarHiddenObject.enabled = true;
                throwingStarHiddenObject.lockInput = false;
                audioManager.PlaySFXClip(AudioManager.UNLOCK_INTERACTION, false, 1f);

                Singleton<GameController>.Instance.SecretUncoveredAtTransform(throwingStarHiddenObject.transform);
            }
        }
        else
        {
            // The wrong press is not counted as a first step. For example, pressing 0, 1, 0 resets
            // the queue, and the next press must be 0 again.
            ResetButtonOrder();
        }
    }

    private void PlaySFXForLetterID(int letterID)
    {
        // IDs 0 to 6 map to the notes C to B; any other ID plays nothing.
        switch (letterID)
        {
            case 0:
                audioManager.PlaySFXClip(AudioManager.MAJOR_C, false, 1f);
                break;
            case 1:
                audioManager.PlaySFXClip(AudioManager.MAJOR_D, false, 1f);
                break;
            case 2:
                audioManager.PlaySFXClip(AudioManager.MAJOR_E, false, 1f);
                break;
            case 3:
                audioManager.PlaySFXClip(AudioManager.MAJOR_F, false, 1f);
                break;
            case 4:
                audioManager.PlaySFXClip(AudioManager.MAJOR_G, false, 1f);
                break;
            case 5:
                audioManager.PlaySFXClip(AudioManager.MAJOR_A, false, 1f);
                break;
            case 6:
                audioManager.PlaySFXClip(AudioManager.MAJOR_B, false, 1f);
                break;
        }
    }
}
