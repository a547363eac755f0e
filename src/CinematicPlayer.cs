/*
 * Plays one cutscene for a scenario box by streaming frames from an opened asset. Request starts
 * it at once or, during a fade, parks the box for a later Play(null). Play and Begin open the file
 * for the audio language, check its signature, read a header by format and start the sound; Update
 * then waits for the clip of any started sound, moves the clock and reads frame records in order,
 * while Draw shows the frame and subtitles. Failures to find, open or parse the file, and the
 * normal end, all call Complete, which marks the box succeeded.
 */
using UnityEngine;

public class CinematicPlayer
{
	public Box m_pendingBox;

	public Cinematic m_cinematic;

	public Box m_box;

	public Texture2D m_texture;

	public byte[] m_frameData;

	public Asset m_asset = new Asset(true);

	public Sound m_sound = new Sound(Sound.TYPE.CINEMATIC);

	public int m_width;

	public int m_height;

	public float m_ratio;

	public int m_fps;

	public int m_frameCount;

	public float m_duration;

	public int m_format;

	public Rectangle m_rect;

	public Box m_nextBox;

	public bool m_waitAsset;

	public bool m_waitSound;

	public bool m_playing;

	public float m_time;

	public int m_frame;

	public int m_subtitle;

	public void Init()
	{
		m_asset.Release();
	}

	public bool IsActive()
	{
		return m_playing || m_waitSound || m_waitAsset;
	}

	public void UpdateRect()
	{
		m_rect = G.m_rcView;
	}

	public void Request(Box box)
	{
		if (G.m_game.m_fade == 0)
		{
			Play(box);
		}
		else
		{
			m_pendingBox = box;
		}
	}

	public bool Play(Box box)
	{
		// A null box means play the pending one; with none pending this returns false and leaves
		// current playback alone.
		if (box == null)
		{
			box = m_pendingBox;
			m_pendingBox = null;
			if (box == null)
			{
				return false;
			}
		}
		Stop();
		m_sound.Stop();
		Cinematic cinematic = G.m_game.GetCinematic(box.m_cinematic);
		if (cinematic == null)
		{
			Complete(box);
			return false;
		}
		string text = cinematic.m_videoFiles[G.m_game.m_audioLanguageIndex];
		if (text == "")
		{
			Complete(box);
			return false;
		}
		if (!m_asset.Open(G.m_cinematicFolder + text))
		{
			Complete(box);
			return false;
		}
		return Begin(cinematic, box);
	}

	public bool Begin(Cinematic cinematic, Box box)
	{
		// The file must open with four fixed signature bytes, and the next byte selects frames
		// decoded with LoadImage (1) or run-length data (2).
		if (m_asset.ReadByte() != 65 || m_asset.ReadByte() != 71 || m_asset.ReadByte() != 69 || m_asset.ReadByte() != 86)
		{
			m_asset.Close();
			Complete(box);
			return false;
		}
		m_format = m_asset.ReadByte();
		switch (m_format)
		{
		case 1:
			ReadImageHeader(cinematic, box);
			break;
		case 2:
			ReadRawHeader(cinematic, box);
			break;
		default:
			m_asset.Close();
			Complete(box);
			return false;
		}
		string text = cinematic.m_soundFiles[G.m_game.m_audioLanguageIndex];
		m_sound.m_name = text;
		// If the sound does not start, playback begins at once and the clock runs on game speed
		// instead.
		if (m_sound.m_name != "" && m_sound.Play(1f))
		{
			m_waitSound = true;
		}
		m_cinematic = cinematic;
		m_box = box;
		UpdateRect();
		if (!m_waitSound)
		{
			m_playing = true;
			m_time = 0f;
			m_frame = 0;
			m_subtitle = 0;
		}
		return true;
	}

	/// <summary>
	/// The header holds width, height, an fps byte, the frame count, then the size-prefixed first
	/// frame; 250 frames at 25 fps give an m_duration of 10 seconds.
	/// </summary>
	public void ReadImageHeader(Cinematic cinematic, Box box)
	{
		m_width = m_asset.ReadInt();
		m_height = m_asset.ReadInt();
		m_ratio = m_width / (float)m_height;
		m_fps = m_asset.ReadByte();
		m_frameCount = m_asset.ReadInt();
		m_duration = m_frameCount / (float)m_fps;
		int size = m_asset.ReadInt();
		byte[] data = m_asset.ReadBytes(size);
		m_texture = new Texture2D(4, 4, TextureFormat.RGB24, mipChain: false);
		m_texture.LoadImage(data);
		m_texture.filterMode = FilterMode.Bilinear;
		m_texture.wrapMode = TextureWrapMode.Clamp;
	}

	public void ReadRawHeader(Cinematic cinematic, Box box)
	{
		m_width = m_asset.ReadInt();
		m_height = m_asset.ReadInt();
		m_ratio = m_width / (float)m_height;
		m_fps = m_asset.ReadByte();
		m_frameCount = m_asset.ReadInt();
		m_duration = m_frameCount / (float)m_fps;
		int size = m_asset.ReadInt();
		byte[] data = m_asset.ReadBytes(size);
		m_frameData = G.DecodeRunLength(data);
	}

	public void Stop()
	{
		m_pendingBox = null;
		m_cinematic = null;
		m_box = null;
		G.Destroy(m_texture);
		m_texture = null;
		m_frameData = null;
		m_asset.Close();
		m_sound.Stop();
		m_nextBox = null;
		m_waitAsset = false;
		m_waitSound = false;
		m_playing = false;
		m_time = 0f;
		m_frame = 0;
		m_subtitle = 0;
	}

	public void Finish()
	{
		if (m_box != null)
		{
			// Complete runs before Stop because Stop clears m_box.
			Complete(m_box);
			Stop();
		}
	}

	public void Complete(Box box)
	{
		box.m_success = true;
		G.m_game.OnCinematicSucceeded(box.m_name);
	}

	public void Update()
	{
		if (m_waitAsset)
		{
			if (!m_asset.IsReady())
			{
				return;
			}
			m_waitAsset = false;
			Box nextBox = m_nextBox;
			m_nextBox = null;
			Begin(G.m_game.GetCinematic(nextBox.m_cinematic), nextBox);
		}
		if (m_waitSound)
		{
			// Time zero is set only once the clip exists, so the frames start with the audio.
			if (m_sound.m_clip == null)
			{
				return;
			}
			m_waitSound = false;
			m_playing = true;
			m_time = 0f;
			m_frame = 0;
			m_subtitle = 0;
		}
		if (!m_playing)
		{
			return;
		}
		// The clock follows the sound's playback position when available, so frames stay synced to
		// audio. Otherwise it adds G.m_game.m_speed each update.
		if (m_sound.m_source != null && m_sound.IsPlaying())
		{
			m_time = m_sound.m_source.time;
		}
		else
		{
			m_time += G.m_game.m_speed;
		}
		// Because m_duration is m_frameCount/m_fps, this is m_time*m_fps truncated, so at 25 fps a
		// time of 2.0 gives frame 50.
		int frame = (int)(m_time / m_duration * m_frameCount);
		if (frame != m_frame)
		{
			if (frame >= m_frameCount)
			{
				m_frame = m_frameCount;
				m_playing = false;
				Finish();
				return;
			}
			// Frame records follow the header in order, each a size then data, so every record up
			// to the target is read. For example, going from 48 to 50 skips record 49 and decodes
			// 50. A size of 0 keeps the previous image.
			for (int i = m_frame + 1; i <= frame; i++)
			{
				int size = m_asset.ReadInt();
				if (size != 0)
				{
					if (i < frame)
					{
						m_asset.Skip(size);
					}
					else if (m_format == 1)
					{
						m_texture.LoadImage(m_asset.ReadBytes(size));
					}
					else
					{
						m_frameData = G.DecodeRunLength(m_asset.ReadBytes(size));
					}
				}
			}
			m_frame = frame;
		}
	}

	public void Draw()
	{
		if (m_playing)
		{
			if (m_format == 1)
			{
				G.m_frameMaterial.mainTexture = m_texture;
				G.m_graphics.DrawMaterial(G.m_frameMaterial, m_rect, 1f, BLEND.DEFAULT);
				G.m_frameMaterial.mainTexture = null;
			}
			else
			{
				G.m_graphics.DrawData(m_frameData, m_width, m_height, m_rect);
			}
			G.m_graphics.DrawEffect(FXO.CINEMATIC_IMAGE);
			if (G.m_game.m_subtitleMode != 0)
			{
				// The search resumes from m_subtitle, and the found entry's m_index becomes the
				// next start, so later frames do not rescan earlier subtitles.
				CinematicText cinematicText = m_cinematic.GetText(m_time, m_subtitle);
				if (cinematicText != null)
				{
					m_subtitle = cinematicText.m_index;
					G.m_game.GetFont().DrawCentered(cinematicText.m_term.Get(), Color.white, G.m_rcViewUI.width * 2 / 3, 24, isBottom: true);
				}
			}
			G.m_graphics.DrawEffect(FXO.CINEMATIC_TEXT);
		}
	}
}
