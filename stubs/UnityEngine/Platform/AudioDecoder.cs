// Decodes the sound a WWW downloaded (WAV as plain code, Ogg Vorbis through the NVorbis package) into an AudioClip of the stand-in.
using System;
using System.IO;
using System.Text;
using NVorbis;

namespace UnityEngine
{
    internal static class AudioDecoder
    {
        internal static AudioClip Decode(string name, byte[] bytes, AudioType type, bool threeD, bool stream)
        {
            if (type == AudioType.UNKNOWN) type = Sniff(bytes);
            float[] samples = null; int channels = 0, rate = 0;
            try
            {
                if (type == AudioType.WAV) samples = Wav(bytes, out channels, out rate);
                else if (type == AudioType.OGGVORBIS) samples = Ogg(bytes, out channels, out rate);
            }
            catch (Exception e) when (e is InvalidDataException || e is ArgumentException || e is EndOfStreamException || e is IndexOutOfRangeException)
            { samples = null; }
            if (samples == null || channels <= 0)
            {
                Debug.LogError("WWW.GetAudioClip: can't decode '" + name + "' as " + type);
                return null;
            }
            int position = 0;
            return AudioClip.Create(name, samples.Length / channels, channels, rate, threeD, stream,
                buffer =>
                {
                    int n = Math.Max(0, Math.Min(buffer.Length, samples.Length - position));
                    Array.Copy(samples, position, buffer, 0, n);
                    Array.Clear(buffer, n, buffer.Length - n);
                    position += n;
                },
                frame => { position = Math.Max(0, Math.Min(samples.Length, frame * channels)); });
        }

        static AudioType Sniff(byte[] b)
        {
            if (b.Length >= 4 && Encoding.ASCII.GetString(b, 0, 4) == "OggS") return AudioType.OGGVORBIS;
            if (b.Length >= 12 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE") return AudioType.WAV;
            return AudioType.UNKNOWN;
        }

        static float[] Ogg(byte[] bytes, out int channels, out int rate)
        {
            using (var reader = new VorbisReader(new MemoryStream(bytes), true))
            {
                channels = reader.Channels; rate = reader.SampleRate;
                var all = new MemoryStream();
                var buffer = new float[4096 * Math.Max(1, channels)];
                var w = new BinaryWriter(all);
                int n;
                while ((n = reader.ReadSamples(buffer, 0, buffer.Length)) > 0) for (int i = 0; i < n; i++) w.Write(buffer[i]);
                var samples = new float[all.Length / 4];
                Buffer.BlockCopy(all.GetBuffer(), 0, samples, 0, samples.Length * 4);
                return samples;
            }
        }

        // RIFF/WAVE with 8, 16, 24 or 32 bit integer PCM, or 32 bit float.
        static float[] Wav(byte[] b, out int channels, out int rate)
        {
            channels = rate = 0;
            if (Sniff(b) != AudioType.WAV) return null;
            int format = 0, bits = 0;
            for (int at = 12; at + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, at, 4);
                int size = BitConverter.ToInt32(b, at + 4), body = at + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToUInt16(b, body); channels = BitConverter.ToUInt16(b, body + 2);
                    rate = BitConverter.ToInt32(b, body + 4); bits = BitConverter.ToUInt16(b, body + 14);
                    if (format == 0xFFFE && size >= 26) format = BitConverter.ToUInt16(b, body + 24);
                }
                else if (id == "data" && channels > 0)
                {
                    int step = bits / 8, count = Math.Min(size, b.Length - body) / Math.Max(1, step);
                    var samples = new float[count];
                    for (int i = 0; i < count; i++)
                    {
                        int p = body + i * step;
                        if (format == 3 && bits == 32) samples[i] = BitConverter.ToSingle(b, p);
                        else if (format != 1) return null;
                        else if (bits == 8) samples[i] = (b[p] - 128) / 128f;
                        else if (bits == 16) samples[i] = BitConverter.ToInt16(b, p) / 32768f;
                        else if (bits == 24) samples[i] = ((b[p] << 8 | b[p + 1] << 16 | b[p + 2] << 24) >> 8) / 8388608f;
                        else if (bits == 32) samples[i] = BitConverter.ToInt32(b, p) / 2147483648f;
                        else return null;
                    }
                    return samples;
                }
                at = body + size + (size & 1);
            }
            return null;
        }
    }
}
