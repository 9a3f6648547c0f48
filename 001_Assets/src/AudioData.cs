/*
 * Serializable record that pairs an AudioClip with an AudioTag, a priority, a compression flag and
 * an effect ID from one of three enums. Each typed constructor stores the ID for its own enum and
 * sets the other two to NONE.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioData 
{
	public AudioClip audioClip;
	public AudioTag audioTag;
    public UISoundEffectsIDs m_uiFXID;
    public SoundEffectsIDs m_sfxID;
    public AmbientEffectsIDs m_ambientID;
    public float priority;
    /// <summary>
    /// Starts as true, and every constructor sets it again, so new instances are always marked
    /// compressed.
    /// </summary>
    public bool compressed = true;
    public AudioData()
	{
        compressed = true;
	}
    public AudioData(AudioClip clip, AudioTag tag, AmbientEffectsIDs id)
	{
        compressed = true;
		audioClip = clip;
		audioTag = tag;
        m_ambientID = id;
        m_sfxID = SoundEffectsIDs.NONE;
        m_uiFXID = UISoundEffectsIDs.NONE;
	}
    public AudioData(AudioClip clip, AudioTag tag, SoundEffectsIDs id)
    {
        compressed = true;
        audioClip = clip;
        audioTag = tag;
        m_sfxID = id;
        m_ambientID = AmbientEffectsIDs.NONE;
        m_uiFXID = UISoundEffectsIDs.NONE;
    }
    public AudioData(AudioClip clip, AudioTag tag, UISoundEffectsIDs id)
    {
        compressed = true;
        audioClip = clip;
        audioTag = tag;
        m_uiFXID = id;
        m_sfxID = SoundEffectsIDs.NONE;
        m_ambientID = AmbientEffectsIDs.NONE;
    }
}
