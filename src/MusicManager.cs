using UnityEngine;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="MusicManager"/> mutes the music.
	/// </summary>
	/// <value><c>true</c> if mute audio; otherwise, <c>false</c>.</value>
	public static bool MuteAudio {
		get { return m_instance.muteMusic; }
		set {
			if(m_instance == null)
				return;
			m_instance.muteMusic = value;
			if (!value && !m_instance.musicPlayer.isPlaying && m_instance.musicPlayer.clip != null) {
				m_instance.musicPlayer.Play();	
			} else if(value && m_instance.musicPlayer.isPlaying) {
				m_instance.musicPlayer.Pause();	
			}
		}
	}

	public List<AudioClip> m_musicList;
	public bool muteMusic;

	private float elapsedTime;

	public AudioSource musicPlayer;

	private static MusicManager m_instance;
	void Awake () {
		if (m_instance) {
			// A music manager already exists
			Destroy(gameObject);

			return;
		}
		
		m_instance = this;
		if (musicPlayer != null)
			musicPlayer.playOnAwake = false;
	}

	/// <summary>
	/// Plays the music of the given music index
	/// </summary>
	/// <param name="musicIndex">Music index.</param>
	/// <param name="volume">Volume.</param>
	public static void PlayMusic(int musicIndex, float volume = 1.0f) {
        if (musicIndex >= m_instance.m_musicList.Count || m_instance.musicPlayer.clip == m_instance.m_musicList[musicIndex])
        {
            Debug.Log("Not setting");
            return;
        }
		
		m_instance.musicPlayer.clip = m_instance.m_musicList[musicIndex];
		m_instance.musicPlayer.loop = true;
		m_instance.musicPlayer.volume = volume;
		if (m_instance.muteMusic)
			return;
		m_instance.musicPlayer.Play();
	}

	void Update () {
		elapsedTime += Time.deltaTime;
		if (elapsedTime > 0.25f && musicPlayer != null && musicPlayer.clip != null) {
			elapsedTime = 0.0f;
			if (MuteAudio && musicPlayer.isPlaying) {
				musicPlayer.Pause();
			} else if (!MuteAudio && !musicPlayer.isPlaying) {
				musicPlayer.Play();
			}
		}
	}
}
