using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Примечание: нельзя запускать внутри метода Awake или OnEnable, из-за порядка инициализации (Unity 5.6)
/// </summary>
public class VSound : MonoBehaviour
{
    // папка в ресурсах, где лежат все музыкальные файлы
    const string RESOURCES_SOUND_PATH = "sound";
    // имя имени префса, для сохраенения состояния звука
    const string PREFS_NAME_MUTE = "soundmute";
    const string PREFS_NAME_VOLUME = "soundvolume";
    const string TAP_CLIP_NAME = "click";

    /// <summary>
    /// One VSound object per clip, registered in Awake and removed in OnDestroy. clipsName keeps
    /// the first object for each clip name.
    /// </summary>
    static Dictionary<AudioClip, VSound> clips = new Dictionary<AudioClip, VSound>();
    static Dictionary<string, VSound> clipsName = new Dictionary<string, VSound>();

    AudioSource source;

    /// <summary>
    /// проигрывает нажатия кнопок
    /// </summary>
    public static void Tap()
    {
        VSound.Play(TAP_CLIP_NAME);
    }
    /// <summary>
    /// глобальное состояние всех звуков из hold, сохраняется в префсах mute
    /// </summary>
    public static bool mute
    {
        set
        {
            foreach (var data in clips)
            {
                data.Value.source.mute = value;
            }
            // Saved as 0/1 so the setting survives restarts. New sounds read it in Awake.
            PlayerPrefs.SetInt(PREFS_NAME_MUTE, value == false ? 0 : 1);
        }
        get
        {
            // A missing key reads as 0, so sounds start unmuted.
            return PlayerPrefs.GetInt(PREFS_NAME_MUTE) == 1;
        }
    }
    /// <summary>
    /// глобальная громкость всех звуков, сохраняется в префса
    /// </summary>
    public static float volume
    {
        set
        {
            foreach (var data in clips)
            {
                data.Value.source.volume = value;
            }
            PlayerPrefs.SetFloat(PREFS_NAME_VOLUME, value);
        }
        get
        {
            // Full volume 1 until a value has been saved.
            return PlayerPrefs.GetFloat(PREFS_NAME_VOLUME, 1);
        }
    }


    /// <summary>
    /// создать звук. звук будет произведен если в папке ресурсы/sound есть файл с именем clipName
    /// </summary>
    /// <param name="clipName">имя аудио файла</param>
    static VSound New(string clipName)
    {
        // If no such file exists, Load returns null and the dictionary lookup in New(clip) throws
        // on the null key.
        AudioClip clip = Resources.Load<AudioClip>(RESOURCES_SOUND_PATH + "/" + clipName);
        return New(clip);
    }
    /// <summary>
    /// создать звук из аудио клипа
    /// </summary>
    /// <param name="clip">аудио клип</param>
    static VSound New(AudioClip clip)
    {
        // A clip that is already loaded returns its existing object, so each clip keeps a single
        // AudioSource.
        if (clips.ContainsKey(clip))
        {
            return clips[clip];
        }
        // AddComponent<VSound> runs Awake at once, which registers the object. The AudioSource and
        // its clip must be set up before that call.
        GameObject obj = new GameObject();

        obj.AddComponent<AudioSource>().clip = clip;
        obj.GetComponent<AudioSource>().playOnAwake = false;
        obj.name = clip.name;
        return obj.AddComponent<VSound>();
    }
    void Awake()
    {
        source = GetComponent<AudioSource>();
        // Add throws if this clip is already registered. New checks for that first.
        clips.Add(source.clip, GetComponent<VSound>());
        source.volume = VSound.volume;
        source.mute = VSound.mute;
        // Clips that share a name share one name entry, and the first one wins.
        if (!clipsName.ContainsKey(source.clip.name))
        {
            clipsName.Add(source.clip.name, this);
        }
    }
    void OnDestroy()
    {
        clips.Remove(source.clip);
        clipsName.Remove(source.clip.name);
    }

    /// <summary>
    /// воспроизвести файл из папки ресурсы/sound
    /// </summary>
    /// <param name="clipName">имя фаила</param>
    public static void Play(string clipName)
    {
        // Awake indexes both dictionaries, so a lookup by name also finds clips that were started
        // through Play(AudioClip).
        if (clipsName.ContainsKey(clipName))
        {
            clipsName[clipName].play();
        }
        else
        {
            VSound sound = VSound.New(clipName);
            sound.play();
        }
    }
    public static void Play(AudioClip clip)
    {
        if (clips.ContainsKey(clip))
        {
            // в случае остановки предыдущего звука, а не воспроизведения следующего, звук звучит ужасно
            clips[clip].play();
        }
        else
        {
            VSound sound = VSound.New(clip);
            sound.play();
        }
    }
    // Private function to start the audio
    void play()
    {
        source.Play();
    }

    void stop()
    {
        source.Stop();
    }

    /// <summary>
    /// остановить воспроизведения всех звуков, звук клика не трогается
    /// </summary>
    public static void StopAllSounds()
    {
        foreach (var data in clips)
        {
            // The tap sound is recognised by object name, which New copies from the clip name.
            if (data.Value.name != TAP_CLIP_NAME)
                data.Value.stop();
        }
    }
    /// <summary>
    /// Уничтожить все звуки созданый
    /// </summary>
    public static void DestroyAllSounds()
    {
        // Finds objects by type rather than through the registry. Destroyed objects unregister
        // themselves in OnDestroy.
        VSound[] sounds = GameObject.FindObjectsOfType<VSound>();
        for (var i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].name != TAP_CLIP_NAME)
                GameObject.Destroy(sounds[i].gameObject);
        }
    }
}
