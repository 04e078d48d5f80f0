using UnityEngine;

/// <summary>
/// A press of the axle button: the car's axle tool (AxleSupport) is switched on or off. The toggle is its own undo, so seeking backwards toggles again.
/// </summary>
public class AxleButtonAction : CarToggleButtonAction
{
    public AxleButtonAction()
    {
        this.TypeId = (ushort)GameActionsId.AXLE;
    }

    public override GameAction Copy()
    {
        return CopyTo(new AxleButtonAction());
    }

    protected override void Toggle(NetworkRigidbody car)
    {
        AxleSupport target = car.GetComponent<AxleSupport>();
        if (target != null)
        {
            target.Toggle();
        }
    }
}
