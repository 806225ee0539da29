// Stand-in for UnityEngine.AudioClip and AudioSource (Unity's engine is not available here): a clip keeps its samples
// (streamed clips read them from their callback when asked); a source plays silently, its time following the game clock.
using System;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

    public sealed class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);

        float[] data;
        PCMReaderCallback reader;
        PCMSetPositionCallback setPosition;

        internal AudioClip() { name = ""; }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? samples / (float)frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return Create(name, lengthSamples, channels, frequency, false, stream, null, null); }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback) { return Create(name, lengthSamples, channels, frequency, false, stream, pcmreadercallback, null); }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback) { return Create(name, lengthSamples, channels, frequency, false, stream, pcmreadercallback, pcmsetpositioncallback); }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) { return Create(name, lengthSamples, channels, frequency, _3D, stream, null, null); }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream, PCMReaderCallback pcmreadercallback) { return Create(name, lengthSamples, channels, frequency, _3D, stream, pcmreadercallback, null); }
        // A clip that is not streamed reads all its samples from the callback at once, as Unity does.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
            var clip = new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, reader = pcmreadercallback, setPosition = pcmsetpositioncallback };
            if (!stream) clip.Samples();
            return clip;
        }

        float[] Samples()
        {
            if (data != null) return data;
            data = new float[samples * channels];
            if (reader == null) return data;
            setPosition?.Invoke(0);
            var chunk = new float[Math.Min(data.Length, 4096 * channels)];
            for (int at = 0; at < data.Length; at += chunk.Length)
            {
                int n = Math.Min(chunk.Length, data.Length - at);
                if (n != chunk.Length) chunk = new float[n];
                reader(chunk);
                Array.Copy(chunk, 0, data, at, n);
            }
            return data;
        }
        public bool GetData(float[] buffer, int offsetSamples)
        {
            var d = Samples();
            int start = offsetSamples * channels, n = Math.Max(0, Math.Min(buffer.Length, d.Length - start));
            if (start < 0 || start > d.Length) return false;
            Array.Copy(d, start, buffer, 0, n);
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        bool playing, paused;
        float position, since;

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        // Changing the clip stops the source, as in Unity.
        public AudioClip clip { get { return clipValue; } set { if (value != clipValue) { playing = paused = false; position = 0f; } clipValue = value; } }

        void Advance()
        {
            if (playing && !paused)
            {
                position += (Time.time - since) * pitch;
                float length = clipValue != null ? clipValue.length : 0f;
                if (length > 0f && position >= length)
                {
                    if (loop) position %= length;
                    else { playing = false; position = 0f; }
                }
            }
            since = Time.time;
        }
        public float time
        {
            get { Advance(); return position; }
            set { Advance(); position = Mathf.Clamp(value, 0f, clipValue != null ? clipValue.length : 0f); }
        }
        public bool isPlaying { get { Advance(); return playing && !paused; } }

        public void Play()
        {
            if (clipValue == null) return;
            Advance();
            if (playing && !paused) position = 0f;
            playing = true; paused = false;
        }
        public void Stop() { playing = paused = false; position = 0f; }
        public void Pause() { Advance(); paused = true; }

        internal override string Shown()
        {
            if (clipValue == null) return "no clip";
            return ShownText.Q(clipValue.name) + (isPlaying ? " playing " : paused ? " paused " : " stopped ") + ShownText.F(position) + "/" + ShownText.F(clipValue.length)
                + " s volume " + ShownText.F(volume) + (loop ? " loop" : "");
        }
    }
}
