/*
 * Apply starts slow motion. Each frame, until the action's end, the round's end or slow motion
 * being switched off, it turns the elapsed time into a 0 to 1 fraction for Update01, then calls
 * End. Update01 sets the time scale and the progress bar. End switches slow motion off and
 * restores the director's time scale.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// Slow motion (offline only) for the action's length: time eases down to slowScale during the
/// first second, stays there, and eases back during the last second.
/// </summary>
public class SlowButtonAction : GameAction
{
    const float slowScale = 0.3f;
    const float ease = 1f;

    public SlowButtonAction()
    {
        this.TypeId = (ushort)GameActionsId.SLOW;
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new SlowButtonAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Start(session, true);
        while (session.isSlowMo && !session.isGameOver && session.CurrentTime < TimeEnd)
        {
            // The 0.01 floor keeps a zero-length action from dividing by zero.
            float t = (session.CurrentTime - TimeStart) / Mathf.Max(0.01f, TimeEnd - TimeStart);
            Update01(session, true, t);
            yield return null;
        }
        End(session, true);
    }

    public override void Start(GameSession session, bool forward)
    {
        // The toggle runs only when the state differs, so repeated Starts in the same direction
        // don't flip slow motion twice.
        if (session.isSlowMo != forward)
        {
            session.toggleSlowMo();
        }
        if (forward && session.slowmoButton != null)
        {
            session.slowmoButton.InUse();
        }
    }

    public override void Update01(GameSession session, bool forward, float t)
    {
        float length = TimeEnd - TimeStart;
        float elapsed = t * length;
        session.slowElapsedTime = elapsed;

        // k ramps up over the first ease seconds and down over the last. Example: in a 5 s action,
        // 0.5 s elapsed gives k 0.5 and a scale of 0.65, and 2 s gives k 1 and a scale of 0.3. An
        // action under 2 s never reaches 0.3.
        float k = Mathf.Min(Mathf.Clamp01(elapsed / ease), Mathf.Clamp01((length - elapsed) / ease));
        session.slowTimeScale = Mathf.Lerp(1f, slowScale, k);
        // While paused, the scale is stored but not applied, so the pause is kept.
        if (!session.gamePaused)
        {
            Time.timeScale = session.slowTimeScale * Settings.DirectorTimeScale;
        }
        if (session.ppGuiSlow != null)
        {
            // The bar counts down from 100 to 0 across the action.
            session.ppGuiSlow.progress = Mathf.RoundToInt((1f - t) * 100f);
        }
    }

    public override void End(GameSession session, bool forward)
    {
        if (session.isSlowMo)
        {
            session.toggleSlowMo();
        }
        if (!session.gamePaused)
        {
            Time.timeScale = Settings.DirectorTimeScale;
        }
        session.resetSlow();
    }
}
