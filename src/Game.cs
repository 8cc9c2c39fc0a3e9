/*
 * Runs the app's menu, item-choice and game screens, tracks which items are unlocked and handles
 * button presses. Awake sets the static instance, merges the inspector flags with saved
 * PlayerPrefs into openItemL, updates the lock icons from that list and then wires up sound muting
 * and button subscriptions, so the locks depend on loadOpenItem running first. changeScreen
 * switches screens by fading CanvasGroups and setting the VUIAnimator state for the screen shown.
 * Choosing a locked item opens rxPopup instead of the game.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.Events;
#pragma warning disable 618
public class Game : MonoBehaviour {

	public static Game instance;

	[Header ("Контроллеры")]
	public RxPopup rxPopup;

	public GameMode gameMode;

	[Header ("Настройки")]
	public List <bool> openItemL;

	[Header ("Экраны")]
	public CanvasGroup menuCanvasGroup;
	public CanvasGroup chooseCanvasGroup;
	public CanvasGroup gameCanvasGroup;

	[Header ("Share")]
	public CanvasGroup shareCanvasGroup;
	public RectTransform shareRect;

	[Header ("Выбор итема")]
	public List <Button> btnChooseL;
	public int choose;

	[Header ("Ссылки")]
	public string urlMoreGames;
	public string iOSUrlMoreGames;
	public string urlPolicy;

	private CompositeDisposable adsDisposable;

	void Awake() {
		instance = this;
		loadOpenItem();
		showChoose();
		rxSubscribe();
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// An item is open if it is flagged in the inspector, saved as 1 under "item" plus its index,
	/// or listed in boughtL. The list is rewritten in place and keeps its length.
	/// </summary>
	private void loadOpenItem() {
		// Куплено в приложении
		List <int> boughtL = new List <int>();

		for (int i = 0; i < openItemL.Count; i++) {
			if (
				openItemL[i] || 
				PlayerPrefs.GetInt("item"+i, 0) == 1 ||
				boughtL.Any(x => x == i)
			) {
				openItemL[i] = true;
			} else {
				openItemL[i] = false;
			}
		}
	}

	private void rxSubscribe() {
		adsDisposable = new CompositeDisposable();

		// The mute flag follows every change of the sound preference for as long as this object
		// lives.
		Preferences.soundEnabled.Subscribe(on => VSound.mute = !on).AddTo(this);

		CompositeDisposable cd = new CompositeDisposable();

		// Holding the object named cheatBtn for 5 seconds opens every item. Releasing it disposes
		// everything in cd, which cancels a pending timer along with the press and release
		// subscriptions themselves.
		if (GameObject.Find("cheatBtn")) {
			Image cheatBtn = GameObject.Find("cheatBtn").GetComponent<Image>();

			cheatBtn.OnPointerDownAsObservable().Subscribe(_ => {
				Observable.Timer(TimeSpan.FromSeconds(5f)).Subscribe(__ => {
					for (int i = 0; i < openItemL.Count; i++) {
						openItemL[i] = true;
					}
				}).AddTo(cd);
			}).AddTo(cd);
			cheatBtn.OnPointerUpAsObservable().Subscribe(_ => {
				cd.Clear();
			}).AddTo(cd);
		}

		for (int i = 0; i < btnChooseL.Count; i++) {
			// ii copies the index so each click handler keeps its own value; the for loop variable
			// is shared across iterations.
			int ii = i;
			btnChooseL[i].OnClickAsObservable().Subscribe(_ => {
				btnChoose(ii);
			}).AddTo(this);
		}
	}

	public void btnChoose(int num) {
		VSound.Tap();

		choose = num;

		// PlayerPrefs is checked again, so an item saved as open after Awake still opens. A locked
		// item shows the ads offer.
		if (openItemL[num] || PlayerPrefs.GetInt("item"+num) == 1) {
			applyChoose();
			changeScreen(gameCanvasGroup, chooseCanvasGroup, 1);
		} else {
			adsDisposable.Clear();
			rxPopup.init(0, 0);
		}
	}

	public void btnBack() {
		VSound.Tap();
		changeScreen(menuCanvasGroup, gameCanvasGroup, 1);
	}

	public void btnBack2() {
		VSound.Tap();
		changeScreen(menuCanvasGroup, chooseCanvasGroup, 1);
	}

	/// <summary>
	/// Mode 0 swaps screens at once. Mode 1 fades both groups over 0.3 s and deactivates the hidden
	/// one only when its fade ends. Any other mode leaves visibility alone but still sets the
	/// animator state.
	/// </summary>
	public void changeScreen(CanvasGroup show, CanvasGroup hide, int mode=0) {
		if (mode == 0) {
			hide.alpha = 0;
			show.alpha = 1;

			hide.gameObject.SetActive(false);
			show.gameObject.SetActive(true);
		} else if(mode == 1) {
			// Alpha is zeroed before activation so the fade starts from transparent.
			show.alpha = 0;
			show.gameObject.SetActive(true);
			show.DOFade(1, 0.3f);
			hide.DOFade(0, 0.3f).OnComplete(() => {
				hide.gameObject.SetActive(false);
			});
		}

		if (show == menuCanvasGroup) {
			VUIAnimator.SetDefault("start");
			VUIAnimator.SetState("start", 1);
		}

		if (show == chooseCanvasGroup) {
			VUIAnimator.SetDefault("choose");
			VUIAnimator.SetState("choose", 1);
		}

		if (show == gameCanvasGroup) {
			VUIAnimator.SetDefault("game");
			VUIAnimator.SetState("game", 1);
		}
	}

	private void applyChoose() {
	}

	public void showChoose() {
		for (int i = 0; i < btnChooseL.Count; i++) {
			GameObject lockObj = VLab.findChildObj(btnChooseL[i].transform, "lock");
			if (lockObj) {
				// A lock icon shows only for closed items; buttons with no child named lock are
				// skipped.
				lockObj.SetActive(openItemL[i]? false : true);
			}
		}
	}

	public void btnPlay() {
		VSound.Tap();
		changeScreen(chooseCanvasGroup, menuCanvasGroup, 1);
	}

	public void btnMoreGames() {
		Application.OpenURL(urlMoreGames);
	}

	public void btnPolicy() {
		Application.OpenURL(urlPolicy);
	}

	public void btnSound() {
		VSound.Tap();
		Preferences.soundEnabled.Value = !Preferences.soundEnabled.Value;
	}

	public void btnVibro() {
		VSound.Tap();
		Preferences.vibrationEnabled.Value = !Preferences.vibrationEnabled.Value;
	}

	public void btnShare() {
		VSound.Tap();

		string sharelink = "#lanberex http://share.example/app";
		// The name comes from milliseconds since startup with the decimal point removed; Time.time
		// 12.3456 gives roughly "img_123456".
		string imgName = "img_" + (Time.time*1000).ToString().Replace(".", string.Empty);
		string text = LanguageController.GetString("iplay") + " " + LanguageController.GetString("inapp") + " " +  LanguageController.GetString("app_name") + " " + sharelink;

		// The share panel is made transparent during the share call and restored two frames later.
		shareCanvasGroup.alpha = 0;
		GetComponent<Share>().OnShareTextWithImage(text, imgName, shareRect);
		Observable.TimerFrame(2).Subscribe(_ => {
			shareCanvasGroup.alpha = 1;
		});
	}

	public void btnSaveImage() {
		VSound.Tap();
		
		// The "u" timestamp loses its trailing Z and has its colons replaced by underscores before
		// ".png" is added.
		string imgName = "img_" + DateTime.Now.ToString("u").Replace("Z", string.Empty).Replace(":", "_") + ".png";
		string path = "/" + LanguageController.GetString("app_name") + "/";

		shareCanvasGroup.alpha = 0;
		GetComponent<Share>().OnSaveImage(path, imgName);
		Observable.TimerFrame(2).Subscribe(_ => {
			shareCanvasGroup.alpha = 1;
		});
	}

	/// <summary>
	/// Escape, which is the Android back key, quits from the menu. On the other screens it goes
	/// back only once the screen has fully faded in (alpha 1), so presses during a fade are
	/// ignored. On the choice screen it also hides the popup.
	/// </summary>
	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (menuCanvasGroup.gameObject.activeSelf) {
				Application.Quit();
			}

			if (chooseCanvasGroup.gameObject.activeSelf && chooseCanvasGroup.alpha == 1) {
				btnBack2();
				rxPopup.gameObject.SetActive(false);
			}

			if (gameCanvasGroup.gameObject.activeSelf && gameCanvasGroup.alpha == 1) {
				btnBack();
			}
		}
	}

	/// <summary>
	/// Editor context-menu action that deletes every saved preference, including the per-item open
	/// flags.
	/// </summary>
	[ContextMenu ("Delete Prefs")]
	private void deletePrefs() {
		PlayerPrefs.DeleteAll();
    }
}
