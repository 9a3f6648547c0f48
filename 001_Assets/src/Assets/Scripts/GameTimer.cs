/*
 * Keeps a game clock as whole minutes plus fractional seconds. Update advances it by
 * Time.deltaTime only while running, counting up by default or down in eDown mode. Pause and Stop
 * both just clear the running flag, and Reset zeroes the value without stopping the clock.
 * GameFlow stores its float minutes with scores and restores a total through SetFloatTotalSeconds.
 */
using System;
using UnityEngine;

[Serializable]
public class GameTimer : MonoBehaviour
{
	private int iMinutes;

	private float fSeconds;

	private bool timerOn;

	private ETIMERMODE gameTimerMode;

	public GameTimer()
	{
		gameTimerMode = ETIMERMODE.eUp;
	}

	public virtual void SetMode(ETIMERMODE mode)
	{
		gameTimerMode = mode;
	}

	public virtual ETIMERMODE GetMode()
	{
		return gameTimerMode;
	}

	public virtual void Pause()
	{
		timerOn = false;
	}

	public virtual bool IsRunning()
	{
		return timerOn;
	}

	public virtual void Start()
	{
		timerOn = true;
	}

	public virtual void Stop()
	{
		timerOn = false;
	}

	public virtual void Reset()
	{
		iMinutes = 0;
		fSeconds = 0;
	}

	public virtual void Set(int mins, int secs)
	{
		iMinutes = mins;
		fSeconds = secs;
		while (fSeconds > 60f)
		{
			fSeconds -= 60f;
			iMinutes++;
		}
	}

	public virtual void Update()
	{
		if (timerOn)
		{
			if (gameTimerMode == ETIMERMODE.eUp)
			{
				fSeconds += Time.deltaTime;
				if (fSeconds >= 60f)
				{
					// On reaching 60, seconds restart at 0 and one minute is added.
					fSeconds = 0;
					iMinutes++;
				}
			}
			else if (gameTimerMode == ETIMERMODE.eDown)
			{
				fSeconds -= Time.deltaTime;
				if (fSeconds < 0)
				{
					fSeconds += 60f;
					iMinutes--;
				}
				// Counting down past 00:00 resets the clock to zero and stops it.
				if (iMinutes < 0)
				{
					Reset();
					timerOn = false;
				}
			}
		}
	}

	/// <summary>
	/// Pads to two digits where needed: 5 min 7 s gives "05:07", 12 min 7 s gives "12:07".
	/// </summary>
	public virtual string GetString()
	{
		int iseconds = default(int);
		iseconds = (int) fSeconds;
		if (iseconds < 10 && iMinutes < 10)
		{
			return "0" + iMinutes + ":0" + iseconds;
		}
		else if (iseconds >= 10)
		{
			if (iMinutes >= 10)
			{
				return string.Empty + iMinutes + ":" + iseconds;
			}
			else
			{
				return "0" + iMinutes + ":" + iseconds;
			}
		}
		else
		{
			return string.Empty + iMinutes + ":0" + iseconds;
		}
	}

	public virtual float GetFloatMinutes()
	{
		return iMinutes + fSeconds / 60f;
	}

	public virtual float GetFloatSeconds()
	{
		return fSeconds;
	}

	public virtual float GetFloatTotalSeconds()
	{
		return fSeconds + iMinutes * 60;
	}

	public virtual void SetFloatTotalSeconds(float total)
	{
		// Splits a total into minutes and seconds; for example, 125.5 gives 2 minutes and 5.5
		// seconds.
		iMinutes = (int) (total / 60f);
		fSeconds = total - iMinutes * 60f;
	}

	public virtual void Main()
	{
	}
}
