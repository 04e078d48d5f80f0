/*
 * Base for timed actions that are serialized into a session stream and replayed by time. Write
 * emits TypeId, TimeStart and TimeEnd, while Read consumes only the two times and not the TypeId
 * that Write put first. Seek turns the session clock into at most one Start and one End per
 * direction, guarded by startCalled and endCalled. It also calls Update01 with a 0–1 fraction
 * while the clock is inside the range.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;

public class GameAction
{
    /// <summary>
    /// Set by each subclass constructor to its GameActionsId entry and written first by Write.
    /// </summary>
    internal ushort TypeId;
	public float TimeStart;
	public float TimeEnd;

    public bool debug;

    internal int size;
    /// <summary>
    /// These flags make Start and End fire once going forward and once going back: forward sets
    /// them, backward clears them.
    /// </summary>
    internal bool startCalled = false;
    internal bool endCalled = false;

	public GameAction()
    {
        this.TypeId = (ushort)GameActionsId.NOT_IMPLEMENTED;
    }

	public virtual IEnumerator Apply( GameSession session, bool invokedByUser = true )
    {
        Debug.LogError("Not implemented : " + this.GetType() + " , " + this.TypeId);

        yield break;   
    }

    /**
     * called before Update01
     * called if start and end time is in range of currentTime ( [TimeStart] <= CurrentTime <= [TimeEnd] )
     **/
    public virtual void Start(GameSession session, bool forward)
    {
    }
    /**
     * called after Update01
     * called if end time has passed ( TimeEnd < CurrentTime )
     **/
    public virtual void End(GameSession session, bool forward)
    {
    }
    /**
     * called when start and end time range is included in current time ( [TimeStart] <= CurrentTime <= [TimeEnd] )
     **/
    public virtual void Update01(GameSession session, bool forward, float t)
    {
    }
    /**
     * calling start, end, update functions by checking current time
     **/
    public void Seek(GameSession session, bool forward)
    {
        try
        {
            // With TimeEnd equal to TimeStart the in-range test below is never true, so the
            // division by a zero total is not reached.
            float total = TimeEnd - TimeStart;

            if (forward)
            {
                if (session.CurrentTime >= TimeStart && !startCalled)
                {
                    Start(session, forward);
                    startCalled = true;
                }

                if (session.CurrentTime >= TimeEnd && !endCalled)
                {
                    End(session, forward);
                    endCalled = true;
                }

                if (session.CurrentTime >= TimeStart && session.CurrentTime < TimeEnd)
                {
                    // Example: TimeStart 2, TimeEnd 4 and a clock of 3 give t = 0.5.
                    float t = (session.CurrentTime - TimeStart) / total;
                    Update01(session, forward, t);
                }
            }
            else
            {
                // Backward undoes in reverse order, End before Start, each only if it had fired.
                if (session.CurrentTime <= TimeEnd && endCalled)
                {
                    End(session, forward);
                    endCalled = false;
                }

                if (session.CurrentTime <= TimeStart && startCalled)
                {
                    Start(session, forward);
                    startCalled = false;
                }

                if (session.CurrentTime >= TimeStart && session.CurrentTime < TimeEnd)
                {
                    float t = (session.CurrentTime - TimeStart) / total;
                    Update01(session, forward, t);
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception from a subclass's Start, End or Update01 is logged rather than
            // propagated, and the flag for that step is left unchanged.
            Debug.LogException(ex);
        }
    }

	public virtual int GetMemSize()
    {
		int size = 0;
		size += GameSessionUtil.GetMemSize( TypeId );
		size += GameSessionUtil.GetMemSize( TimeStart );
		size += GameSessionUtil.GetMemSize( TimeEnd );

		return size;
	}
	public virtual void Dump()
    {
		Debug.Log( "GameAction , Time == " + TimeStart );
	}

	public virtual void Write( BinaryWriter w )
    {
        if (TypeId == 0)
        {
			Debug.LogError("you must override game action");
		}
        w.Write(TypeId);
		w.Write( TimeStart );
        w.Write( TimeEnd );
	}

	public virtual string WriteDebug()
    {

        string s = string.Empty;


        s += this.GetType().ToString() + " TypeId == " + this.TypeId + " : ";
        s += "TimeStart == " + TimeStart + ", ";
        s += "TimeEnd == " + TimeEnd + ", ";

        return s;
	}

	public virtual void Read( BinaryReader r, float version )
    {
        TimeStart = r.ReadSingle();
        TimeEnd = r.ReadSingle();
	}

	public virtual GameAction Copy()
    {
        Debug.LogError("plaesse implement copy of " + this.GetType());
        // Returns this same instance, not a copy, when a subclass does not override it.
        return this;
    }
}
