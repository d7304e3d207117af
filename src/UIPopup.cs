/*
 * Runs a two-button popup. Start wires the submit and cancel listeners. Either click hides every
 * child widget with a colour tween, schedules the object's destruction, and passes SUBMIT or
 * CANCEL to the delegate given through SetClickDelegate. Destruction happens in a coroutine, so
 * the delegate still runs while the popup exists. Without a delegate only a warning is logged, and
 * OnDestroy unhooks the listeners.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Interaction/Ex/Popup")]
public class UIPopup : MonoBehaviour
{
    public UIEventListener submitButton;
    public UIEventListener cancelButton;
    public UILocalize titleLabelKey;//title
    public UILocalize explanationLabelKey;//content
    
    public UILabel titleLabel;
    public UILabel explanationLabel;

    public UILocalize submitLabelKey;
    public UILocalize cancelLabelKey;

    public UILabel submitLabel;
    public UILabel cancelLabel;

    public bool enableCancel = true;

    /// <summary>
    /// Result callback, which stays null until SetClickDelegate is called.
    /// </summary>
    ClickDelegate _popupDelegate;

    // Use this for initialization
    void Start()
    {
        // The null checks let a popup leave out either button.
        if (submitButton)
        {
            submitButton.onClick = onSubmitClicked;
        }

        if (cancelButton)
        {
            cancelButton.onClick = onCancelClicked;
        }

        print(DataManager.Instance.myWool.Value);
    }

    void OnDestroy()
    {
        if (submitButton)
            submitButton.onClick = null;
        if (enableCancel && cancelButton)
        {
            cancelButton.onClick = null;
        }
        submitButton = null;
        cancelButton = null;
        titleLabelKey = null;
        explanationLabelKey = null;
        submitLabelKey = null;
        cancelLabelKey = null;
    }

    public void SetClickDelegate(ClickDelegate del)
    {
        _popupDelegate = del;
    }

    private void onSubmitClicked(GameObject go)
    {
        animateDestroy();
        callDelegte(UIPopupState.SUBMIT);
    }
    
    private void onCancelClicked(GameObject go)
    {
        animateDestroy();
        callDelegte(UIPopupState.CANCEL);
    }

    private void animateDestroy()
    {
        // Covers every widget under the popup, including the button labels, so the whole popup
        // becomes transparent together.
        UIWidget[] widgets = this.GetComponentsInChildren<UIWidget>();
        Color c = new Color(1,1,1,0);
        // The tween duration and the destruction wait share this value so they end together; at 0
        // nothing visibly fades.
        float animateTime = 0;
        foreach(UIWidget w in widgets)
        {
            TweenColor t = TweenColor.Begin(w.gameObject, animateTime, c);
            t.method = UITweener.Method.EaseOut;
            t.Play(true);
        }
        
        StartCoroutine(OnAnimateDestroyFinished(animateTime));
    }
    
    private IEnumerator OnAnimateDestroyFinished(float time)
    {
        // Waiting before Destroy lets the tweens run for the same duration before the object is
        // removed.
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }

    private void callDelegte(UIPopupState state)
    {
        if (_popupDelegate != null)
        {
            _popupDelegate(state);
        }
        else
        {
            Debug.LogWarning("you need set Delegate");
        }
    }
}
