/*
 * Turns pointer gestures on the attached Image into reactive values: a press records where and
 * when it started, each drag updates the current position, the offset from the press and the
 * elapsed time, and a release publishes the total offset and the gesture's duration.
 */
#pragma warning disable CS0168

using UnityEngine;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchPad : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler {
    Image image;

    public Vector3ReactiveProperty downPointV3;
    public Vector3ReactiveProperty upPointV3;
    public Vector3ReactiveProperty pointV3;

    public Vector3ReactiveProperty deltaDragV3;
    public Vector3ReactiveProperty deltaV3;
    public FloatReactiveProperty timeDrag;
    public float timeDeltaDrag;

    void Awake() {
        this.image = GetComponent<Image>();

        // Press time shared by all three subscriptions, so timings count from the latest press; a
        // press at 2.0 s and a release at 3.5 s gives timeDrag 1.5.
        float tDown = 0;
        this.image.OnPointerDownAsObservable().Subscribe(_ => {
            downPointV3.Value = Input.mousePosition;
            tDown = Time.time;
            this.timeDeltaDrag = 0;
        });
        this.image.OnDragAsObservable().Subscribe(_ => {
            this.pointV3.Value = Input.mousePosition;
            // Offset from the press point: a press at (100,50) and a drag to (130,40) gives
            // (30,-10,0).
            this.deltaDragV3.Value = this.pointV3.Value - downPointV3.Value;
            this.timeDeltaDrag = Time.time - tDown;
        });
        this.image.OnPointerUpAsObservable().Subscribe(_ => {
            upPointV3.Value = Input.mousePosition;
            this.deltaV3.Value = upPointV3.Value - downPointV3.Value;
            this.timeDrag.Value = Time.time - tDown;
            this.timeDeltaDrag = 0;
        });
    }
    /// <summary>
    /// Empty; the subscriptions in Awake do the work.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) {
    }

    public void OnDrag(PointerEventData data) {
    }

    public void OnPointerUp(PointerEventData eventData) {
    }
}
