/*
 * Animates a UI Image between inspector-defined states of anchored position, scale and color,
 * driven by the reactive state index. On enable the component subscribes to state, and each new
 * value runs Animation, which tweens toward that state and shows or hides the object by its active
 * flag. The static SetState and SetDefault look up loaded animators by nameAnimator, so other code
 * can switch groups of UI elements by name without holding references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class VUIAnimator : MonoBehaviour
{

    /// <summary>
    /// Время подразумеваемо по умолчанию
    /// </summary>
    public static float TIME_DEFAULT = 0.5f;

    [Serializable]
    public struct State
    {
        [SerializeField]
        public float time; // время полного перехода из одного состояния в другое
        public Vector2 pos; // состояния позиций
        public Vector3 scale; // состояния масштаба
        public Color color; // состояния цветов
        public Ease ease; // если нужна плавность при переходу в состояние
        public bool active; // включать ли обьект
        [HideInInspector]
        public Vector3 posWorld;

        public State(float time, Vector2 pos, Vector3 scale, Color color, Ease ease, bool active, Vector3 posWorld)
        {
            this.time = time;
            this.pos = pos;
            this.scale = scale;
            this.color = color;
            this.ease = ease;
            this.active = active;
            this.posWorld = posWorld;
        }
    }

    public string nameAnimator; // имя аниматора
    public List<State> stateList; // состояния, обязательно должно быть больше 0, по умолчанию state = 0
    [HideInInspector]
    public IntReactiveProperty state;

    [HideInInspector]
    public Image image;
    [HideInInspector]
    public RectTransform rectTrans;

    public Tween posTween;
    public Tween scaleTween;
    public Tween colorTween;

    public bool isScene = true;

    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
            rectTrans = image.rectTransform;
            // Runs only on the first Init, while image is still unset.
            state.SetValueAndForceNotify(0);
            // isScene is false when the object's scene has no name, and SetState skips such
            // animators.
            isScene = !(gameObject.scene.name == null);
        }


        // ReactiveProperty emits its current value on subscribe, so Animation runs at once. The
        // subscription ends on disable, so re-enabling does not stack subscriptions.
        state.TakeUntilDisable(gameObject).Subscribe(Animation).AddTo(this);
    }

    public void Animation(int x)
    {
        // Activation happens before tweening so the object is visible during the transition.
        // Hiding waits for the position tween to finish.
        if (stateList.Count > state.Value && stateList[state.Value].active == true)
        {
            gameObject.SetActive(true);
        }

        // Running tweens are killed before new ones start on the same properties.
        if (posTween != null && posTween.IsPlaying())
            posTween.Kill();
        if (scaleTween != null && scaleTween.IsPlaying())
            scaleTween.Kill();
        if (colorTween != null && colorTween.IsPlaying())
            colorTween.Kill();

        // An index past the end of stateList falls back to the default ease and TIME_DEFAULT, and
        // no new tweens start.
        var ease = stateList.Count <= x ? DOTween.defaultEaseType : stateList[x].ease;
        var time = stateList.Count <= x ? TIME_DEFAULT : stateList[x].time;

        if (stateList.Count > x)
        {
            // A position of (-1,-1), a scale of (-1,-1,-1) and default Color, which is transparent
            // black, mark a property that the state leaves unchanged.
            if (stateList[x].pos != Vector2.one * -1)
                posTween = rectTrans.DOAnchorPos(stateList[x].pos, time).SetEase(ease);
        }
        if (stateList.Count > x)
        {
            if (stateList[x].scale != Vector3.one * -1)
                scaleTween = rectTrans.DOScale(stateList[x].scale, time).SetEase(ease);
        }
        if (stateList.Count > x)
        {
            if (stateList[x].color != default(Color))
                colorTween = image.DOColor(stateList[x].color, time).SetEase(ease);
        }


        if (posTween != null)
        {
            posTween.OnComplete(() =>
            {
                // The check reads state.Value at completion rather than x, and deactivation
                // happens only in play mode.
                if (stateList.Count > state.Value && stateList[state.Value].active == false && Application.isPlaying)
                {
                    gameObject.SetActive(false);
                }
            });
        }
    }

    public static void SetState(string nameAnimator, int stateAnimator)
    {
        // FindObjectsOfTypeAll also returns inactive objects, which is why each match is activated
        // before its state changes.
        var list = Resources.FindObjectsOfTypeAll<VUIAnimator>().Where(x => x.isScene == true).ToList();
        var findList = list.FindAll(x => x.nameAnimator == nameAnimator);
        foreach (var item in findList)
        {
            item.gameObject.SetActive(true);
            item.state.Value = stateAnimator;

        }
    }

    public static void SetDefault(string nameAnim)
    {

        // Unlike SetState, this does not filter on isScene. State 0 is applied instantly, then
        // state is set to 0, which also runs Animation toward the same values if the state was not
        // already 0.
        var list = Resources.FindObjectsOfTypeAll<VUIAnimator>().Where(x => x.nameAnimator == nameAnim && x.stateList.Count > 0).ToList();
        foreach (var item in list)
        {
            var image = item.GetComponent<Image>();
            image.rectTransform.anchoredPosition = item.stateList[0].pos;
            image.rectTransform.localScale = item.stateList[0].scale;
            image.color = item.stateList[0].color;
            item.state.Value = 0;
        }
    }
}
