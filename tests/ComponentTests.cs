/*
 * Drives components that run only when touched from code, sending pointer events, typed characters
 * and calls straight to them and checking the outcome after the Play base has started the game.
 * Each test begins from the fresh run that the Play constructor makes. Engine.Frame and Engine.Run
 * advance the engine between steps, so starts, tweens and deferred destroys have taken effect
 * before the asserts. Output is caught with Said and compared as exact text.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The components the main scene does not place, driven as the engine would; then the rules they rest on.</summary>
public class ComponentTests : Play
{
    /// <summary>
    /// Builds a pointer event at (x, y) and hands it to the nearest object, from target upward,
    /// that handles T, much as the event system would on a real touch.
    /// </summary>
    static void Send<T>(GameObject target, ExecuteEvents.EventFunction<T> function, float x, float y) where T : IEventSystemHandler =>
        ExecuteEvents.ExecuteHierarchy(target, new PointerEventData { position = new Vector2(x, y) }, function);

    [Fact]
    public void CustomShapeButton_counts_a_click_only_on_an_opaque_pixel_of_a_simple_or_sliced_image()
    {
        // Only columns 2 to 7 are painted white, so the hit test sees an opaque band in the middle
        // and clear edges.
        var texture = new Texture2D(10, 10);
        for (int x = 2; x < 8; x++)
            for (int y = 0; y < 10; y++)
                texture.SetPixel(x, y, Color.white);
        var target = new GameObject("shape");
        var image = target.AddComponent<CustomShapeButton>().GetComponent<Image>();
        // At 100 pixels per unit, the 2-pixel border on each side covers 2 units of the default
        // 100-unit rect when sliced, and the middle stretches across the rest.
        image.sprite = Sprite.Create(texture, new Rect(0, 0, 10, 10), Vector2.zero, 100, 0, SpriteMeshType.FullRect, new Vector4(2, 2, 2, 2));
        int clicks = 0;
        target.AddComponent<Button>().onClick.AddListener(() => clicks++);
        // Lets the new components start before any click arrives.
        Engine.Frame();
        bool Click(float x)
        {
            int before = clicks;
            Send(target, ExecuteEvents.pointerClickHandler, x, 0);
            return clicks > before;
        }
        Assert.True(Click(0));
        // Simple mode maps x = -47 (3 units from the left edge) to pixel column 0.3, which is
        // clear.
        Assert.False(Click(-47));
        image.type = Image.Type.Sliced;
        // Sliced mode puts the same point 1 unit into the stretched middle, which starts at pixel
        // 2, so the hit lands near column 2.06 and counts.
        Assert.True(Click(-47));
        // Here 99.5 units falls in the right border and lands on column 9.5, which is clear.
        Assert.False(Click(49.5f));
    }

    [Fact]
    public void TouchPad_reports_press_drag_and_release_positions_their_differences_and_times()
    {
        var pad = new GameObject("pad");
        pad.AddComponent<Image>();
        var touch = pad.AddComponent<TouchPad>();
        Send(pad, ExecuteEvents.pointerDownHandler, 10, 10);
        Engine.Run(0.25f);
        Send(pad, ExecuteEvents.dragHandler, 30, 50);
        Assert.Equal(new Vector3(30, 50, 0), touch.pointV3.Value);
        // The drag delta is taken from the press at (10, 10), the only earlier point, giving (20,
        // 40) after 0.25 s.
        Assert.Equal(new Vector3(20, 40, 0), touch.deltaDragV3.Value);
        Assert.Equal(0.25f, touch.timeDeltaDrag, 3);
        Engine.Run(0.25f);
        Send(pad, ExecuteEvents.pointerUpHandler, 40, 60);
        Assert.Equal(new Vector3(10, 10, 0), touch.downPointV3.Value);
        Assert.Equal(new Vector3(40, 60, 0), touch.upPointV3.Value);
        // The release delta runs from press to release, (40,60) - (10,10), and its time spans both
        // 0.25 s steps.
        Assert.Equal(new Vector3(30, 50, 0), touch.deltaV3.Value);
        Assert.Equal(0.5f, touch.timeDrag.Value, 3);
    }

    [Fact]
    public void The_digit_validator_takes_digits_only_and_the_phone_validator_formats_a_number_moving_the_caret()
    {
        string text = "";
        int pos = 0;
        var digits = new TMP_DigitValidator();
        Assert.Equal('7', digits.Validate(ref text, ref pos, '7'));
        // A rejected character returns '\0' and leaves the caret where it was.
        Assert.Equal('\0', digits.Validate(ref text, ref pos, 'x'));
        Assert.Equal(1, pos);
        var phone = new TMP_PhoneNumberValidator();
        var carets = "1234567890".Select(ch => { phone.Validate(ref text, ref pos, ch); return pos; }).ToList();
        Assert.Equal("(123) 456-7890", text);
        // The caret jumps over separators that are added ahead of time: after the third digit it
        // passes ") " to reach 6, and after the sixth it passes "-" to reach 10.
        Assert.Equal(new[] { 2, 3, 6, 7, 8, 10, 11, 12, 13, 14 }, carets);
        Assert.Equal('\0', phone.Validate(ref text, ref pos, '-'));
    }

    [Fact]
    public void VLab_helpers_do_what_their_names_say()
    {
        Assert.Equal(new[] { "a", "b" }, VLab.parseString("a| b"));
        Assert.Equal("02:05", VLab.timeString(125.37f));
        Assert.Equal("1.2", VLab.StringFloat("-a1.2.3"));
        Assert.Equal(90, VLab.AngleForTwoPoint(Vector2.up, Vector2.zero), 3);
        Assert.Equal(new Color(1, 0, 0, 0.5f), VLab.Alpha(new Color(1, 0, 0), 0.5f));
        Assert.True(VLab.Rbool(1));
        Assert.False(VLab.Rbool(-1));
        Assert.Contains(VLab.randomElement(new[] { 3, 4 }), new[] { 3, 4 });
        Assert.Equal(0, VLab.randomElement(new int[0]));
        var list = new List<int> { 1, 2, 3, 4 };
        VLab.mixList(list);
        Assert.Equal(new[] { 1, 2, 3, 4 }, list.OrderBy(x => x));
        var parent = new GameObject("parent").transform;
        var first = VLab.spawnObj(new GameObject("child"), parent, new Vector3(1, 2, 0), Vector3.one * 2, true);
        var second = VLab.spawnObj(first, parent);
        Assert.Equal(Vector3.one * 2, first.transform.localScale);
        Assert.Equal(Vector3.zero, second.transform.localPosition);
        // Returns 1, the array index of first, which was spawned earlier and so sits lower among
        // parent's children.
        Assert.Equal(1, VLab.FirstSibling(new[] { second.transform, first.transform }));
        // Each spawn clones its source, so the clone of a clone carries "(Clone)" twice.
        Assert.Same(second, VLab.findChildObj(parent, "child(Clone)(Clone)"));
        VLab.destroyAllChild(parent, first);
        // Destroyed children go only at the end of the frame, so the count is read after one.
        Engine.Frame();
        Assert.Same(first.transform, parent.GetChild(0));
        Assert.Equal(1, parent.childCount);
    }

    [Fact]
    public void AndroidExtras_shows_a_native_toast_and_alerts_whose_buttons_reach_its_handlers_while_enabled()
    {
        var extras = new GameObject("extras").AddComponent<AndroidExtras>();
        Engine.Frame();
        Assert.Equal("toast: hi\nalert: Sure? [OK]\nalert: Sure? [OK] [Cancel]\nlog: positive clicked\nlog: negative clicked\n", Said(() =>
        {
            extras.showToast("hi");
            extras.showAlertDialog("Sure?", "OK");
            extras.showAlertDialog("Sure?", "OK", "Cancel");
            UnityAndroidExtras.instance.onAlertButtonClicked("OK");
            UnityAndroidExtras.instance.onAlertNegativeButtonClicked("Cancel");
        }));
        extras.gameObject.SetActive(false);
        // With the object inactive, the alert callback prints nothing.
        Assert.Equal("", Said(() => UnityAndroidExtras.instance.onAlertButtonClicked("OK")));
    }

    [Fact]
    public void parseString_and_timeString_edge_cases()
    {
        // An empty source prints an error and yields no items.
        Assert.Equal("error: Источник, пустая строка\n", Said(() => Assert.Empty(VLab.parseString(""))));
        Assert.Equal(new[] { "a", "b" }, VLab.parseString("a|b|"));
        Assert.Equal(new[] { "a", "", "b" }, VLab.parseString("a||b"));
        Assert.Equal("125", VLab.timeString(125.37f, 0));
        Assert.Equal("02:05:37", VLab.timeString(125.37f, 2));
        // Minutes do not roll over into hours.
        Assert.Equal("61:40", VLab.timeString(3700));
        Assert.Equal("3700", VLab.timeString(3700, 3));
    }

    [Fact]
    public void VUIAnimator_leaves_a_property_marked_minus_one_unchanged()
    {
        var animator = Obj("startAnimator").GetComponent<VUIAnimator>();
        Vector2 position = animator.rectTrans.anchoredPosition;
        Color color = animator.image.color;
        animator.stateList.Add(new VUIAnimator.State(0.2f, Vector2.one * -1, Vector3.one * 2, default, Ease.Linear, true, Vector3.zero));
        // Sending the state one step past the tween's 0.2 s leaves only the final values to check.
        VUIAnimator.SetState("start", 2);
        Engine.Run(0.3f);
        Assert.Equal(position, animator.rectTrans.anchoredPosition);
        Assert.Equal(Vector3.one * 2, animator.rectTrans.localScale);
        Assert.Equal(color, animator.image.color);
    }

    [Fact]
    public void Camera_and_light_exclude_each_other()
    {
        Preferences.cameraEnabled.Value = true;
        Assert.False(Preferences.lightEnabled.Value);
        Preferences.lightEnabled.Value = true;
        Assert.False(Preferences.cameraEnabled.Value);
        Assert.Equal(0, PlayerPrefs.GetInt("CameraEnabled"));
        Assert.Equal(1, PlayerPrefs.GetInt("LightEnabled"));
    }
}
