/*
 * A scene-wide sound-effect player. The first instance to wake becomes the static instance, and
 * any later copy destroys its own game object. The static PlaySFX calls check the mute flag, then
 * play a clip at once through NGUITools, or through a coroutine on the instance when the delay is
 * nonzero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	public List<AudioClip> m_sfxList;		//list of all sfx
	
	private static AudioManager m_instance;	//singleton instance
	
	public bool muteAudio=false;
	
	static public bool MuteAudio {
		get {
			return m_instance.muteAudio;
		}
		set {
			if(m_instance!=null)
				m_instance.muteAudio = value;
		}
	}

	void Awake()
	{
		//check instance
		if(m_instance){
			Destroy(gameObject);
			return;
		}

		//set static instance pointer
		m_instance = this;
	}
	
	IEnumerator playDelayedSound(AudioClip clip, float volume, float delay) {
		// A negative delay passed to PlaySFX reaches this line and plays without waiting.
		if(delay>0) {
			yield return new WaitForSeconds(delay);
		}
		NGUITools.PlaySound(clip,volume);
	}
	
	//playSFX with index of our sound.
	static public void PlaySFX(int index, float volume=1, float delay=0) {
		if(MuteAudio)
			return;
		
		// Only the upper bound is checked: with 3 clips, an index of 3 or more plays nothing.
		if(m_instance.m_sfxList.Count>index) {
			if(delay==0) {
				NGUITools.PlaySound(m_instance.m_sfxList[index],volume);
			} else {
				m_instance.StartCoroutine(m_instance.playDelayedSound(m_instance.m_sfxList[index],volume, delay));
			}
		}
	}
	
	//playSFX with sound given.
	static public void PlaySFX(AudioClip sfx, float volume = 1, float delay=0)
	{
		if(MuteAudio)
			return;
		
		if(sfx != null) {
			if(delay==0) {
				NGUITools.PlaySound(sfx,volume);
			} else {
				m_instance.StartCoroutine(m_instance.playDelayedSound(sfx, volume,delay));
			}
		}
	}
}
