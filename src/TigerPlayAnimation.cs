/*
 * A task that plays one named animation clip on its Owner, optionally with a one-shot sound loaded
 * from Resources, and marks itself Done when the clip stops or reaches its length.
 */
using UnityEngine;

public class TigerPlayAnimation : TigerTask
{
	public string AnimName;
	public string AudioName;
	public float FadeTime;

	/// <summary>
	/// Kept from Start so Update can compare the clip's current time with its length.
	/// </summary>
	private AnimationState anim;
	private float elapsed;
	private float animLength = 1;
	
	public TigerPlayAnimation ()
	{
		
	}
	
	public override void Start (TigerTask caller)
	{
		base.Start(caller);
		
		anim = Owner.animation[AnimName];
		
		// A missing clip finishes the task at once, so anything waiting on WaitDone continues
		// instead of waiting forever.
		if(anim == null)
		{
			Debug.LogError("Animation " + AnimName + " not found ");
			Done = true;
			return;
		}
		
		// Default wrap mode is used so the clip ends after one pass and the done checks in Update
		// can trigger.
		anim.wrapMode = WrapMode.Default;
		
		Owner.animation.Play(AnimName);
		
		
		animLength = anim.length;
		
		Debug.Log("Play Animation " + AnimName);
		
		if(!string.IsNullOrEmpty(AudioName))
		{
			AudioClip clip = Resources.Load<AudioClip>(AudioName);
			
			if(clip!= null)
			{
				Owner.audio.PlayOneShot(clip);
			}
			else
			{
				Debug.LogError("Audio " + AudioName + " not found");
			}			
		}
		
	}

    public override void Update()
    {
        // Done is set when another clip has replaced this one or when playback time has reached
        // the clip length, whichever happens first.
        if (!Owner.animation.IsPlaying(AnimName))
        {
            Progress = 100;
            Done = true;
            return;
        }
        else if (anim.time >= anim.length)
        {			
            Progress = 100;

            Done = true;

            return;
        }
    }

	public override void End ()
	{
		
	}
}
