/*
 * Uses one charge of the session's effect, then drives the effect button and its progress bar
 * until the tank is refilled or no charges remain. Start does the bookkeeping against
 * availableEffect and consumedEffect and turns the effect on. Apply runs Start once and then loops
 * per frame, draining readyTimeEffect while the effect is on and refilling it while it is off.
 * Nothing is serialized beyond the base times.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
public class EffectButtonAction : GameAction {

    // Set when this action's forward Start took a use, so backward gives back only that one.
    bool consumed;

	public EffectButtonAction() {
        this.TypeId = (ushort)GameActionsId.EFFECT;
	}

    public override void Write(BinaryWriter w )
    {
        base.Write(w);
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        return s += Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
    }

    public override GameAction Copy()
    {
        return new EffectButtonAction()
        {
            TimeStart = this.TimeStart,
            TimeEnd = this.TimeEnd,
        };
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false) {

        // Both rates are one unit per second, so an effectTankMax of 3 takes three seconds to
        // drain or refill.
        float effectDeleteSpeed = 1f;
        float effectFillSpeed = 1f;

        bool done = false;

        Start(session, true);

        bool effectChildEnabled = false;

        // The loop does not end while session.effectIsOn stays true; done is only set once the
        // effect is off and either the tank is full or no charges are left.
        while (!session.isGameOver && !done)
        {
            if (session.effectIsOn)
            {
                if (session.readyTimeEffect > 0f)
                {
                    session.readyTimeEffect -= Time.deltaTime * effectDeleteSpeed;
                    // InUse is called every frame while draining, and NotInUse every frame while
                    // refilling.
                    session.effectsButton.InUse();
                }
                else
                {
                    session.readyTimeEffect = 0f;
                }

            }
            else
            {
                int effectLeft = session.availableEffect - session.consumedEffect;
                if (effectLeft > 0)
                {
                    if (session.readyTimeEffect < session.effectTankMax)
                    {
                        session.effectsButton.NotInUse();
                        session.readyTimeEffect += Time.deltaTime * effectFillSpeed;
                    }
                    else
                    {
                        session.readyTimeEffect = session.effectTankMax;
                        // The button is enabled at most once per Apply, and not at all while the
                        // session has it disabled.
                        if (!session.effectButtonDisabled && !effectChildEnabled)
                        {
                            session.effectsButton.MakeEnabled();
                            effectChildEnabled = true;
                        }

                        done = true;
                    }
                }
                else
                {
                    session.effectsButton.MakeDisabled();
                    done = true;
                }
            }

            if (!session.effectButtonDisabled)
            {
                // Progress is a rounded percentage of the tank: readyTimeEffect 1.5 of 3 shows 50.
                float pPercentage = session.readyTimeEffect / session.effectTankMax * 100;
                session.ppGuiEffect.progress = Mathf.RoundToInt(pPercentage);
            }
            else
            {
                session.ppGuiEffect.progress = 0;
            }

            yield return null;
        }

        yield break;
    }

    public override void Start(GameSession session, bool forward) {

        // Forward consumes a use; backward gives back the one this action took. Going forward with no
        // uses left nothing else happens at all.
        int effectLeft = session.availableEffect - session.consumedEffect;

        if (forward == false)
        {
            if (consumed)
            {
                session.consumedEffect--;
                consumed = false;
                session.effectsButton.SetLabel(Mathf.Max(0, session.availableEffect - session.consumedEffect).ToString());
            }
        }
        else if (effectLeft > 0)
        {
            consumed = true;
            session.consumedEffect++;
            GameData.EffectUsed();
            // Example: 3 available and 2 consumed leaves 1; this use makes it 0, so the button is
            // disabled and the label below reads 0.
            effectLeft = session.availableEffect - session.consumedEffect;
            if (effectLeft <= 0)
            {
                session.disableEffectButton();
            }
        }
        else
        {
            return;
        }

        // Backward then removes the spawned effect instance.
        if(forward == false)
        {
            // The instance is destroyed even when this action had not consumed a use.
            if (session.effectIns != null)
            {
                GameObject.Destroy(session.effectIns);
            }

            return;
        }

        // The label is clamped so it never shows a negative count.
        effectLeft = session.availableEffect - session.consumedEffect;
        if (effectLeft < 0)
        {
            effectLeft = 0;
        }
        session.effectsButton.SetLabel(effectLeft.ToString());

        session.effectIsOn = true;
        session.SetMyEffect(session.effectToUse);
        
        session.ShowEffect(session.effectToUse);

        session.effectsButton.InUse();
    }
}
