/*
 * Wraps one AudioSource as a playback channel that records the effect it is playing, its start
 * time from Time.time and whether it must finish. PlayEffect sets up and starts the source, and
 * Stop resets these values to idle before stopping it.
 */
using System;

using UnityEngine;

[Serializable]
public class SfxChannel
{
    public float            m_startPlayTime;
    public int              m_effectID;
    /// <summary>
    /// PlayEffect and Stop both use this field without a null check, so it must be assigned before
    /// either is called.
    /// </summary>
    public AudioSource  m_soundSource;
    public bool             m_mustComplete;

    public SfxChannel()
    {
        m_startPlayTime = 0;
        m_effectID = 0;
        m_mustComplete = false;
    }

    public virtual void PlayEffect(AudioClip clip, int effectID, float volume, float pitch, bool mustComplete)
    {
        m_startPlayTime = Time.time;
        m_effectID = effectID;
        m_mustComplete = mustComplete;
        m_soundSource.clip = clip;
        m_soundSource.volume = volume;
        m_soundSource.pitch = pitch;
        m_soundSource.Play() ;
    }

    public virtual void Stop()
    {
        m_startPlayTime = 0;
        m_effectID = 0;
        m_mustComplete = false;
        m_soundSource.Stop();
    }
}
