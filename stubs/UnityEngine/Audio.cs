// Stand-in for Unity's audio (UnityEngine): clips read from WAV files (NAudio), sources that print
// what they play, and a microphone that hears the WAV the host gives it (no microphone without one).
using System;
using System.Collections.Generic;
using System.IO;
using NAudio.Wave;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float[] data;
        internal int frequency;

        public float length => data.Length / (float)frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, data = new float[lengthSamples * channels], frequency = frequency };

        /// <summary>Reads a WAV file's first channel; the clip is named after the file.</summary>
        internal static AudioClip Load(string file)
        {
            using (var reader = new WaveFileReader(file))
            {
                int channels = reader.WaveFormat.Channels;
                var provider = reader.ToSampleProvider();
                var samples = new List<float>();
                var buffer = new float[4096 * channels];
                int read;
                while ((read = provider.Read(buffer, 0, buffer.Length)) > 0)
                    for (int i = 0; i < read; i += channels)
                        samples.Add(buffer[i]);
                return new AudioClip { name = Path.GetFileNameWithoutExtension(file), data = samples.ToArray(), frequency = reader.WaveFormat.SampleRate };
            }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool mute;
        public float volume = 1;
        public bool loop;
        double startTime = -1;

        public bool isPlaying => startTime >= 0 && clip != null && (loop || Engine.now - startTime < clip.length);

        /// <summary>Prints "sound: CLIP" unless muted.</summary>
        public void Play()
        {
            startTime = Engine.now;
            if (!mute && clip != null)
                Console.WriteLine("sound: " + clip.name);
        }

        public void Stop() => startTime = -1;

        /// <summary>The last data.Length samples that the playing clip has output by game time.</summary>
        public void GetOutputData(float[] data, int channel)
        {
            long end = isPlaying ? (long)((Engine.now - startTime) * clip.frequency) : 0;
            float[] samples = clip != null ? clip.data : new float[0];
            for (int i = 0; i < data.Length; i++)
            {
                long k = end - data.Length + i;
                if (loop && samples.Length > 0)
                    k %= samples.Length;
                data[i] = k >= 0 && k < samples.Length ? samples[k] : 0;
            }
        }
    }

    public static class Microphone
    {
        static bool recording;

        /// <summary>
        /// A clip of what the microphone hears: the WAV in Engine.microphoneFile. With no file, as with
        /// no microphone or no permission, nothing records and the clip is null.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = Engine.microphoneFile != null;
            if (!recording)
                return null;
            AudioClip clip = AudioClip.Load(Engine.microphoneFile);
            clip.name = "microphone";
            return clip;
        }

        public static bool IsRecording(string deviceName) => recording;

        public static void End(string deviceName) => recording = false;

        public static int GetPosition(string deviceName) => recording ? 1 : 0;
    }
}
