/*
 * Holds one external file's content as bytes, text, texture or audio clip, and the type field
 * records which kind was last set. Audio is built from a download held by SetDownload.
 * GetAudioClip waits until that download is done, then picks the audio type from the URL's
 * extension after trailing parameters are stripped. Ogg Vorbis data is read by an NVorbis reader
 * that fills a streaming clip through the read and seek callbacks below. Other formats use the
 * download's own clip builder.
 */
using UnityEngine;
using System;
using System.IO;
using NVorbis;
[System.Serializable]
public class ExternalFileStruct {
	public string id;
	public string url;
	public FileType type;
	public byte[] raw;
	public string text;
	public Texture2D texture;
	public AudioClip audioClip;
	public WWW www;
	public bool audioClipThreeD;
    public VorbisReader vorbis;
	private DownloadStruct download;
	public ExternalFileStruct() {
		id = String.Empty;
		url = String.Empty;
		type = FileType.None;
		text = String.Empty;
	}
	/// <summary>
	/// Null content is ignored, which leaves the earlier content and type in place.
	/// </summary>
	public virtual void SetContent(byte[] content) {
		if (content != null) {
			raw = content;
			type = FileType.Raw;
		}
	}
	/// <summary>
	/// A null or empty string is ignored, so text never becomes empty through this overload.
	/// </summary>
	public virtual void SetContent(string content) {
		if (!String.IsNullOrEmpty(content)) {
			text = content;
			type = FileType.Text;
		}
	}
	public virtual void SetContent(Texture2D content) {
		if (content) {
			texture = content;
			type = FileType.Texture;
		}
	}
	public virtual void SetContent(AudioClip content) {
		if (content) {
			audioClip = content;
			type = FileType.Audio;
		}
	}
	public virtual void ClearContent() {
		raw = null;
		text = String.Empty;
		texture = null;
		audioClip = null;
		type = FileType.None;
	}
    public virtual void GetAudioClip(ExternalAudioType audioType) {
        if (download != null) {
            string ex = kUtils.ExtractExtension(kUtils.ClearUrlParameterListFromEnd(download.url));
			// If the download is not done or the URL has no extension, nothing changes and the
			// download is kept, so a later call can try again.
			if (download.isDone) if(ex.Length > 0) {
                if (kExternalAudioTypeExtensions.GetAudioType(ex) == AudioType.OGGVORBIS) {
                    MemoryStream memoryStream = new MemoryStream(download.bytes);
                    vorbis = new NVorbis.VorbisReader(memoryStream, false);

                    // The special creation function for streaming, passes in callbacks
                    int channels = vorbis.Channels;
                    int rate = vorbis.SampleRate;
                    // The reader's sample count is cast to int and passed as the clip's length in
                    // samples.
                    int numChannelsTimesSamples = (int)vorbis.TotalSamples;
                    // The stream flag is true, so the clip pulls its sample data through
                    // OnAudioRead as it plays instead of holding it all at once.
                    audioClip = AudioClip.Create("ogg", numChannelsTimesSamples, channels, rate, false, true, OnAudioRead, OnAudioSetPosition);
                } else audioClip = download.GetAudioClip(audioClipThreeD, true, kExternalAudioTypeExtensions.GetAudioType(ex));
                type =  FileType.Audio;
                if (audioClip) audioClip.name = kUtils.ExtractFileName(id);
                // Dropping the download makes any further call do nothing until SetDownload
                // supplies a new one.
                download = null;
			}
        }
    }
	public virtual DownloadStruct GetDownload() {
		return download;
	}
	public virtual void SetDownload(DownloadStruct _download) {
		download = _download;
	}

    public virtual void OnAudioRead(float[] buffer) {
        try {
            // An ArgumentOutOfRangeException from the read is swallowed, and the buffer keeps
            // whatever the read left in it.
            vorbis.ReadSamples(buffer, 0, buffer.Length);
        } catch (ArgumentOutOfRangeException) {
            
        }
    }

    public virtual void OnAudioSetPosition(int newPosition) {
        vorbis.DecodedPosition = newPosition;
    }
}

[System.Serializable]
public class kExternalAudioTypeExtensions {
    [System.NonSerialized]
    public static kExternalAudioTypeExtensions[] audioTypeExtensions = new kExternalAudioTypeExtensions[] {
    	new kExternalAudioTypeExtensions("mp3", AudioType.MPEG),
    	new kExternalAudioTypeExtensions("ogg", AudioType.OGGVORBIS),
    	new kExternalAudioTypeExtensions("wav", AudioType.WAV),
    	new kExternalAudioTypeExtensions("aiff", AudioType.AIFF),
    	new kExternalAudioTypeExtensions("aif", AudioType.AIFF),
    	new kExternalAudioTypeExtensions("mod", AudioType.MOD),
    	new kExternalAudioTypeExtensions("it", AudioType.IT),
    	new kExternalAudioTypeExtensions("s3m", AudioType.S3M),
    	new kExternalAudioTypeExtensions("xm", AudioType.XM)
    };
	public string extension = String.Empty;
	public AudioType audioType;
	public kExternalAudioTypeExtensions(string extension, AudioType audioType) {
		this.extension = extension;
		this.audioType = audioType;
	}
	/// <summary>
	/// The table is searched in order and the first matching extension wins, so both "aif" and
	/// "aiff" give AIFF. Any extension not in the table returns UNKNOWN.
	/// </summary>
	public static AudioType GetAudioType(string extension) {
		for (int i = 0; i < audioTypeExtensions.Length; i++) {
			if(kUtils.StringsEqual(audioTypeExtensions[i].extension, extension, true)) return audioTypeExtensions[i].audioType;
		}
		return AudioType.UNKNOWN;
	}
}
