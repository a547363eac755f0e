using UnityEngine;

// One sound: its file is streamed by FileBehavior through WWW into an AudioSource.
public class Sound
{
	public enum TYPE { SOUND, MUSIC, VOICE, CINEMATIC }

	public string _358 = "";
	public string m_file = "";
	public bool _707;
	public float m_volume = 1f;
	public AudioSource _722;
	public AudioClip _723;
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
	public bool __37(float volume)
	{
		string path = Application.streamingAssetsPath + "/sounds/" + (m_file != "" ? m_file : _358);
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
		_723 = null;
		m_failed = false;
		m_loads++;
		FileBehavior.Instance.OpenAudioFile(this, path);
		return true;
	}

	void Begin()
	{
		if (m_failed)
			return;
		if (_722 == null)
			_722 = FileBehavior.Instance.gameObject.AddComponent<AudioSource>();
		_722.clip = _723;
		_722.loop = _707;
		_722.volume = m_volume;
		_722.Play();
	}

	public void Stop()
	{
		m_play = false;
		if (_722 != null)
			_722.Stop();
	}

	public void SetVolume(float volume)
	{
		m_volume = volume;
		if (_722 != null)
			_722.volume = volume;
	}

	public bool __678()
	{
		return (m_play && m_loads > 0) || (_722 != null && _722.isPlaying);
	}

	public void CallbackAboutGettingMusicSuccess(WWW www, string path)
	{
		m_loads--;
		_723 = www.GetAudioClip(false, false);
		if (m_play)
			Begin();
	}

	// A failed load leaves an empty clip, so whoever waits for the clip goes on without sound.
	public void CallbackAboutGettingMusicFailed()
	{
		m_loads--;
		m_failed = true;
		_723 = AudioClip.Create(_358, 1, 1, 44100, false);
	}

	// Only an older load is cancelled: the newer one is still on its way.
	public void CallbackAboutGettingMusicCancelled()
	{
		m_loads--;
	}
}
