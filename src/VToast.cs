/*
 * Shows messages published on the static showEvent as a fading toast. Each enabled instance
 * subscribes until it is disabled, and Show sets the text, fades in, and fades out after showTime
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using UniRx.Triggers;
using DG.Tweening;

public class VToast : MonoBehaviour
{
    public static Subject<string> showEvent = new Subject<string>();
    CompositeDisposable disTimer = null;
    public float showTime = 1;
    public CanvasGroup canvasGroup;
    public Text uiText;

    float animaTime = 0.2f;

    void OnEnable()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponentInChildren<CanvasGroup>();
        }
        canvasGroup.alpha = 0;
        canvasGroup.gameObject.SetActive(true);
        if (disTimer == null)
        {
            disTimer = new CompositeDisposable();
        }
        if (uiText == null)
        {
            uiText = GetComponentInChildren<Text>();
        }
        showEvent.TakeUntilDisable(this).Subscribe(Show);
    }

    void Show(string msg)
    {
        // Cancels the previous message's pending fade-out, so a new message stays for the full
        // showTime. For example, messages sent at 0 s and at 0.5 s fade out at 1.5 s.
        disTimer.Clear();

        uiText.text = msg;
        canvasGroup.DOFade(1, animaTime);


        Observable.Timer(TimeSpan.FromSeconds(showTime)).TakeUntilDisable(this).Subscribe(_ =>
        {
            canvasGroup.DOFade(0, animaTime);
        }).AddTo(disTimer);
    }
}
