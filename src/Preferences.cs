/*
 * Global reactive settings for sound, vibration, camera and light, each stored in PlayerPrefs as 1
 * or 0. Subscribing in the static constructor loads each value from its key, and every later
 * change is written back. Turning camera or light on turns the other off.
 */
using System;
using UnityEngine;
using UniRx;

public class Preferences
{
    public static BoolReactiveProperty soundEnabled;
    public static BoolReactiveProperty vibrationEnabled;
    public static BoolReactiveProperty cameraEnabled;
    public static BoolReactiveProperty lightEnabled;

    static Preferences()
    {
        // Defaults apply only until the subscriptions below load the stored values.
        soundEnabled = new BoolReactiveProperty(true);
        vibrationEnabled = new BoolReactiveProperty(true);
        cameraEnabled = new BoolReactiveProperty(false);
        lightEnabled = new BoolReactiveProperty(true);

        soundEnabled
                .DoOnSubscribe(() => soundEnabled.Value = (PlayerPrefs.GetInt("SoundEnabled", 1) > 0))
                .Select((b) => b ? 1 : 0)
                .Subscribe((i) => PlayerPrefs.SetInt("SoundEnabled", i));

        vibrationEnabled
                .DoOnSubscribe(() => vibrationEnabled.Value = (PlayerPrefs.GetInt("VibrationEnabled", 1) > 0))
                .Select((b) => b ? 1 : 0)
                .Subscribe((i) => PlayerPrefs.SetInt("VibrationEnabled", i));

        cameraEnabled
                .DoOnSubscribe(() => cameraEnabled.Value = (PlayerPrefs.GetInt("CameraEnabled", 0) > 0))
                .Select((b) => b ? 1 : 0)
                .Subscribe((i) =>
                {
                    PlayerPrefs.SetInt("CameraEnabled", i);
                    // &= can only clear light, never set it; the cleared value is then saved by
                    // light's own subscription.
                    lightEnabled.Value &= !cameraEnabled.Value;
                });

        lightEnabled
                .DoOnSubscribe(() => lightEnabled.Value = (PlayerPrefs.GetInt("LightEnabled", 1) > 0))
                .Select((b) => b ? 1 : 0)
                .Subscribe((i) =>
                {
                    PlayerPrefs.SetInt("LightEnabled", i);
                    cameraEnabled.Value &= !lightEnabled.Value;
                });
    }
}
