using UnityEngine;

/// <summary>
/// A press of the siren button: the police car's siren and lights (PoliceSiren) are switched on or off. The toggle is its own undo, so seeking backwards toggles again.
/// </summary>
public class SirenButtonAction : CarToggleButtonAction
{
    public SirenButtonAction()
    {
        this.TypeId = (ushort)GameActionsId.SIREN;
    }

    public override GameAction Copy()
    {
        return CopyTo(new SirenButtonAction());
    }

    protected override void Toggle(NetworkRigidbody car)
    {
        PoliceSiren target = car.GetComponent<PoliceSiren>();
        if (target != null)
        {
            target.Toggle();
        }
    }
}
