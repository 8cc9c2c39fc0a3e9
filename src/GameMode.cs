/*
 * Runs one game screen. It uses game.choose to decide which panels show, records the microphone
 * while the record image is held, and draws a zigzag waveform from the measured loudness. A press
 * that is long and loud enough leads to a result that shows either a play button or a phrase.
 * Start builds sound buttons for every group and toy from the GroupContent lists, and sets their
 * lock icons from PlayerPrefs flags and isOldPlayer. OnEnable creates the dis, disBtn and
 * adsDisposable stacks, and OnDisable empties them, while the button subscriptions made in Start
 * are tied to the component itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;
using DG.Tweening;
using System;

public class GameMode : MonoBehaviour
{
    /// <summary>
    /// choose selects the mode: 0 and 1 use the record flow with humanAnimalObjM, 2 shows the sound
    /// mode, 3 shows the toys as well.
    /// </summary>
    public Game game;
    public MicrophoneInput microphone;

    [Header("UI")]
    public Image recordBtnImage;
    public Button restartBtn;
    public Button playBtn;

    [Header("Ресурсы Объекты")]
    public GameObject recordObj;
    public LineRenderer lineRend;
    public PathLine pathLine;
    public Transform pointTrans;
    /// <summary>
    /// Index 0 is shown when choose is 0, index 1 when choose is 1, and neither otherwise.
    /// </summary>
    public GameObject[] humanAnimalObjM;
    public LoadIndicator indicatorScreen;
    public GameObject resultObj;
    public List<AudioClip> animalAudioClipL;
    public Text animalText;
    public GameObject soundModeObj;

    [Header("Параметры Настройки")]
    public string ruPhrase;
    public string enPhrase;
    public List<string> phraseL;
    public int numGroup;
    /// <summary>
    /// Runs parallel to groupTransL and groupBtnL. Entry 3 is built as text phrase buttons under
    /// the first child of its panel, and the others become icon buttons.
    /// </summary>
    public List<GroupContent> groupContentL;
    public List<Transform> groupTransL;
    public Button btnIconPrefab;
    public Button btnPhrasePrefab;
    /// <summary>
    /// Index ii matches groupTransL[ii], lockCategoryList[ii] and the "category_" + ii PlayerPrefs
    /// key.
    /// </summary>
    public List<Button> groupBtnL;

    [Header("Игрушки")]
    public GameObject toysModeObj;
    public Transform toysTrans;
    public Button btnToysPrefPrefab;
    public GroupContent toysGroupContent;

    [Header("...")]
    public Sprite[] recordSprites;
    /// <summary>
    /// Set by CheckOldPlayer in Start: true once any "sound_jj_ii" key holds 1.
    /// </summary>
    public bool isOldPlayer;
    public List<bool> lockCategoryList;

    /// <summary>
    /// Lives for one enabled period: pointer, restart and play handlers plus the result timer.
    /// </summary>
    private CompositeDisposable dis; // Стек, где будет храниться подписка
    /// <summary>
    /// Holds only the waveform interval of the current press; btnUp and OnDisable clear it.
    /// </summary>
    private CompositeDisposable disBtn; // Стек, где будет храниться подписка
    private CompositeDisposable adsDisposable; // Стек, где будет храниться подписка

    Tweener tween;
    /// <summary>
    /// Seconds elapsed and peak loudness of the current press, both reset in btnDown and checked in
    /// btnUp.
    /// </summary>
    float timer;
    float max;

    private void OnEnable()
    {
        // Rebuilt on every enable so that subscriptions from an earlier enabled period are not
        // reused.
        dis = new CompositeDisposable();
        disBtn = new CompositeDisposable();
        adsDisposable = new CompositeDisposable();

        if (game.choose == 0)
        {
            humanAnimalObjM[0].SetActive(true);
            humanAnimalObjM[1].SetActive(false);
        }
        else if (game.choose == 1)
        {
            humanAnimalObjM[1].SetActive(true);
            humanAnimalObjM[0].SetActive(false);
        }
        else
        {
            humanAnimalObjM[0].SetActive(false);
            humanAnimalObjM[1].SetActive(false);
        }
        // Puts the waveform line on the UI sorting layer with order 10 so it draws among UI
        // elements.
        lineRend.sortingLayerName = "UI";
        lineRend.sortingOrder = 10;

        recordBtnImage.OnPointerDownAsObservable().Subscribe(_ =>
        {
            btnDown();
        }).AddTo(dis);

        recordBtnImage.OnPointerUpAsObservable().Subscribe(_ =>
        {
            btnUp();
        }).AddTo(dis);

        restartBtn.OnClickAsObservable().Subscribe(_ =>
        {
            game.btnBack();
        }).AddTo(dis);

        // The clip index is chosen once per enable, so every tap on play repeats the same clip.
        int randSoundIndex = UnityEngine.Random.Range(0, animalAudioClipL.Count);
        playBtn.OnClickAsObservable().Subscribe(_ =>
        {
            VSound.Play(animalAudioClipL[randSoundIndex]);
        }).AddTo(dis);

        phraseL = VLab.parseString(Application.systemLanguage == SystemLanguage.Russian ? ruPhrase : enPhrase, "|");
        int randNum = UnityEngine.Random.Range(0, phraseL.Count);
        animalText.text = phraseL[randNum];

        recordObj.SetActive(game.choose < 2);
        soundModeObj.SetActive(game.choose == 2);
        toysModeObj.SetActive(game.choose == 3);
        resultObj.SetActive(false);
        indicatorScreen.gameObject.SetActive(false);
        // Brings back the record button, which a successful btnUp hides.
        recordBtnImage.raycastTarget = true;
        recordBtnImage.gameObject.SetActive(true);
    }

    void Start()
    {
        // Must run before the buttons are built, because their lock icons and click checks read
        // isOldPlayer.
        CheckOldPlayer();

        // Phrases for group 3 are read by the clip index ii, so there must be at least as many
        // phrases as group 3 has clips.
        List<string> phrases = VLab.parseString(Application.systemLanguage == SystemLanguage.Russian ? groupContentL[3].ruPhrase : groupContentL[3].enPhrase, "|");

        for (int jj = 0; jj < groupContentL.Count; jj++)
        {
            for (int ii = 0; ii < groupContentL[jj].clipL.Count; ii++)
            {
                if (jj != 3)
                {
                    Button btn = Instantiate(btnIconPrefab);
                    btn.transform.SetParent(groupTransL[jj]);
                    btn.transform.localScale = Vector3.one;
                    btn.transform.findChildObj("icon").GetComponent<Image>().sprite = groupContentL[jj].spriteL[ii];

                    BtnClickAndLock(btn, jj, ii);
                }
                else
                {
                    Button btn = Instantiate(btnPhrasePrefab);
                    btn.transform.SetParent(groupTransL[jj].GetChild(0));
                    btn.transform.localScale = Vector3.one;
                    btn.GetComponentInChildren<Text>().text = phrases[ii];

                    BtnClickAndLock(btn, jj, ii);
                }
            }
        }

        for (int ii = 0; ii < groupBtnL.Count; ii++)
        {
            // A local copy per iteration, so each click closure keeps its own index.
            int iii = ii;
            // The lock shows when the category is marked locked, has no "category_i" = 1 flag, and
            // the player is not an old player.
            groupBtnL[iii].transform.findChildObj("lock").SetActive(lockCategoryList[iii] && PlayerPrefs.GetInt("category_" + iii) == 0 && !isOldPlayer);
            groupBtnL[iii].OnClickAsObservable().Subscribe(_ =>
            {
                VSound.Tap();
                if (!lockCategoryList[iii] || PlayerPrefs.GetInt("category_" + iii) == 1 || isOldPlayer)
                {
                    btnGroup(iii);
                }
                else
                {
                    // Clears earlier listeners so a reward unlocks only the category tapped last.
                    Constant.instance.videoRewarded.RemoveAllListeners();
                    Constant.instance.videoRewarded.AddListener(() =>
                    {
                        // The reward stores the unlock and refreshes the icon. The group opens on
                        // the next tap, not right away.
                        PlayerPrefs.SetInt("category_" + iii, 1);
                        groupBtnL[iii].transform.findChildObj("lock").SetActive(lockCategoryList[iii] && PlayerPrefs.GetInt("category_" + iii) == 0 && !isOldPlayer);
                    });
                    Constant.instance.openVideo();
                }

            }).AddTo(this);

        }
        // The first group starts as the selected tab.
        btnGroup(0);
        List<string> toysPhrase = VLab.parseString(Application.systemLanguage == SystemLanguage.Russian ? toysGroupContent.ruPhrase : toysGroupContent.enPhrase, "|");

        for (int ii = 0; ii < toysGroupContent.spriteL.Count; ii++)
        {
            int iii = ii;
            Button btn = Instantiate(btnToysPrefPrefab);
            btn.transform.SetParent(toysTrans);
            btn.transform.localScale = Vector3.one;
            btn.transform.findChildObj("icon").GetComponent<Image>().sprite = toysGroupContent.spriteL[ii];
            btn.GetComponentInChildren<Text>().text = toysPhrase[ii];
            // The toy lock shows when lockL marks it and "sound_toys_i" is not 1; toy locks ignore
            // isOldPlayer.
            btn.transform.findChildObj("lock").SetActive(toysGroupContent.lockL[iii] && PlayerPrefs.GetInt("sound_toys_" + iii) == 0);

            btn.OnClickAsObservable().Subscribe(_ =>
            {
                VSound.StopAllSounds();
                if (!toysGroupContent.lockL[iii] || PlayerPrefs.GetInt("sound_toys_" + iii) == 1)
                {
                    VSound.Play(toysGroupContent.clipL[iii]);
                }
                else
                {
                    adsDisposable.Clear();
                    // A locked toy opens the popup through rxPopup.init(0, 0) instead of playing.
                    game.rxPopup.init(0, 0);
                }
            }).AddTo(this);

        }

    }

    /// <summary>
    /// Sets one group button's lock icon from lockL, its "sound_jj_ii" flag and isOldPlayer. Its
    /// click stops all sounds, then either plays clipL[ii] or opens rxPopup, depending on the same
    /// three values.
    /// </summary>
    void BtnClickAndLock(Button btn, int jj, int ii)
    {
        btn.transform.findChildObj("lock").SetActive(groupContentL[jj].lockL[ii] && PlayerPrefs.GetInt("sound_" + jj + "_" + ii) == 0 && isOldPlayer);
        btn.OnClickAsObservable().Subscribe(_ =>
        {
            VSound.StopAllSounds();
            if (!groupContentL[jj].lockL[ii] || PlayerPrefs.GetInt("sound_" + jj + "_" + ii) == 1 || !isOldPlayer)
            {
                VSound.Play(groupContentL[jj].clipL[ii]);
            }
            else
            {
                adsDisposable.Clear();
                game.rxPopup.init(0, 0);
            }
        }).AddTo(this);
    }

    /// <summary>
    /// Acts as a tab switch. It enables every group button and hides every panel, then disables the
    /// chosen button and shows its panel. ii must be valid in both lists.
    /// </summary>
    void btnGroup(int ii)
    {
        foreach (Button btn in groupBtnL)
        {
            btn.interactable = true;
        }

        foreach (Transform trans in groupTransL)
        {
            trans.gameObject.SetActive(false);
        }

        groupBtnL[ii].interactable = false;
        groupTransL[ii].gameObject.SetActive(true);
    }

    public void btnDown()
    {
        // counter is captured by the interval closure, so it carries over between ticks of one
        // press.
        int counter = 0;
        int pointCount = 50;

        timer = 0;

        max = 0;

        // RequestPermissionMicro always returns true and starts recording itself.
        if (!RequestPermissionMicro())
        {
            return;
        }
        recordBtnImage.sprite = recordSprites[1];

        microphone.Record();

        // Every 0.05 s the tick adds 0.05 to timer, keeps the peak loudness and pushes 50 new
        // points.
        Observable.Interval(TimeSpan.FromSeconds(0.05f)).Subscribe(_ =>
        {
            timer += 0.05f;
            max = Mathf.Max(max, microphone.loudness.Value);
            for (int ii = 0; ii < pointCount; ii++)
            {
                // Loudness is clamped to 0.3–15 and scaled by a random 2–5. Then a triangle
                // envelope 1 − |ii − 25| / 25 is applied, for example 1 at ii = 25, 0.4 at ii = 10
                // and 0 at ii = 0.
                float pointY = Mathf.Clamp(microphone.loudness.Value, 0.3f, 15);
                pointY *= UnityEngine.Random.Range(2f, 5f);
                pointY *= (1f - (Mathf.Abs(ii - (pointCount / 2f)) / (pointCount / 2f)));
                // counter alternates between 1 and 0. A 1 flips the point downward and a 0 keeps
                // it up, which gives a zigzag.
                counter++;
                if (counter % 2 == 0)
                {
                    counter = 0;
                }

                pointY *= counter != 0 ? -1 : 1;
                pointTrans.localPosition = new Vector3(pointTrans.localPosition.x, pointY, pointTrans.localPosition.z);
                pathLine.v3List.Add(pointTrans.transform.localPosition);
                // The first point is doubled so the list starts with two entries.
                if (pathLine.v3List.Count < 2)
                {
                    pathLine.v3List.Add(pointTrans.transform.localPosition);
                }
                // Keeps only the newest 50 points.
                if (pathLine.v3List.Count > pointCount)
                {
                    pathLine.v3List.RemoveAt(0);
                }
                // Grows the line by one position per point until it has 50.
                if (lineRend.positionCount < pointCount)
                {
                    lineRend.positionCount += 1;
                }
                for (int jj = 0; jj < lineRend.positionCount; jj++)
                {
                    // Each point shifts right by 10 units times its distance from the newest
                    // point. The newest point sits at its own x and older ones spread rightward.
                    lineRend.SetPosition(jj, pathLine.v3List[jj] + Vector3.right * 10 * (lineRend.positionCount - 1 - jj));
                }
            }
        }).AddTo(disBtn);
    }

    public void btnUp()
    {
        // Stops the waveform ticks before the length and peak checks.
        disBtn.Clear();
        tween.Kill();

        recordBtnImage.sprite = recordSprites[0];
        microphone.StopRecord();

        // A recording counts only if it lasted more than 0.5 s of ticks and its peak loudness went
        // above 1.
        if (timer > 0.5f && max > 1f)
        {
            // The record button stays hidden until the next OnEnable.
            recordBtnImage.raycastTarget = false;
            recordBtnImage.gameObject.SetActive(false);
            lineRend.positionCount = 1;

            indicatorScreen.gameObject.SetActive(true);

            // After a 2 s loading indicator, the result opens: choose 0 shows the play button,
            // choose 1 shows the phrase panel, and other values change neither.
            Observable.Timer(TimeSpan.FromSeconds(2f)).Subscribe(_ =>
            {
                indicatorScreen.gameObject.SetActive(false);
                recordObj.SetActive(false);

                resultObj.SetActive(true);
                if (game.choose == 0)
                {
                    playBtn.gameObject.SetActive(true);
                    animalText.transform.parent.gameObject.SetActive(false);
                }
                else if (game.choose == 1)
                {
                    playBtn.gameObject.SetActive(false);
                    animalText.transform.parent.gameObject.SetActive(true);
                }

            }).AddTo(dis);
        }
        else
        {
            // A short or quiet press shows the localized "record_failed" toast and allows another
            // try.
            VToast.showEvent.OnNext(LanguageController.GetString("record_failed"));
            timer = 0;
        }
    }

    /// <summary>
    /// Stops at the first stored "sound_jj_ii" = 1 found in any group.
    /// </summary>
    void CheckOldPlayer()
    {
        isOldPlayer = false;
        for (int jj = 0; jj < groupContentL.Count; jj++)
        {
            for (int ii = 0; ii < groupContentL[jj].clipL.Count; ii++)
            {
                if (PlayerPrefs.GetInt("sound_" + jj + "_" + ii) == 1)
                {
                    isOldPlayer = true;
                    return;
                }
            }
        }
    }

    private void OnDisable()
    {
        // Besides disposing subscriptions, this resets the waveform points, line and marker so the
        // next enable starts empty.
        microphone.StopRecord();
        dis.Clear();
        disBtn.Clear();
        adsDisposable.Clear();
        game.rxPopup.gameObject.SetActive(false);
        VSound.StopAllSounds();
        VSound.DestroyAllSounds();
        pathLine.v3List.Clear();
        lineRend.positionCount = 1;
        pointTrans.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Starts recording and always reports success.
    /// </summary>
    public bool RequestPermissionMicro()
    {
        microphone.Record();
        return true;
    }

    [Serializable]
    public class PathLine
    {
        public List<Vector3> v3List;
    }

    [Serializable]
    public class GroupContent
    {
        public List<AudioClip> clipL;
        public List<bool> lockL;
        public List<Sprite> spriteL;
        public string enPhrase;
        public string ruPhrase;
    }

}
