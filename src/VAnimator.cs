/*
 * Plays a sprite frame sequence on a UI Image, holding each frame for a random time between its
 * timeMin and timeMax. OnEnable resets to the first frame and starts playback. PlayAnima shows the
 * current frame, then schedules a timer that advances the frame and calls PlayAnima again. Every
 * timer and tween goes into the shared CompositeDisposable, so StopAnima, called on disable,
 * cancels whatever step is pending.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

public class VAnimator : MonoBehaviour
{

    public bool isBadCutSize;
    public int loopCount;

    [HideInInspector]
    public Image image;

    public List<Frame> frameList;
    [HideInInspector]
    public int currentFrame;
    [HideInInspector]
    public int currentLoopCount;

    private CompositeDisposable dis;

    [Serializable]
    public class Frame
    {
        public Sprite sprite;
        public float timeMin;
        public float timeMax;
    }

    private void OnEnable()
    {
        dis = new CompositeDisposable();
        if (image == null)
        {
            image = GetComponent<Image>();
        }

        currentFrame = 0;
        currentLoopCount = 0;

        // Resets alpha, since a finished run leaves the image faded to 0.
        image.color = Color.white;

        PlayAnima();
    }

    void OnDisable()
    {
        StopAnima();
    }

    /// <summary>
    /// Остановить плей анимации
    /// </summary>
    public void StopAnima()
    {
        dis.Clear();
    }

    /// <summary>
    /// Запустить плей анимации, если её не было - просто плей с первого кадра
    /// </summary>
    public void PlayAnima()
    {
        image.sprite = frameList[currentFrame].sprite;

        if (isBadCutSize)
        {
            image.SetNativeSize();
        }
        Observable.Timer(TimeSpan.FromSeconds(UnityEngine.Random.Range(frameList[currentFrame].timeMin, frameList[currentFrame].timeMax))).Subscribe(_ =>
        {
            currentFrame++;
            if (currentFrame >= frameList.Count)
            {
                currentFrame = 0;
                currentLoopCount++;
                // A loopCount of 0 loops forever. Otherwise, e.g. with 3 frames and loopCount 2,
                // the sixth timer fades the image out over 0.2 s and then deactivates the object,
                // which stops playback through OnDisable.
                if (loopCount != 0 && currentLoopCount >= loopCount)
                {
                    var fade = image.DOFade(0, 0.2f);
                    Disposable.Create(() => fade.Kill()).AddTo(dis);

                    Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(__ =>
                    {
                        gameObject.SetActive(false);
                    }).AddTo(dis);
                    return;
                }
            }

            PlayAnima();
        }).AddTo(dis);
    }
}
