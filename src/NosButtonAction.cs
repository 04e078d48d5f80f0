using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// A press of the NOS button. The boost burns for nosTankMax / 2 seconds (the car is pushed and
/// the camera widens), then the tank refills for nosTankMax / 2.5 seconds before the button can be
/// used again. Each press spends one of the player's NOS.
/// </summary>
public class NosButtonAction : GameAction
{
    internal const float burnVelox = 2f;
    internal const float fillVelox = 2.5f;

    bool consumed;

    public NosButtonAction()
    {
        this.TypeId = (ushort)GameActionsId.NOS;
    }

    public override string WriteDebug()
    {
        return base.WriteDebug() + Environment.NewLine;
    }

    public override GameAction Copy()
    {
        return new NosButtonAction()
        {
            TimeStart = TimeStart,
            TimeEnd = TimeEnd,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Start(session, true);
        if (!consumed)
        {
            yield break;
        }

        float burn = session.nosTankMax / burnVelox;
        while (!session.isGameOver && session.CurrentTime < TimeStart + burn)
        {
            setProgress(session, 1f - (session.CurrentTime - TimeStart) / burn);
            if (session.boostCamera != null)
            {
                session.boostCamera.Boost(1f);
            }
            yield return null;
        }

        stopBoost(session);

        float fill = session.nosTankMax / fillVelox;
        while (!session.isGameOver && session.CurrentTime < TimeStart + burn + fill)
        {
            setProgress(session, (session.CurrentTime - TimeStart - burn) / fill);
            session.nosButton.NotInUse();
            yield return null;
        }

        session.nosIsDone = true;
        setProgress(session, 1f);
        if (session.availableNos - session.consumedNos > 0)
        {
            session.nosButton.MakeEnabled();
        }
        else
        {
            session.nosButton.MakeDisabled();
        }
    }

    void setProgress(GameSession session, float f)
    {
        if (session.ppGuiNos != null)
        {
            session.ppGuiNos.progress = Mathf.RoundToInt(Mathf.Clamp01(f) * 100f);
        }
    }

    void stopBoost(GameSession session)
    {
        if (session.PlayerCar != null)
        {
            session.doBoost(false);
        }
        session.NosOff(true);
    }

    /// <summary>
    /// Forward spends one NOS (none left: nothing happens) and lights the boost; backward gives
    /// it back and stops the boost.
    /// </summary>
    public override void Start(GameSession session, bool forward)
    {
        if (!forward)
        {
            if (consumed)
            {
                session.consumedNos--;
                consumed = false;
                stopBoost(session);
                session.nosIsDone = true;
                session.nosButton.SetLabel(Mathf.Max(0, session.availableNos - session.consumedNos).ToString());
            }
            return;
        }

        if (session.availableNos - session.consumedNos <= 0)
        {
            return;
        }

        consumed = true;
        session.consumedNos++;
        session.nosIsDone = false;
        session.nosIsUse = true;
        session.nosButton.SetLabel(Mathf.Max(0, session.availableNos - session.consumedNos).ToString());
        session.nosButton.InUse();
        if (session.PlayerCar != null)
        {
            session.doBoost(true);
        }
    }

    /// <summary>
    /// In a replay the boost ends at the end of the burn.
    /// </summary>
    public override void Update01(GameSession session, bool forward, float t)
    {
        float burnPart = (1f / burnVelox) / (1f / burnVelox + 1f / fillVelox);
        if (t < burnPart)
        {
            setProgress(session, 1f - t / burnPart);
        }
        else
        {
            if (session.nosIsUse)
            {
                stopBoost(session);
            }
            setProgress(session, (t - burnPart) / (1f - burnPart));
        }
    }

    public override void End(GameSession session, bool forward)
    {
        session.nosIsDone = forward;
        setProgress(session, forward ? 1f : 0f);
    }
}
