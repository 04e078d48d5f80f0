/*
 * Runs the tiger's in-car animation as coroutines on the owning Tiger. start() plays one animation
 * at a time and picks the next from the name of the one that just finished. Update turns
 * window-click events into a hand-out sequence on that side. The two coroutines share
 * currentAnimation and pauseLoopAnim: the hand-out raises the flag so the loop idles, plays its
 * own animations, then clears it so the loop carries on from what it left playing.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class TigerInGameBehaviour : TigerTask
{
	/// <summary>
	/// The animation playing now; the loop and the hand-out routines both replace it and branch on
	/// its AnimName.
	/// </summary>
	private TigerPlayAnimation currentAnimation;
	/// <summary>
	/// True while a hand-out routine owns currentAnimation; start() waits one frame at a time until
	/// it is cleared.
	/// </summary>
	private bool pauseLoopAnim;

	public class TigerAction {
		public string anim;
		public string audio = string.Empty;
	};

	public override void Start(TigerTask caller = null)
	{
		Owner.StartCoroutine(start());
	}

	private IEnumerator start()
	{
		// The idle cycle is stepped in order and wraps around: three right-side entries, then
		// three left-side ones, with RightToLeft and LeftToRight moving between the sides.
		TigerAction[] animations = new TigerAction[] {
			new TigerAction() {anim = "sit_idle1_Right"},
			new TigerAction() {anim = "sit_idle3_Right"},
			new TigerAction() {anim = "RightToLeft"},

			new TigerAction() {anim = "sit_idle1_Left"},
			new TigerAction() {anim = "sit_idle3_Left"},
			new TigerAction() {anim = "LeftToRight"}
		};
	
		while(true) {
			while(pauseLoopAnim) {
				yield return null;
			}
			// Lets an animation started elsewhere, such as the last one a hand-out played, finish
			// before its successor is chosen.
			if(currentAnimation != null) {
				yield return currentAnimation.WaitDone();
			}
			if(currentAnimation == null) {
				currentAnimation = new TigerPlayAnimation() {
					FadeTime = .2f,
					AnimName = "sit_idle1_Right",
					AudioName = string.Empty
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			} else if(currentAnimation.AnimName == "sit_windowOut_SitToIdle_Right") {
				currentAnimation = new TigerPlayAnimation() {
					FadeTime = .2f,
					AnimName = "Car_sit_windowOut_Hand_Right",
					AudioName = string.Empty
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			} else if(currentAnimation.AnimName == "Car_sit_windowOut_Hand_Right") {
				currentAnimation = new TigerPlayAnimation() {
					FadeTime = .2f,
					AnimName = "sit_windowOut_IdleToSit_Right",
					AudioName = string.Empty
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			} else if(currentAnimation.AnimName == "sit_windowOut_IdleToSit_Right") {
				currentAnimation = new TigerPlayAnimation() {
					FadeTime = .2f,
					AnimName = "sit_idle1_Right",
					AudioName = string.Empty
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			} else if(currentAnimation.AnimName == "sit_windowOut_SitToIdle_Left") {
				currentAnimation = new TigerPlayAnimation() {
					FadeTime = .2f,
					AnimName = "Car_sit_windowOut_Hand_Left",
					AudioName = string.Empty
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			} else if(currentAnimation.AnimName == "Car_sit_windowOut_Hand_Left") {
				currentAnimation = new TigerPlayAnimation() {
					FadeTime = .2f,
					AnimName = "sit_windowOut_IdleToSit_Left",
					AudioName = string.Empty
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			} else if(currentAnimation.AnimName == "sit_windowOut_IdleToSit_Left") {
				currentAnimation = new TigerPlayAnimation() {
					FadeTime = .2f,
					AnimName = "sit_idle1_Left",
					AudioName = string.Empty
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			} else {
				// Example: after sit_idle3_Right (index 1) comes RightToLeft (index 2); after
				// LeftToRight (index 5) the index reaches 6 and wraps to 0. A name missing from
				// the table gives a null action, IndexOf returns -1, and the cycle restarts at
				// index 0.
				TigerAction currentAction = animations.ToList().Find(item => (item.anim == currentAnimation.AnimName));
				int index = Array.IndexOf(animations, currentAction);
				index++;
				if(index >= animations.Length) {
					index = 0;
				}
				TigerAction nextAnimation = animations[index];
				currentAnimation = new TigerPlayAnimation() {
					FadeTime = .2f,
					AnimName = nextAnimation.anim,
					AudioName = nextAnimation.audio
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			}
		}
	}
	 
	/// <summary>
	/// From a right-side animation it plays RightToLeft, or lets a running RightToLeft finish, and
	/// then SitToIdle_Left. From a left-side animation without "window" in its name it goes
	/// straight to SitToIdle_Left. In any other case it plays nothing new.
	/// </summary>
	private IEnumerator doHandOutLeft()
	{
		pauseLoopAnim = true;
		 
		if(currentAnimation != null) {
			yield return currentAnimation.WaitDone();
		}
	
		if(currentAnimation.AnimName.Contains("Right")) {
			if(currentAnimation.AnimName != "RightToLeft") {
				currentAnimation = new TigerPlayAnimation() {
					AnimName = "RightToLeft"
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			} else {
				yield return currentAnimation.WaitDone();
			}
			currentAnimation = new TigerPlayAnimation() {
				AnimName = "sit_windowOut_SitToIdle_Left"
			};
			currentAnimation.Start(this);
			yield return currentAnimation.WaitDone();
		} else if (currentAnimation.AnimName.Contains("Left")  && !currentAnimation.AnimName.Contains("window")) {
			currentAnimation = new TigerPlayAnimation() {
				AnimName = "sit_windowOut_SitToIdle_Left"
			};
			currentAnimation.Start(this);
			yield return currentAnimation.WaitDone();
		}
		// Clearing the flag hands control back to start(), which waits for SitToIdle_Left to
		// finish and then runs the Hand and IdleToSit steps.
		pauseLoopAnim = false;
	}

	/// <summary>
	/// Same as doHandOutLeft with Left and Right swapped.
	/// </summary>
	private IEnumerator doHandOutRight()
	{
		pauseLoopAnim = true;
		
		if(currentAnimation != null) {
			yield return currentAnimation.WaitDone();
		}
		
		if(currentAnimation.AnimName.Contains("Left")) {
			if(currentAnimation.AnimName != "LeftToRight") {
				currentAnimation = new TigerPlayAnimation() {
					AnimName = "LeftToRight"
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			} else {
				yield return currentAnimation.WaitDone();
			}
			currentAnimation = new TigerPlayAnimation() {
				AnimName = "sit_windowOut_SitToIdle_Right"
			};
			currentAnimation.Start(this);
			yield return currentAnimation.WaitDone();
		} else if (currentAnimation.AnimName.Contains("Right") && !currentAnimation.AnimName.Contains("window")) {
			currentAnimation = new TigerPlayAnimation() {
				AnimName = "sit_windowOut_SitToIdle_Right"
			};
			currentAnimation.Start(this);
			yield return currentAnimation.WaitDone();
		}
		pauseLoopAnim = false;
	}

	public override void Update()
	{
		base.Update();

		// Takes at most one event per frame, always from the front of the queue.
		if(Owner.Events.Count > 0) {
			if(Owner.Events[0] == "left_window_clicked") {
				Owner.Events.RemoveAt(0);

				// Stopping all coroutines cancels any loop or hand-out still running. The hand-out
				// is started first so that it sets pauseLoopAnim before the new start() checks it.
				Owner.StopAllCoroutines();
				Owner.StartCoroutine(doHandOutLeft());
				Owner.StartCoroutine(start());
			} else if(Owner.Events[0] == "right_window_clicked") {
				Owner.Events.RemoveAt(0);

				Owner.StopAllCoroutines();
				Owner.StartCoroutine(doHandOutRight());
				Owner.StartCoroutine(start());
			} else {
				// Events this behaviour does not handle are dropped so they do not block the queue.
				Owner.Events.RemoveAt(0);
			}
		}
	}

	public override void End() { }
}
