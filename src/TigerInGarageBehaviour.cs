/*
 * Drives a tiger sitting in a car in the garage. A looping coroutine cycles idle animations for
 * the current side and advances the window-out sequences; window clicks and cone collection start
 * short coroutines that pause the loop, move the tiger to a side and reach out or roar. Every step
 * is a TigerPlayAnimation subtask, and the loop reads the name of the last animation played to
 * choose the next one. The Update override consumes one queued Owner event per call and restarts
 * the coroutines to switch behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class TigerInGarageBehaviour : TigerTask
{
    public class TigerAction
    {
        public string anim;
        public string audio = string.Empty;
    }

    /// <summary>
    /// Shared by all coroutines; its AnimName is the state the idle loop branches on.
    /// </summary>
    private TigerPlayAnimation currentAnimation = null;
    /// <summary>
    /// Set by the side and roar sequences so the idle loop waits and does not start animations of
    /// its own between their steps.
    /// </summary>
    private bool pauseLoopAnim = false;

    /// <summary>
    /// The idle set for the side the tiger currently sits on; it is swapped to the Left or Right
    /// set when a window is clicked.
    /// </summary>
    private TigerAction[] animations;
    private bool tigerHit;

    public override void Start(TigerTask caller)
    {
        // Starts on the right side, matching the idle animation the loop picks when nothing has
        // played yet.
        animations = new TigerAction[] { new TigerAction() { anim = "sit_idle1_Right", audio = string.Empty }, 
            new TigerAction() { anim = "sit_idle3_Right", audio = string.Empty }, 
            new TigerAction() { anim = "sit_idle5_Right", audio = string.Empty } };
        Owner.StartCoroutine(doLoopIdle());
    }

    private IEnumerator doLoopIdle()
    {
        while (true)
        {
            while (pauseLoopAnim)
            {
                yield return null;
            }

            // Lets an animation started by a side or roar sequence finish before the loop chooses
            // what follows it.
            if (currentAnimation != null && !currentAnimation.Done)
            {
                yield return currentAnimation.WaitDone();
            }

            if (currentAnimation == null)
            {
                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "sit_idle1_Right", AudioName = string.Empty };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();                                
            } 
            else if (currentAnimation.AnimName == "sit_windowOut_SitToIdle_Right_HS")
            {
                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "Car_sit_windowOut_Hand_Right_HS", AudioName = "TigerAttack"};
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
            else if (currentAnimation.AnimName == "Car_sit_windowOut_Hand_Right_HS")
            {
                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "sit_windowOut_IdleToSit_Right_HS", AudioName = string.Empty };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
            else if (currentAnimation.AnimName == "sit_windowOut_IdleToSit_Right_HS")
            {
                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "sit_idle1_Right", AudioName = string.Empty };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
            else if (currentAnimation.AnimName == "sit_windowOut_SitToIdle_Left_HS")
            {
                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "Car_sit_windowOut_Hand_Left_HS", AudioName = "TigerAttack" };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
            else if (currentAnimation.AnimName == "Car_sit_windowOut_Hand_Left_HS")
            {
                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "sit_windowOut_IdleToSit_Left_HS", AudioName = string.Empty };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
            else if (currentAnimation.AnimName == "sit_windowOut_IdleToSit_Left_HS")
            {
                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "sit_idle1_Left", AudioName = string.Empty };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
            else
            {
                // If the current name is not in the idle set, for example after a side switch, the
                // lookup gives null and IndexOf gives -1, so the increment starts at index 0.
                TigerAction currentAction = animations.ToList().Find(delegate(TigerAction item)
                            {
                                return item.anim == currentAnimation.AnimName;
                            });

                int index = Array.IndexOf(animations, currentAction);

                index++;

                // Cycles through the set: sit_idle3_Right is at index 1 and is followed by index
                // 2, sit_idle5_Right; index 2 steps to 3, which wraps to 0.
                if(index >= animations.Length)
                {
                    index = 0;
                }

                TigerAction action = animations[index];

                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = action.anim, AudioName = action.audio };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
        }      
    }

    private IEnumerator doHandOutLeft()
    {
        pauseLoopAnim = true;

        // A name containing Right means the tiger is on the other side and has to play the
        // RightToLeft transition first; if that transition is already playing, it is only awaited.
        if(currentAnimation.AnimName.Contains("Right"))
        {
            if(currentAnimation.AnimName != "RightToLeft")
            {
                currentAnimation = new TigerPlayAnimation() { AnimName = "RightToLeft" };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
            else
            {
                yield return currentAnimation.WaitDone();
            }

            // Ends on SitToIdle_Left so the resumed idle loop continues with the left reach-out
            // branch.
            currentAnimation = new TigerPlayAnimation() { AnimName = "sit_windowOut_SitToIdle_Left_HS" };
            currentAnimation.Start(this);
            yield return currentAnimation.WaitDone();
        }
        else if(currentAnimation.AnimName.Contains("Left") && !currentAnimation.AnimName.Contains("window"))
        {
            currentAnimation = new TigerPlayAnimation() { AnimName = "sit_windowOut_SitToIdle_Left_HS" };
            currentAnimation.Start(this);
            yield return currentAnimation.WaitDone();
        }


        pauseLoopAnim = false;
    }

    private IEnumerator doHandOutRight()
    {
        pauseLoopAnim = true;
        
        if (currentAnimation.AnimName.Contains("Left"))
        {
            if (currentAnimation.AnimName != "LeftToRight")
            {
                currentAnimation = new TigerPlayAnimation() { AnimName = "LeftToRight" };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
            else
            {
                yield return currentAnimation.WaitDone();
            }

            currentAnimation = new TigerPlayAnimation() { AnimName = "sit_windowOut_SitToIdle_Right_HS" };
            currentAnimation.Start(this);
            yield return currentAnimation.WaitDone();
        }
        else if (currentAnimation.AnimName.Contains("Right") && !currentAnimation.AnimName.Contains("window") )
        {
            currentAnimation = new TigerPlayAnimation() { AnimName = "sit_windowOut_SitToIdle_Right_HS" };
            currentAnimation.Start(this);
            yield return currentAnimation.WaitDone();
        }


        pauseLoopAnim = false;
    }

    /// <summary>
    /// Roars at the window on the side the tiger is on: sit to idle, roar with attack audio, then
    /// back to sitting; the loop then turns IdleToSit into that side's first idle.
    /// </summary>
    private IEnumerator doRoar()
    {
        pauseLoopAnim = true;

        // A LeftToRight transition also contains Left, so while it plays the roar only waits for
        // it to end.
        if (currentAnimation.AnimName.Contains("Left"))
        {
            if (currentAnimation.AnimName != "LeftToRight")
            {
                currentAnimation = new TigerPlayAnimation() { AnimName = "sit_windowOut_SitToIdle_Left_HS" };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();

                currentAnimation = new TigerPlayAnimation() { AnimName = "sit_windowOut_Roar_Left_HS", AudioName = "TigerAttack2"};
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();

                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "sit_windowOut_IdleToSit_Left_HS",AudioName = string.Empty};
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
            else
            {                
                yield return currentAnimation.WaitDone();
            }            
        }
        else if (currentAnimation.AnimName.Contains("Right"))
        {
            if (currentAnimation.AnimName != "LeftToRight")
            {
                currentAnimation = new TigerPlayAnimation() { AnimName = "sit_windowOut_SitToIdle_Right_HS" };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();

                currentAnimation = new TigerPlayAnimation() { AnimName = "sit_windowOut_Roar_Right_HS", AudioName = "TigerAttack2"};
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();

                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "sit_windowOut_IdleToSit_Right_HS", AudioName = string.Empty };
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
            else
            {
                yield return currentAnimation.WaitDone();
            }
        }


        pauseLoopAnim = false;
    }

    /// <summary>
    /// base.Update advances the TigerPlayAnimation subtasks; that is what sets their Done flags,
    /// which the coroutines wait on.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (Owner.Events.Count > 0)
        {
            if (Owner.Events[0] == "left_window_clicked")
            {
                // The left click is taken off the queue even when it is ignored because a sequence
                // is running.
                Owner.Events.RemoveAt(0);

                if (!pauseLoopAnim)
                {
                    animations = new TigerAction[] { new TigerAction() { anim = "sit_idle1_Left", audio = string.Empty }, 
                        new TigerAction() { anim = "sit_idle3_Left", audio = string.Empty }, 
                        new TigerAction() { anim = "sit_idle5_Left", audio = string.Empty } };
                    // Stops the loop and any unfinished sequence, then starts the sequence before
                    // the loop: the sequence sets pauseLoopAnim before its first yield, so the new
                    // loop starts in the paused state.
                    Owner.StopAllCoroutines();
                    Owner.StartCoroutine(doHandOutLeft());
                    Owner.StartCoroutine(doLoopIdle());
                }
            }
            else if (Owner.Events[0] == "right_window_clicked")
            {
                // Unlike the left case, the event is removed only when not paused, so while a
                // sequence runs it stays at the head of the queue and is checked again on each
                // Update.
                if (!pauseLoopAnim)
                {
                    animations = new TigerAction[] { new TigerAction() { anim = "sit_idle1_Right", audio = string.Empty }, 
                        new TigerAction() { anim = "sit_idle3_Right", audio = string.Empty }, 
                        new TigerAction() { anim = "sit_idle5_Right", audio = string.Empty } };
                    Owner.Events.RemoveAt(0);
                    Owner.StopAllCoroutines();
                    Owner.StartCoroutine(doHandOutRight());
                    Owner.StartCoroutine(doLoopIdle());
                }
            }
            else if (Owner.Events[0] == "cone_collected")
            {
                // Collecting a cone is not gated by pauseLoopAnim, so it interrupts any sequence
                // that is running and starts the roar.
                Owner.Events.RemoveAt(0);
                Owner.StopAllCoroutines();
                Owner.StartCoroutine(doRoar());
                Owner.StartCoroutine(doLoopIdle());
            }
            else
            {
                // Events this behaviour does not handle are dropped so they do not block the queue.
                Owner.Events.RemoveAt(0);
            }
        }
    }

    public override void End()
    {
    }
}
