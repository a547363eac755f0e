// Stand-in for the Unity engine: Resources from a folder on disk, WWW over local files, audio clips and sources.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}

	public static class Resources
	{
		// Looks in the Resources folder of the data folder: "Texts/font" is Texts/font.bytes (or .txt), "Textures/font" an image.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Application.streamingAssetsPath, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				string ext = Path.GetExtension(file);
				if (systemTypeInstance == typeof(TextAsset) && (ext == ".bytes" || ext == ".txt"))
					return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
				Texture2D tex = new Texture2D(4, 4) { name = Path.GetFileName(path) };
				if (systemTypeInstance == typeof(Texture2D) && tex.LoadImage(File.ReadAllBytes(file)))
					return tex;
			}
			return null;
		}
	}

	// A local file ("file://" + path, or a plain path), read at once and reported done after a frame, as a download would be.
	public class WWW : IDisposable
	{
		int m_frame = PlayerLoop.m_frame;
		byte[] m_bytes;
		string m_error;

		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path))
				m_bytes = File.ReadAllBytes(path);
			else
				m_error = "Couldn't open file " + path;
		}

		public bool isDone { get { return PlayerLoop.m_frame > m_frame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_error : null; } }

		public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClip.FromWav(isDone && m_bytes != null ? m_bytes : new byte[0]); }

		public void Dispose() { m_bytes = null; }
	}

	public class AudioClip : Object
	{
		// Seconds, from a WAV file's RIFF header (its data size over its byte rate); 0 for anything else.
		public float length { get; private set; }

		AudioClip(string name, float length) { this.name = name; this.length = length; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip(name, (float)lengthSamples / frequency);
		}

		internal static AudioClip FromWav(byte[] d)
		{
			AudioClip clip = new AudioClip("", 0f);
			if (d.Length < 12 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE")
				return clip;
			int byteRate = 0;
			for (int i = 12; i + 8 <= d.Length; )
			{
				string id = Encoding.ASCII.GetString(d, i, 4);
				int size = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(i + 4));
				if (size < 0)
					break;
				if (id == "fmt " && i + 20 <= d.Length)
					byteRate = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(i + 16));
				else if (id == "data")
				{
					clip.length = byteRate > 0 ? (float)size / byteRate : 0f;
					break;
				}
				i += 8 + size + (size & 1);
			}
			return clip;
		}
	}

	// Plays nothing aloud: its time runs on with the frames while playing, and it stops at the clip's end unless looping.
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float time;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (isPlaying)
				time = 0f;
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0f;
		}

		internal void Advance(float dt)
		{
			if (!isPlaying)
				return;
			time += dt;
			if (time < clip.length)
				return;
			if (loop && clip.length > 0f)
				time %= clip.length;
			else
				Stop();
		}
	}
}
