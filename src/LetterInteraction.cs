/*
 * A touchable letter that highlights itself and reports its serialized letterID through
 * onClickedLetter, if a handler is set.
 */
using System;
using UnityEngine;

public class LetterInteraction : InteractOnTouch
{
    [SerializeField] private int letterID;
    [SerializeField] private Animator animator;

    public Action<int> onClickedLetter;

    protected override void OnTouch()
    {
        animator.SetTrigger("highlight");
        if (onClickedLetter != null)
            onClickedLetter(letterID);
    }
}
