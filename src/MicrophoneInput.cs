/*
 * Records the default microphone into a looping one-second clip played through the attached
 * AudioSource. While recording, each frame it writes the mean absolute level of 256 output
 * samples, multiplied by sensitivity, into loudness.
 */
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MicrophoneInput : MonoBehaviour
{
    public FloatReactiveProperty loudness;

    AudioSource audio;
    public float sensitivity = 100;

    public bool isRecord;

    readonly float[] data = new float[256];

    public void Record()
    {
        audio = GetComponent<AudioSource>();
        audio.clip = Microphone.Start(null, true, 1, 44100);
        audio.loop = true;
        // Busy-waits until the microphone has written samples so playback starts on real data.
        while (Microphone.IsRecording(null) && !(Microphone.GetPosition(null) > 0)) { }
        audio.Play();
        isRecord = true;
    }

    public void StopRecord()
    {
        isRecord = false;
        Microphone.End(null);
        GetComponent<AudioSource>().Stop();
    }

    void Update()
    {
        if (!isRecord)
        {
            return;
        }
        loudness.Value = GetAveragedVolume() * sensitivity;
    }

    float GetAveragedVolume()
    {
        float current = 0;
        audio.GetOutputData(data, 0);
        foreach (float s in data)
        {
            current += Mathf.Abs(s);
        }
        // Mean of absolute values: samples all at 0.01 give 0.01, which becomes 1 at sensitivity
        // 100.
        return current / data.Length;
    }
}
