/*
 * Switches between the menu, item-choice and game screens by showing and fading CanvasGroups. It
 * routes button presses to a tap sound, preference toggles, external links and image sharing, and
 * maps Escape to going back or quitting. Start wires each choice button to btnChoose with its
 * index. btnChoose, showChoose and Update read game, which only init assigns, so init must run
 * before them. Choosing an open item goes to the game screen; a closed one opens game.rxPopup
 * instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;

public class UI : MonoBehaviour {
    private Game game;

    [Header("Экраны")]
    public CanvasGroup menuCanvasGroup;
    public CanvasGroup chooseCanvasGroup;
    public CanvasGroup gameCanvasGroup;

    [Header("Share")]
    public CanvasGroup shareCanvasGroup;
    public RectTransform shareRect;

    [Header("Выбор итема")]
    public List<Button> btnChooseL;
    public int choose;

    [Header("Ссылки")]
    public string urlMoreGames;
    public string urlPolicy;

    private CompositeDisposable adsDisposable;
    
    void Start () {
        adsDisposable = new CompositeDisposable ();

        for (int i = 0; i < btnChooseL.Count; i++) {
            // Copies the loop index so each closure keeps its own value; capturing i directly
            // would hand every button btnChooseL.Count.
            int ii = i;
            btnChooseL [i].OnClickAsObservable ().Subscribe (_ => {
                btnChoose (ii);
            }).AddTo (this);
        }
    }

    public void init () {
        game = Game.instance;
        showChoose ();

        rxSubscribe ();
    }

    void rxSubscribe () {
        // Holds the 5-second timer and both pointer subscriptions; pointer-up clears it,
        // cancelling a pending timer, so the button must be held for 5 seconds to mark every item
        // open.
        var cd = new CompositeDisposable ();
        if (GameObject.Find ("cheatBtn")) {
            Image cheatBtn = GameObject.Find ("cheatBtn").GetComponent<Image> ();

            cheatBtn.OnPointerDownAsObservable ().Subscribe (_ => {
                Observable.Timer (TimeSpan.FromSeconds (5)).Subscribe (__ => {
                    for (int i = 0; i < game.openItemL.Count; i++) {
                        game.openItemL [i] = true;
                    }
                }).AddTo (cd);

            }).AddTo (cd);

            cheatBtn.OnPointerUpAsObservable ().Subscribe (_ => {
                cd.Clear ();
            }).AddTo (cd);

        }
    }

    public void btnChoose (int num) {
        VSound.Tap ();

        choose = num;
        // openItemL and btnChooseL are indexed in parallel, so num must be a valid index into
        // openItemL.
        if (game.openItemL [num]) {
            applyChoose ();
            changeScreen (gameCanvasGroup, chooseCanvasGroup, 1);
        } else {

            adsDisposable.Clear ();

            game.rxPopup.init (0, 0);

        }
    }
    public void btnBack () {
        VSound.Tap ();
        changeScreen (menuCanvasGroup, gameCanvasGroup, 1);
    }
    public void btnBack2 () {
        VSound.Tap ();
        changeScreen (menuCanvasGroup, chooseCanvasGroup, 1);
    }

    /// <summary>
    /// Mode 0 swaps at once; mode 1 fades show in over 0.3 s and hide out over 0.15 s, deactivating
    /// hide only when its fade completes; any other mode does nothing.
    /// </summary>
    public void changeScreen (CanvasGroup show, CanvasGroup hide, int mode = 0) {
        if (mode == 0) {
            hide.alpha = 0f;
            show.alpha = 1f;
            hide.gameObject.SetActive (false);
            show.gameObject.SetActive (true);
        } else if (mode == 1) {
            show.alpha = 0f;
            show.gameObject.SetActive (true);
            show.DOFade (1f, 0.3f);
            hide.DOFade (0f, 0.15f).OnComplete (() => {
                hide.gameObject.SetActive (false);
            });
        }
    }

    void applyChoose () {

    }

    public void showChoose () {
        for (int i = 0; i < game.openItemL.Count; i++) {
            // Child 0 of each button is active only while its item is closed; btnChooseL needs at
            // least as many entries as openItemL.
            btnChooseL [i].transform.GetChild (0).gameObject.SetActive (!game.openItemL [i]);
        }
    }

    public void btnPlay () {
        VSound.Tap ();
        changeScreen (chooseCanvasGroup, menuCanvasGroup, 1);
    }

    public void btnMoreGames () {
        Application.OpenURL (urlMoreGames);
    }

    public void btnPolicy () {
        Application.OpenURL (urlPolicy);
    }

    public void btnSound () {
        VSound.Tap ();
        Preferences.soundEnabled.Value = !Preferences.soundEnabled.Value;
    }

    public void btnVibro () {
        VSound.Tap ();
        Preferences.vibrationEnabled.Value = !Preferences.vibrationEnabled.Value;
    }

    public void btnShare () {
        VSound.Tap ();
        string hashtag = "#bigbeep http://share.example/app";
        // Milliseconds since start with the decimal point removed, e.g. Time.time 12.3456 gives
        // "12345.6" and then "img_123456".
        string imgName = "img_" + ((Time.time * 1000f).ToString ()).Replace (".", string.Empty);
        string text = LanguageController.GetString ("iplay") + " " + LanguageController.GetString ("inapp") + " " + LanguageController.GetString ("app_name") + " " + hashtag;
        // Hides the share panel so it stays out of the capture, then shows it again two Update
        // frames later.
        shareCanvasGroup.alpha = 0f;
        GetComponent<Share> ().OnShareTextWithImage (text, imgName, shareRect);
        Observable.TimerFrame (2, FrameCountType.Update).Subscribe (_ => {
            shareCanvasGroup.alpha = 1f;
        });
    }

    public void btnSaveImage () {
        VSound.Tap ();
        // The "u" pattern yields yyyy-MM-dd HH:mm:ssZ; dropping Z and replacing colons gives a
        // file-safe name such as img_yyyy-MM-dd HH_mm_ss.png.
        string imgName = "img_" + System.DateTime.Now.ToString ("u").Replace ("Z", string.Empty).Replace (":", "_") + ".png";
        string path = "/" + LanguageController.GetString ("app_name") + "/";
        shareCanvasGroup.alpha = 0f;
        GetComponent<Share> ().OnSaveImage (path, imgName);
        Observable.TimerFrame (2, FrameCountType.Update).Subscribe (_ => {
            shareCanvasGroup.alpha = 1f;
        });
    }

    void Update () {

        if (Input.GetKeyDown (KeyCode.Escape)) {
            if (menuCanvasGroup.gameObject.activeSelf) {
                Application.Quit ();
            }
            // The alpha checks skip a screen that is still fading, so Escape acts only on a fully
            // shown screen; the three checks are independent ifs.
            if (chooseCanvasGroup.gameObject.activeSelf && chooseCanvasGroup.alpha == 1f) {
                btnBack2 ();
                game.rxPopup.gameObject.SetActive (false);
            }
            if (gameCanvasGroup.gameObject.activeSelf && gameCanvasGroup.alpha == 1f) {
                btnBack ();
            }
        }
    }
}
