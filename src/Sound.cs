using UnityEngine;

// One sound: its file is streamed by FileBehavior through WWW into an AudioSource.
public class Sound
{
	public enum TYPE { SOUND, MUSIC, VOICE, CINEMATIC }

	public string m_name = "";
	public string m_file = "";
	public bool m_loop;
	public float m_volume = 1f;
	public AudioSource m_source;
	public AudioClip m_clip;
	string m_path = "";
	int m_loads;
	bool m_play;
	bool m_failed;

	// The type only sorts the game's sounds: all play alike.
	public Sound(TYPE type)
	{
	}

	// Plays the file (by default the name) from its start; a file not loaded yet plays once
	// FileBehavior has it. False when its load failed.
	public bool Play(float volume)
	{
		string path = Application.streamingAssetsPath + "/sounds/" + (m_file != "" ? m_file : m_name);
		m_volume = volume;
		m_play = true;
		if (path == m_path)
		{
			if (m_loads == 0)
				Begin();
			return !m_failed;
		}
		if (m_loads > 0)
			FileBehavior.Instance.Cancel(this);
		m_path = path;
		m_clip = null;
		m_failed = false;
		m_loads++;
		FileBehavior.Instance.OpenAudioFile(this, path);
		return true;
	}

	void Begin()
	{
		if (m_failed)
			return;
		if (m_source == null)
			m_source = FileBehavior.Instance.gameObject.AddComponent<AudioSource>();
		m_source.clip = m_clip;
		m_source.loop = m_loop;
		m_source.volume = m_volume;
		m_source.Play();
	}

	public void Stop()
	{
		m_play = false;
		if (m_source != null)
			m_source.Stop();
	}

	public void SetVolume(float volume)
	{
		m_volume = volume;
		if (m_source != null)
			m_source.volume = volume;
	}

	public bool IsPlaying()
	{
		return (m_play && m_loads > 0) || (m_source != null && m_source.isPlaying);
	}

	public void CallbackAboutGettingMusicSuccess(WWW www, string path)
	{
		m_loads--;
		m_clip = www.GetAudioClip(false, false);
		if (m_play)
			Begin();
	}

	// A failed load leaves an empty clip, so whoever waits for the clip goes on without sound.
	public void CallbackAboutGettingMusicFailed()
	{
		m_loads--;
		m_failed = true;
		m_clip = AudioClip.Create(m_name, 1, 1, 44100, false);
	}

	// Only an older load is cancelled: the newer one is still on its way.
	public void CallbackAboutGettingMusicCancelled()
	{
		m_loads--;
	}
}
