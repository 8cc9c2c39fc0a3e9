/*
 * Exercises the game the way a player would, through the Play base: xUnit builds a new instance
 * for each test, so each one begins from empty PlayerPrefs and a run already past the loading
 * screen. Commands go through Host.Command, and "wait" moves the engine clock forward. Tests then
 * check scene objects, CanvasGroup alphas, statics and the console text captured by Type or Said.
 * A test that needs saved progress sets PlayerPrefs first and then calls Restart, so the new run
 * reads those keys.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The game played through the start, its commands typed as a player would.</summary>
public class StartTests : Play
{
    /// <summary>
    /// Fade checks compare this against 1 for fully shown and 0 for fully hidden, and against a
    /// middle range for a cross fade still in progress.
    /// </summary>
    static float Alpha(string screen) => Obj(screen).GetComponent<CanvasGroup>().alpha;

    [Fact]
    public void Loading_shows_then_the_menu_opens_after_two_seconds()
    {
        // The constructor has already run one start, so calling Host.Start again restarts the
        // clock. At 1.9 s the loading screen is still up; another 0.2 s takes the run past two
        // seconds and the menu opens.
        Host.Start();
        Engine.Run(1.9f);
        Assert.NotNull(GameObject.Find("loading"));
        Engine.Run(0.2f);
        Assert.True(Obj("menu").activeSelf);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        // With empty PlayerPrefs, toys starts locked and human starts open.
        Assert.True(Locked("toys"));
        Assert.False(Locked("human"));
    }

    [Fact]
    public void Play_cross_fades_to_the_choose_screen_and_its_animators()
    {
        // At 0.1 s both screens are mid-fade, each alpha strictly inside 0.1 to 0.9. By 0.5 s in
        // total the menu is off and the choose screen is fully shown.
        Type("tap play", "wait 0.1");
        Assert.InRange(Alpha("choose"), 0.1f, 0.9f);
        Assert.InRange(Alpha("menu"), 0.1f, 0.9f);
        Type("wait 0.4");
        Assert.False(Obj("menu").activeSelf);
        Assert.Equal(1, Alpha("choose"));
        Assert.Equal(1, Obj("chooseAnimator").GetComponent<VUIAnimator>().state.Value);
    }

    [Theory]
    [InlineData("human", 0, "humanImage")]
    [InlineData("animal", 1, "animalImage")]
    [InlineData("sounds", 2, "soundBoard")]
    [InlineData("toys", 3, "toyBox")]
    public void An_open_item_opens_the_game_screen_in_its_mode(string item, int mode, string shown)
    {
        // Toys is locked in empty prefs. This key, read by the new run, lets every mode be
        // entered, and toys is mode 3.
        PlayerPrefs.SetInt("item3", 1);
        Restart();
        Type("tap play", "wait 0.5", "tap " + item, "wait 0.5");
        Assert.Equal(mode, Game.instance.choose);
        Assert.Equal(1, Alpha("game"));
        Assert.True(Obj(shown).activeInHierarchy);
        // The record button shows only for modes 0 and 1, human and animal.
        Assert.Equal(mode < 2, Obj("record").activeSelf);
    }

    [Fact]
    public void A_locked_item_opens_the_ads_offer_and_Escape_goes_back_to_the_menu()
    {
        Type("tap play", "wait 0.5", "tap toys");
        Assert.True(Obj("popup").activeSelf);
        Assert.Equal("Open new element for viewing ads?", Obj("text").GetComponent<Text>().text);
        // Escape on the ads offer goes back to the menu, not to the choose screen.
        Type("key Escape", "wait 0.5");
        Assert.False(Obj("popup").activeSelf);
        Assert.False(Obj("choose").activeSelf);
        Assert.True(Obj("menu").activeSelf);
    }

    [Fact]
    public void Restart_and_back_return_to_the_menu()
    {
        Type("tap play", "wait 0.5", "tap human", "wait 0.5", "tap restart", "wait 0.5");
        Assert.False(Obj("game").activeSelf);
        Assert.Equal(1, Alpha("menu"));
        Type("tap play", "wait 0.5", "tap back", "wait 0.5");
        Assert.False(Obj("choose").activeSelf);
        Assert.Equal(1, Alpha("menu"));
    }

    [Fact]
    public void Escape_steps_back_only_from_a_screen_fully_faded_in_and_quits_from_the_menu()
    {
        // This Escape comes before the 0.5 s fade-in ends, so it is ignored. The next Escape,
        // after the fade, goes back to the menu without quitting, and only an Escape on the menu
        // prints "quit".
        Type("tap play", "wait 0.5", "tap human", "key Escape", "wait 0.5");
        Assert.True(Obj("game").activeSelf);
        Assert.DoesNotContain("quit", Type("key Escape", "wait 0.5"));
        Assert.True(Obj("menu").activeSelf);
        Assert.False(Obj("game").activeSelf);
        Assert.Equal("quit\n", Type("key Escape"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Links_open_from_the_menu_and_through_Constant_from_oppo()
    {
        // The expected text shows that each oppo button writes its log line before it opens a link
        // or quits.
        string said = Type("tap moreGames", "tap policy", "tap oppoMore", "tap oppoPrivacy", "tap oppoClose");
        Assert.Equal("url: https://play.example/store/developer\nurl: https://example.com/privacy\nlog: jumpGame\n" +
            "url: https://play.example/store/developer\nlog: clickYS\nurl: https://example.com/privacy\nlog: exit\nquit\n", said);
    }

    [Fact]
    public void Sound_and_vibration_settings_hold_after_a_restart()
    {
        // The toggle's click is printed only while sound is on. Turning sound off prints it, and
        // after that the vibration tap and the tap that turns sound back on are silent. The
        // settings survive the Restart.
        Assert.Equal("sound: click\n", Type("tap sound", "tap vibration"));
        Restart();
        Assert.False(Preferences.vibrationEnabled.Value);
        Assert.Equal("", Type("tap vibration", "tap sound"));
        Assert.True(Preferences.vibrationEnabled.Value);
        Assert.Equal("sound: click\n", Type("tap play"));
    }

    [Fact]
    public void Share_sends_a_png_of_the_share_area_and_save_image_writes_one_to_the_gallery()
    {
        Type("tap play", "wait 0.5", "tap human", "wait 0.5");
        // Group 1 captures the file path that follows the "|" in the share line. The file's first
        // four bytes must be the PNG signature.
        Match share = Regex.Match(Type("tap share"), @"share: I found my psychological age! in the app .* \| (.*\.png)\n");
        Assert.Equal(0, Alpha("sharePanel"));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(share.Groups[1].Value).Take(4));
        // The saved image must sit in the app's folder under Pictures with an img_ prefix. Once
        // saving is done the toast says "Saved" and the share panel is shown again.
        Match saved = Regex.Match(Type("tap saveImage", "wait 0.3"), @"gallery: (.*/Pictures/Age Scanner Photo Simulator/img_.*\.png)\n");
        Assert.True(File.Exists(saved.Groups[1].Value));
        Assert.Equal("Saved", Obj("toastText").GetComponent<Text>().text);
        Assert.Equal(1, Alpha("sharePanel"));
    }

    [Fact]
    public void Holding_the_cheat_for_five_seconds_opens_every_item_and_letting_go_sooner_does_not()
    {
        // Release at 4.5 s, then wait until 5.5 s after the press: item 3 is still locked, so the
        // hold itself has to last. The second run never releases, and 5.1 s is enough to open
        // every item.
        Type("down cheatBtn", "wait 4.5", "up cheatBtn", "wait 1");
        Assert.False(Game.instance.openItemL[3]);
        Restart();
        Type("down cheatBtn", "wait 5.1");
        Assert.All(Game.instance.openItemL, Assert.True);
    }

    [Fact]
    public void A_purchase_opens_every_item_for_good()
    {
        // buySuccess is called directly. The toys lock is still gone after Restart, so the
        // purchase is kept in prefs.
        Obj("RewardNode").GetComponent<RewardNode>().buySuccess();
        Assert.False(Locked("toys"));
        Restart();
        Assert.False(Locked("toys"));
        Type("tap play", "wait 0.5", "tap toys", "wait 0.5");
        Assert.Equal(1, Alpha("game"));
    }

    [Fact]
    public void A_human_recording_is_translated_into_an_animal_sound()
    {
        // Voice writes 48000 samples at 16000 Hz, three seconds of tone. After holding the button
        // for 1 s the wave has 50 points, with a peak above 10.
        Type("tap play", "wait 0.5", "tap human", "wait 0.5", "mic " + Voice(), "down recordBtn", "wait 1");
        var wave = Obj("wave").GetComponent<LineRenderer>();
        Assert.Equal(50, wave.positionCount);
        Assert.True(Enumerable.Range(0, 50).Max(i => Mathf.Abs(wave.GetPosition(i).y)) > 10);
        // One second after release the mic has stopped and the load indicator is on. After 2.1 s
        // in total it is off, and listen plays one of three animal sounds.
        Type("up recordBtn", "wait 1");
        Assert.False(Obj("microphone").GetComponent<AudioSource>().isPlaying);
        Assert.False(Microphone.IsRecording(null));
        Assert.True(Obj("loadIndicator").activeInHierarchy);
        Assert.False(Obj("result").activeSelf);
        Type("wait 1.1");
        Assert.False(Obj("loadIndicator").activeSelf);
        Assert.Matches("^sound: (dog|cat|cow)\n$", Type("tap listen"));
    }

    [Fact]
    public void An_animal_recording_is_translated_into_a_phrase_in_the_system_language()
    {
        // The Russian locale is set before the run, so the phrase comes from the Russian list. The
        // listen button stays hidden.
        Restart("ru_RU.UTF-8");
        Type("tap play", "wait 0.5", "tap animal", "wait 0.5", "mic " + Voice(), "down recordBtn", "wait 1", "up recordBtn", "wait 2.1");
        Assert.False(Obj("listen").activeSelf);
        Assert.True(Obj("phrase").activeInHierarchy);
        Assert.Contains(Obj("phraseText").GetComponent<Text>().text, new[] { "Покорми меня!", "Пойдём гулять", "Я тебя люблю" });
    }

    [Theory]
    [InlineData(true, "0.3")]
    [InlineData(false, "1")]
    public void A_short_recording_or_one_with_no_microphone_toasts_record_failed(bool voice, string seconds)
    {
        // The commands run on a task with a 10 s limit, so a hang fails the test instead of
        // blocking it. The two cases are a real voice held only 0.3 s, and "mic" with no file held
        // 1 s.
        var typing = Task.Run(() => Type("tap play", "wait 0.5", "tap human", "wait 0.5", voice ? "mic " + Voice() : "mic", "down recordBtn", "wait " + seconds, "up recordBtn", "wait 0.5"));
        Assert.True(typing.Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal("Failed to recognize the voice", Obj("toastText").GetComponent<Text>().text);
        Assert.False(Obj("loadIndicator").activeSelf);
        Assert.True(Obj("recordBtn").activeSelf);
    }

    [Fact]
    public void The_sound_board_switches_groups_plays_one_sound_and_unlocks_a_category_by_video()
    {
        // Tapping category2 shows its group, hides group0 and disables its own button.
        Type("tap play", "wait 0.5", "tap sounds", "wait 0.5", "tap category2");
        Assert.True(Obj("group2").activeSelf);
        Assert.False(Obj("group0").activeSelf);
        Assert.False(Obj("category2").GetComponent<Button>().interactable);
        Assert.True(Locked("category1"));
        // A locked category1 prints the click and a rewarded video, and the tap only unlocks it. A
        // second tap is needed to switch to its group.
        Assert.Equal("sound: click\nad: rewarded video\n", Type("tap category1"));
        Assert.False(Locked("category1"));
        Type("tap category1");
        Assert.True(Obj("group1").activeSelf);
        Assert.Equal("sound: rooster\n", Type("tap btnIcon(Clone)"));
        Assert.Equal("sound: duck\n", Type("tap btnIcon(Clone) 2"));
        // Tapping duck leaves the rooster's source stopped.
        Assert.False(Obj("rooster").GetComponent<AudioSource>().isPlaying);
        Restart();
        Type("tap play", "wait 0.5", "tap sounds", "wait 0.5");
        Assert.False(Locked("category1"));
    }

    [Fact]
    public void For_an_old_player_a_locked_sound_opens_the_popup()
    {
        // With this key set, the third sound is locked and opens the popup, while the first still
        // plays.
        PlayerPrefs.SetInt("sound_1_0", 1);
        Restart();
        Type("tap play", "wait 0.5", "tap sounds", "wait 0.5");
        Assert.Equal("", Type("tap btnIcon(Clone) 3"));
        Assert.True(Obj("popup").activeSelf);
        Assert.Equal("sound: dog\n", Type("tap btnIcon(Clone) 1"));
    }

    [Fact]
    public void A_toy_plays_its_sound_and_a_locked_toy_opens_the_popup()
    {
        PlayerPrefs.SetInt("item3", 1);
        Restart();
        Type("tap play", "wait 0.5", "tap toys", "wait 0.5");
        // The second child of toyList is labelled "Drum". "btnToy(Clone) 2" plays the drum, and
        // "btnToy(Clone) 3" is locked.
        Assert.Equal("Drum", Obj("toyList").transform.GetChild(1).GetComponentInChildren<Text>().text);
        Assert.Equal("sound: drum\n", Type("tap btnToy(Clone) 2"));
        Assert.Equal("", Type("tap btnToy(Clone) 3"));
        Assert.True(Obj("popup").activeSelf);
    }

    [Fact]
    public void Leaving_the_game_screen_stops_the_microphone_and_sounds_hides_the_popup_and_clears_the_wave()
    {
        // A restart during recording stops the microphone and cuts the wave down to one point.
        Type("tap play", "wait 0.5", "tap human", "wait 0.5", "mic " + Voice(), "down recordBtn", "wait 0.5", "tap restart", "wait 0.5");
        Assert.False(Obj("microphone").GetComponent<MicrophoneInput>().isRecord);
        Assert.Equal(1, Obj("wave").GetComponent<LineRenderer>().positionCount);
        PlayerPrefs.SetInt("sound_1_0", 1);
        Restart();
        // The popup is opened and then dog is played, so this restart must both hide the popup and
        // remove the dog sound object.
        Type("tap play", "wait 0.5", "tap sounds", "wait 0.5", "tap btnIcon(Clone) 3", "tap btnIcon(Clone) 1", "tap restart", "wait 0.5");
        Assert.False(Obj("popup").activeSelf);
        Assert.Null(GameObject.Find("dog"));
    }

    [Fact]
    public void The_popup_yes_plays_a_video_whose_reward_reaches_Constant_and_close_hides_it()
    {
        bool rewarded = false;
        // The listener shows that the reward is passed on through Constant.instance.videoRewarded.
        Constant.instance.videoRewarded.AddListener(() => rewarded = true);
        Type("tap play", "wait 0.5", "tap toys");
        Assert.Equal("ad: rewarded video\n", Type("tap yes", "wait 0.1"));
        Assert.True(rewarded);
        Assert.False(Obj("popup").activeSelf);
        // Close hides the popup and prints nothing more than the click of the toys tap.
        Assert.Equal("sound: click\n", Type("tap toys", "tap close"));
        Assert.False(Obj("popup").activeSelf);
    }

    [Fact]
    public void A_toast_fades_in_and_out_after_its_show_time_and_a_new_message_starts_the_time_again()
    {
        // At 1 s "one" is fully shown. "two" arrives and 1 s later it is still fully shown, 2 s
        // after "one". One more second fades it to 0, so the show time restarts with each message.
        VToast.showEvent.OnNext("one");
        Type("wait 1");
        Assert.Equal(1, Alpha("toastPanel"));
        VToast.showEvent.OnNext("two");
        Type("wait 1");
        Assert.Equal("two", Obj("toastText").GetComponent<Text>().text);
        Assert.Equal(1, Alpha("toastPanel"));
        Type("wait 1");
        Assert.Equal(0, Alpha("toastPanel"));
    }

    [Fact]
    public void VUIAnimator_tweens_to_a_state_and_SetDefault_snaps_to_state_0()
    {
        // A second, inactive animator named "start" with isScene false and a single state at
        // (5,5). SetDefault moves it too, even though it is inactive.
        var animator = Obj("startAnimator").GetComponent<VUIAnimator>();
        var asset = new GameObject("asset");
        asset.SetActive(false);
        var never = asset.AddComponent<Image>().gameObject.AddComponent<VUIAnimator>();
        never.nameAnimator = "start";
        never.isScene = false;
        never.stateList.Add(new VUIAnimator.State(0.5f, Vector2.one * 5, Vector3.one, Color.white, Ease.OutQuad, true, Vector3.zero));
        VUIAnimator.SetDefault("start");
        Assert.Equal(new Vector2(0, -200), animator.rectTrans.anchoredPosition);
        Assert.Equal(0.5f, animator.image.color.a);
        Assert.Equal(Vector2.one * 5, asset.GetComponent<RectTransform>().anchoredPosition);
        // State 1 leaves the inactive object off and does not change isScene. The scene animator
        // is mid-tween at 0.2 s and at zero and white by 0.6 s.
        VUIAnimator.SetState("start", 1);
        Assert.False(asset.activeSelf);
        Assert.False(never.isScene);
        Type("wait 0.2");
        Assert.InRange(animator.rectTrans.anchoredPosition.y, -199f, -1f);
        Type("wait 0.4");
        Assert.Equal(Vector2.zero, animator.rectTrans.anchoredPosition);
        Assert.Equal(Color.white, animator.image.color);
        // State 9 changes neither the position nor the active flag.
        VUIAnimator.SetState("start", 9);
        Type("wait 0.6");
        Assert.Equal(Vector2.zero, animator.rectTrans.anchoredPosition);
        Assert.True(animator.gameObject.activeSelf);
    }

    [Fact]
    public void VAnimator_plays_its_frames_and_after_loopCount_fades_out_and_turns_off()
    {
        // Turning the object off and on restarts the animation with loopCount 2. The frame is paw1
        // at once and paw2 at 0.55 s, and by 2.05 s the object is off with alpha 0.
        var paw = Obj("paw").GetComponent<VAnimator>();
        paw.loopCount = 2;
        paw.gameObject.SetActive(false);
        paw.gameObject.SetActive(true);
        Assert.Equal("paw1", paw.image.sprite.name);
        Type("wait 0.55");
        Assert.Equal("paw2", paw.image.sprite.name);
        Type("wait 1.5");
        Assert.False(paw.gameObject.activeSelf);
        Assert.Equal(0, paw.image.color.a);
    }

    [Fact]
    public void LoadIndicator_spins_and_fills_and_ItemJump_jumps_while_shown()
    {
        // After 0.3 s on the game screen the human image is raised above 50.
        Type("tap play", "wait 0.5", "tap human", "wait 0.3");
        Assert.True(Obj("humanImage").GetComponent<Image>().rectTransform.anchoredPosition.y > 50);
        // 0.4 s after release the spinner is turned and circle1 is partly filled.
        Type("mic " + Voice(), "down recordBtn", "wait 1", "up recordBtn", "wait 0.4");
        Assert.NotEqual(0, Obj("spinner").transform.localRotation.eulerAngles.z);
        Assert.InRange(Obj("circle1").GetComponent<Image>().fillAmount, 0.1f, 0.9f);
    }

    [Fact]
    public void Under_a_Russian_system_language_texts_are_Russian()
    {
        Restart("ru_RU.UTF-8");
        // An unknown key comes back from GetString unchanged.
        Assert.Equal("Переводчик\nживотных", Obj("title").GetComponent<Text>().text);
        Assert.Equal("Да", LanguageController.GetString("yes"));
        Assert.Equal("no_such_key", LanguageController.GetString("no_such_key"));
    }

    [Fact]
    public void VSound_plays_one_source_a_clip_stops_all_but_the_tap_and_keeps_mute_and_volume()
    {
        // The bell clip is played twice but only one "bell" object exists, so its source is
        // reused. StopAllSounds stops the bell while "click" keeps playing.
        var bell = AudioClip.Create("bell", 44100, 1, 44100, false);
        Assert.Equal("sound: click\nsound: bell\nsound: bell\n", Said(() => { VSound.Play("click"); VSound.Play(bell); VSound.Play(bell); }));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<VSound>(), s => s.name == "bell");
        VSound.StopAllSounds();
        Assert.False(GameObject.Find("bell").GetComponent<AudioSource>().isPlaying);
        Assert.True(GameObject.Find("click").GetComponent<AudioSource>().isPlaying);
        // The objects are removed only after time passes, hence the 0.1 s wait.
        VSound.DestroyAllSounds();
        Type("wait 0.1");
        Assert.Null(GameObject.Find("bell"));
        VSound.volume = 0.5f;
        VSound.mute = true;
        // With mute on, tapping play prints no click. Mute and volume still hold after
        // Engine.Reset.
        Assert.Equal("", Type("tap play"));
        Engine.Reset();
        Assert.True(VSound.mute);
        Assert.Equal(0.5f, VSound.volume);
    }

    [Fact]
    public void DragCorrector_scales_the_drag_threshold_by_the_screen_dpi()
    {
        // The expected threshold of 9 is the one set for the test screen's dpi.
        Assert.Equal(9, Obj("EventSystem").GetComponent<EventSystem>().pixelDragThreshold);
    }

    [Fact]
    public void The_ads_banner_is_gone_once_it_wakes()
    {
        // Engine.Objects includes inactive objects, so the banner must be destroyed, not just
        // hidden.
        Assert.DoesNotContain(Engine.Objects(), g => g.name == "banner");
    }
}
