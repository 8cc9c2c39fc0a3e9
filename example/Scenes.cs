// The two scenes as their scene files would hold them: objects, components, Inspector data, and
// buttons wired to their methods as the OnClick lists would be. Art and clips are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Scenes
{
    public static void Loading()
    {
        var canvas = new GameObject("Canvas");
        Label("loading", canvas.transform, "Loading...");
        // The loading scene is one canvas whose only child is the label; MyLoading sits on the
        // canvas itself.
        canvas.AddComponent<MyLoading>();
    }

    public static void MainScene()
    {
        var canvas = new GameObject("Canvas");
        // Game and Share sit on the Canvas root, the same object that parents every screen built
        // below.
        var game = canvas.AddComponent<Game>();
        canvas.AddComponent<Share>();
        Transform root = canvas.transform;

        // Screen gives each screen a CanvasGroup. The menu starts active while choose and game
        // start inactive, so only the menu shows when the scene opens.
        var menu = Screen("menu", root, true);
        game.menuCanvasGroup = menu;
        // The Text starts with the English title; text_ru holds the Russian one, with the [enter]
        // marker kept as written.
        Label("title", menu.transform, "Animal Translator").gameObject.AddComponent<LocalizeText>().text_ru = "Переводчик[enter]животных";
        Animator("start", menu.transform);
        var paw = Picture("paw", menu.transform, "paw1").gameObject.AddComponent<VAnimator>();
        // The paw switches between two frames, and each frame gets a timeMin of 0.3 and a timeMax
        // of 0.5 from the Frame helper.
        paw.frameList = new List<VAnimator.Frame> { Frame("paw1"), Frame("paw2") };
        // Each menu button is wired to a method of this Game instance, as an OnClick entry would
        // name it.
        Press("play", menu.transform, game.btnPlay);
        Press("moreGames", menu.transform, game.btnMoreGames);
        Press("policy", menu.transform, game.btnPolicy);
        Press("sound", menu.transform, game.btnSound);
        Press("vibration", menu.transform, game.btnVibro);
        Picture("cheatBtn", menu.transform, "logo");

        var choose = Screen("choose", root, false);
        game.chooseCanvasGroup = choose;
        Animator("choose", choose.transform);
        // The four choose buttons get no listener here. Each gets a lock child and is added to
        // btnChooseL in this order, so index 0 is human and index 3 is toys.
        foreach (string item in new[] { "human", "animal", "sounds", "toys" })
        {
            var button = Press(item, choose.transform, null);
            Picture("lock", button.transform, "lock");
            game.btnChooseL.Add(button);
        }
        // openItemL runs parallel to btnChooseL, and only toys, at index 3, starts closed.
        // MyReward.buySuccess sets every entry true.
        game.openItemL = new List<bool> { true, true, true, false };
        Press("back", choose.transform, game.btnBack2);

        var gameScreen = Screen("game", root, false);
        game.gameCanvasGroup = gameScreen;
        Animator("game", gameScreen.transform);
        GameMode(game, gameScreen.transform);
        // sharePanel is active but sits under the inactive game screen, so it appears only once
        // that screen is active.
        var sharePanel = Screen("sharePanel", gameScreen.transform, true);
        game.shareCanvasGroup = sharePanel;
        // shareArea is an Image with no sprite. Its RectTransform is the one whose rect
        // Share.OnShareTextWithImage captures, and its sizeDelta is set to 600 by 600.
        game.shareRect = (RectTransform)Picture("shareArea", gameScreen.transform, null).transform;
        game.shareRect.sizeDelta = new Vector2(600, 600);
        Press("share", sharePanel.transform, game.btnShare);
        Press("saveImage", sharePanel.transform, game.btnSaveImage);

        var popupObj = Group("popup", root);
        // The chained assignment stores the same RxPopup both on game.rxPopup and in popup.
        var popup = game.rxPopup = popupObj.AddComponent<RxPopup>();
        // The popup's texts and buttons are assigned after AddComponent; yesText is the label
        // inside the yes button.
        popup.text = Label("text", popupObj.transform, "");
        popup.btnYes = Press("yes", popupObj.transform, null);
        popup.yesText = Label("label", popup.btnYes.transform, "");
        popup.btnClose = Press("close", popupObj.transform, null);
        // The popup stays hidden until RxPopup.init activates it, and either of its buttons hides
        // it again.
        popupObj.SetActive(false);

        var toast = Group("toast", root).AddComponent<VToast>();
        // The toast gets a showTime of 1.5, a CanvasGroup on its own toastPanel child and a Text
        // inside that panel.
        toast.showTime = 1.5f;
        toast.canvasGroup = Group("toastPanel", toast.transform).AddComponent<CanvasGroup>();
        toast.uiText = Label("toastText", toast.canvasGroup.transform, "");

        var oppo = Group("oppo", root).AddComponent<oppo>();
        // The oppo buttons are wired to the oppo component's own methods, not to Game.
        Press("oppoMore", oppo.transform, oppo.More);
        Press("oppoPrivacy", oppo.transform, oppo.Privacy);
        Press("oppoClose", oppo.transform, oppo.Close);

        Picture("banner", root, "banner").gameObject.AddComponent<AdsBannerDestroy>();

        // The two links are set on Game after its buttons are wired. Constant.moreGame and
        // Constant.clickYS reach them through Game.instance.
        game.urlMoreGames = "https://play.example/store/developer";
        game.urlPolicy = "https://example.com/privacy";
        // Constant's Awake sets Constant.instance, which the popup's yes button uses to start the
        // rewarded video.
        new GameObject("Constant").AddComponent<Constant>();
        // This object must be named exactly RewardNode: the rewarded-video ad finds it with
        // GameObject.Find and sends RewardSuccess to its components with SendMessage.
        var rewardNode = new GameObject("RewardNode");
        rewardNode.AddComponent<RewardNode>();
        rewardNode.AddComponent<MyReward>();
        // The object named EventSystem gets DragCorrector only; no EventSystem component is added
        // here.
        new GameObject("EventSystem").AddComponent<DragCorrector>();
    }

    static void GameMode(Game game, Transform screen)
    {
        // GameMode sits on the game screen itself and keeps a link back to Game, while
        // MicrophoneInput gets a child object of its own.
        var mode = game.gameMode = screen.gameObject.AddComponent<GameMode>();
        mode.game = game;
        mode.microphone = Group("microphone", screen).AddComponent<MicrophoneInput>();

        mode.recordObj = Group("record", screen);
        // humanAnimalObjM holds the human image first and the animal image second, and each gets
        // an ItemJump.
        mode.humanAnimalObjM = new[] { "human", "animal" }.Select(n => Picture(n + "Image", mode.recordObj.transform, n).gameObject).ToArray();
        foreach (var jumper in mode.humanAnimalObjM)
            jumper.AddComponent<ItemJump>();
        // In recordSprites, index 0 is rec and index 1 is rec_on. The record button starts with
        // its own sprite named rec, which is a separate object from recordSprites[0].
        mode.recordSprites = new[] { Art("rec"), Art("rec_on") };
        mode.recordBtnImage = Picture("recordBtn", mode.recordObj.transform, "rec");
        var wave = Group("wave", mode.recordObj.transform);
        // show reports the LineRenderer on wave as a wave of N points; point is a child of wave.
        mode.lineRend = wave.AddComponent<LineRenderer>();
        mode.pointTrans = Group("point", wave.transform).transform;

        var loading = Group("loadIndicator", screen);
        mode.indicatorScreen = loading.AddComponent<LoadIndicator>();
        // The spinner's transform and the two circle Images are handed to LoadIndicator.
        mode.indicatorScreen.indicatorTrans = Picture("spinner", loading.transform, "spinner").transform;
        mode.indicatorScreen.circleL = new List<Image> { Picture("circle1", loading.transform, "circle"), Picture("circle2", loading.transform, "circle") };

        mode.resultObj = Group("result", screen);
        mode.playBtn = Press("listen", mode.resultObj.transform, null);
        mode.animalText = Label("phraseText", Group("phrase", mode.resultObj.transform).transform, "");
        // The counts match: three clips, and three |-separated phrases in English and again in
        // Russian.
        mode.animalAudioClipL = new List<AudioClip> { Clip("dog"), Clip("cat"), Clip("cow") };
        mode.enPhrase = "Feed me!|Let's go for a walk|I love you";
        mode.ruPhrase = "Покорми меня!|Пойдём гулять|Я тебя люблю";

        mode.soundModeObj = Group("soundBoard", screen);
        // The four groups are listed in category order. Content keeps at most one lock flag per
        // name, so dog, cat, cow with false, false, true locks only cow; the other groups pass one
        // false flag per name.
        mode.groupContentL = new List<GameMode.GroupContent>
        {
            Content(new[] { "dog", "cat", "cow" }, false, false, true),
            Content(new[] { "rooster", "duck" }, false, false),
            Content(new[] { "car", "train" }, false, false),
            Content(new[] { "hello", "hungry" }, false, false),
        };
        // Only group 3 gets phrases, two for its two names; the other groups keep Content's empty
        // strings.
        mode.groupContentL[3].enPhrase = "Hello|I am hungry";
        mode.groupContentL[3].ruPhrase = "Привет|Я голоден";
        // Index i ties together category button i, group transform i, groupContentL[i] and
        // lockCategoryList[i]. Each category button gets a lock child and no listener.
        for (int i = 0; i < 4; i++)
        {
            var category = Press("category" + i, mode.soundModeObj.transform, null);
            Picture("lock", category.transform, "lock");
            mode.groupBtnL.Add(category);
            mode.groupTransL.Add(Group("group" + i, mode.soundModeObj.transform).transform);
        }
        // Only group 3 gets a phrases child, and it is also the only group given phrases.
        Group("phrases", mode.groupTransL[3]);
        // Only category 1 starts locked.
        mode.lockCategoryList = new List<bool> { false, true, false, false };

        mode.toysModeObj = Group("toyBox", screen);
        mode.toysTrans = Group("toyList", mode.toysModeObj.transform).transform;
        // Rattle and drum start open and whistle starts locked, with one phrase per toy in each
        // language.
        mode.toysGroupContent = Content(new[] { "rattle", "drum", "whistle" }, false, false, true);
        mode.toysGroupContent.enPhrase = "Rattle|Drum|Whistle";
        mode.toysGroupContent.ruPhrase = "Погремушка|Барабан|Свисток";
        // The restart button is a direct child of the game screen, outside every mode object.
        mode.restartBtn = Press("restart", screen, null);

        // The prefabs sit under the Canvas root rather than the game screen and are deactivated at
        // the end, so neither show nor Find reaches them. Code gets them through the GameMode
        // fields.
        var prefabs = Group("prefabs", screen.parent);
        // The prefabs' children are named icon, label and lock. The phrase prefab has no icon, and
        // the icon prefab has no label.
        mode.btnIconPrefab = Press("btnIcon", prefabs.transform, null);
        Picture("icon", mode.btnIconPrefab.transform, null);
        Picture("lock", mode.btnIconPrefab.transform, "lock");
        mode.btnPhrasePrefab = Press("btnPhrase", prefabs.transform, null);
        Label("label", mode.btnPhrasePrefab.transform, "");
        Picture("lock", mode.btnPhrasePrefab.transform, "lock");
        mode.btnToysPrefPrefab = Press("btnToy", prefabs.transform, null);
        Picture("icon", mode.btnToysPrefPrefab.transform, null);
        Label("label", mode.btnToysPrefPrefab.transform, "");
        Picture("lock", mode.btnToysPrefPrefab.transform, "lock");
        prefabs.SetActive(false);
    }

    static GameObject Group(string name, Transform parent)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        return g;
    }

    static CanvasGroup Screen(string name, Transform parent, bool active)
    {
        var group = Group(name, parent).AddComponent<CanvasGroup>();
        // The object is set active or inactive only after its CanvasGroup is added.
        group.gameObject.SetActive(active);
        return group;
    }

    static Image Picture(string name, Transform parent, string sprite)
    {
        var image = Group(name, parent).AddComponent<Image>();
        // A null name leaves the Image without a sprite, and show then prints no brackets for it.
        image.sprite = sprite == null ? null : Art(sprite);
        return image;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Group(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Press(string name, Transform parent, UnityAction onClick)
    {
        // Every button is an Image with the button sprite plus a Button; a null onClick leaves it
        // with no listener.
        var button = Picture(name, parent, "button").gameObject.AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>A VUIAnimator with two states: 0 below and faded, 1 in place.</summary>
    static void Animator(string name, Transform parent)
    {
        var animator = Picture(name + "Animator", parent, "panel").gameObject.AddComponent<VUIAnimator>();
        animator.nameAnimator = name;
        // State 0 sits 200 units below with half alpha, and state 1 is in place at full white.
        // Both take 0.5 seconds with OutQuad.
        animator.stateList.Add(new VUIAnimator.State(0.5f, new Vector2(0, -200), Vector3.one, new Color(1, 1, 1, 0.5f), Ease.OutQuad, true, Vector3.zero));
        animator.stateList.Add(new VUIAnimator.State(0.5f, Vector2.zero, Vector3.one, Color.white, Ease.OutQuad, true, Vector3.zero));
    }

    /// <summary>
    /// Each name gives a clip and a sprite of that name at the same index. lockL is cut to the
    /// number of names, so extra flags are dropped and fewer flags give a shorter list.
    /// </summary>
    static GameMode.GroupContent Content(string[] names, params bool[] locked) => new GameMode.GroupContent
    {
        clipL = names.Select(Clip).ToList(),
        spriteL = names.Select(Art).ToList(),
        lockL = locked.Take(names.Length).ToList(),
        enPhrase = "",
        ruPhrase = "",
    };

    static VAnimator.Frame Frame(string sprite) => new VAnimator.Frame { sprite = Art(sprite), timeMin = 0.3f, timeMax = 0.5f };

    static Sprite Art(string name)
    {
        // This is a 1 by 1 texture with its pivot at the corner. The name is all that tells
        // sprites apart, and show prints it in brackets.
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// This is 44100 samples on one channel at 44100 Hz, so one second of audio, not streamed.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);
}
