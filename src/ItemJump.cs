/*
 * Makes a UI image hop repeatedly with DOTween while enabled. Each hop draws one random factor
 * that sets its duration, height and sideways drift, then tweens up with a shake and down with
 * another. Enabling resets the position and rotation and starts the loop; disabling ends it.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ItemJump : MonoBehaviour
{
    public float minTimeJump = 0.5f;
    public float maxTimeJump = 1f;

    public float minDistanceJump = 100f;
    public float maxDistanceJump = 300f;

    public float offset = 30f;

    Image image;
    Vector2 startPos;
    /// <summary>
    /// The loop condition of Jump, cleared in OnDisable.
    /// </summary>
    bool isOn;

    private void OnEnable()
    {

        // startPos is captured only on the first enable, so every later enable returns to that
        // same spot.
        if (image == null)
        {
            image = GetComponent<Image>();
            startPos = image.rectTransform.anchoredPosition;
        }
        image.rectTransform.anchoredPosition = startPos;
        image.rectTransform.rotation = Quaternion.identity;
        isOn = true;
        StartCoroutine("Jump");

    }

    IEnumerator Jump()
    {
        while (isOn)
        {
            // One random value drives time, height and drift together. With the defaults, 0.5
            // gives 0.75 s, 200 height and 15 drift.
            float kRandom = Random.value;
            float timeAnima = Mathf.Lerp(minTimeJump, maxTimeJump, kRandom);

            // The drift direction is a separate coin flip.
            float offsetJump = Mathf.Lerp(0, offset, kRandom) * (Random.value <= 0.5f ? -1 : 1);

            // Запрыгивание
            float timeJ = timeAnima / 2f;
            float heightJump = Mathf.Lerp(minDistanceJump, maxDistanceJump, kRandom);

            // Up
            image.rectTransform.DOAnchorPos(startPos + Vector2.right * offsetJump + Vector2.up * heightJump, timeJ, false).SetEase(Ease.OutCirc);
            image.rectTransform.DOShakeRotation(timeJ, new Vector3(30, 30, 45), 1, 90f, false);

            yield return new WaitForSeconds(timeJ);

            // DOWN
            image.rectTransform.DOAnchorPos(startPos + Vector2.right * offsetJump * 2f, timeJ, false).SetEase(Ease.InCirc);
            image.rectTransform.DOShakeRotation(timeJ, new Vector3(20, 20, 45), 1, 90f, false);

            // This wait equals timeJ, so the loop cycle lasts timeAnima.
            yield return new WaitForSeconds(timeAnima - timeJ);
        }
    }

    private void OnDisable()
    {
        isOn = false;
        StopCoroutine("Jump");
    }
}
