using UnityEngine;

/// <summary>
/// A press of the vanish button: the car (CarVanish) disappears or comes back. The toggle is its own undo, so seeking backwards toggles again.
/// </summary>
public class VanishButtonAction : CarToggleButtonAction
{
    public VanishButtonAction()
    {
        this.TypeId = (ushort)GameActionsId.VANISH;
    }

    public override GameAction Copy()
    {
        return CopyTo(new VanishButtonAction());
    }

    protected override void Toggle(NetworkRigidbody car)
    {
        CarVanish target = car.GetComponent<CarVanish>();
        if (target != null)
        {
            target.Toggle();
        }
    }
}
