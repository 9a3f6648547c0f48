/*
 * Drives the object's Animation from a slash-separated parameter string supplied through
 * SceneModifier, whose first token names the mode. Once, Loop and PingPong set the wrap mode and
 * play, leaving Update nothing to do. DelayLoop plays once and then, each time the clip has
 * stopped, waits a random time between the second and third tokens before replaying.
 * DelayLoopStart does the same but also waits before the first play. CommitParameters must run
 * before Update does anything.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AnimControl: SceneModifier
{
           [Serializable]
           enum EAnimType
           {
              
              ONCE=0, 
   
              LOOP, 
   
              PINGPONG, 
   
              DELAYLOOP, 
   
              DELAYLOOPSTART
           }

              private float fMinRestartDelay = 0;
              private float fMaxRestartDelay = 0;
              /// <summary>
              /// Seconds left before the next replay; 0 means no wait is pending.
              /// </summary>
              private float fRestartDelay = 0;
              private EAnimType eType = (EAnimType)EAnimType.ONCE;
              private bool bInitialised = false;

                 public override void  Update (  ) 
                 {
                 	if (bInitialised)
                 	{
                 		if (eType == EAnimType.ONCE)
                 		{
                 			return;
                 		}
                 		else if (eType == EAnimType.LOOP)
                 		{
                 			return;
                 		}
                 		else if (eType == EAnimType.PINGPONG)
                 		{
                 			return;
                 		}
                 		else if (eType == EAnimType.DELAYLOOP || eType == EAnimType.DELAYLOOPSTART)
                 		{
                 			// A stopped clip with no pending wait draws a fresh delay within both
                 			// bounds; e.g. tokens 2 and 5 give a wait of 2 to 5 seconds.
                 			if (animation.isPlaying == false && fRestartDelay == 0)
                 				fRestartDelay = UnityEngine.Random.Range(fMinRestartDelay, fMaxRestartDelay);

                 			if (fRestartDelay > 0)
                 			{
                 				fRestartDelay -= Time.deltaTime;
								if (fRestartDelay <= 0)
	                 			{
	                 				animation.Play();
	                 				// Resetting to 0 lets the next stop draw a new delay.
	                 				fRestartDelay = 0;
	                 			}
                 			}
                 		}
                 	}
                 }

                 /// <summary>
                 /// The component stays on the object so Update can drive the delayed replays.
                 /// </summary>
                 public override bool  DestroyAfterAdd (  ) 
                 {
                 	return false;
                 }

                 public override void  CommitParameters (  ) 
                 {
                 	// E.g. "DelayLoop/2/5" selects DelayLoop with 2 and 5 second bounds; the delay
                 	// modes read tokens 1 and 2, so both must be present.
                 	String[] sParams= GetParameters().Split(new string[]{"/"},System.StringSplitOptions.None);
                 	
                 	fRestartDelay = 0;
                 	
                 	if (sParams[0] == "Once")
                 	{
                 		animation.wrapMode = WrapMode.Once;
	                 	eType = EAnimType.ONCE;
	                 	animation.Play();
    	            }
                 	else if (sParams[0] == "Loop")
                 	{
                 		animation.wrapMode = WrapMode.Loop;
                 		eType = EAnimType.LOOP;
                 		animation.Play();
                 	}
                 	else if (sParams[0] == "PingPong")
                 	{
                 		animation.wrapMode = WrapMode.PingPong;
                 		eType = EAnimType.PINGPONG;
                 		animation.Play();
                 	}
                 	else if (sParams[0] == "DelayLoop")
                 	{
                 		animation.wrapMode = WrapMode.Once;
                 		eType = EAnimType.DELAYLOOP;
                 		fMinRestartDelay = UnityBuiltins.parseFloat(sParams[1]);
                 		fMaxRestartDelay = UnityBuiltins.parseFloat(sParams[2]);
                 		animation.Play();
                 	}
                 	else if (sParams[0] == "DelayLoopStart")
                 	{
                 		animation.wrapMode = WrapMode.Once;
                 		eType = EAnimType.DELAYLOOPSTART;
                 		fMinRestartDelay = UnityBuiltins.parseFloat(sParams[1]);
                 		fMaxRestartDelay = UnityBuiltins.parseFloat(sParams[2]);
                 		fRestartDelay = 0;
                 		// With auto-play off and the clip stopped, the first Update sees no
                 		// playback and starts the first delay.
                 		animation.playAutomatically = false;
                 		animation.Stop();
                 	}
                 			
               		// An unrecognised mode changes nothing here but still marks the component
               		// initialised, keeping the previous mode.
               		bInitialised = true;
                 }

                 public override void  Finalise (  ) 
                 {}
}
