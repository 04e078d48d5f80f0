using UnityEngine;

/// <summary>
/// On the session object: the cars the player can drive (slot 0 is the local player's car), which
/// one is selected, and switching control between them.
/// </summary>
public class CarMain : MonoBehaviour
{
    public CarControl[] Cars = new CarControl[1];

    internal CarControl selected;

    /// <summary>
    /// Gives control to the car and points the chase camera at it.
    /// </summary>
    public void SelectCar(CarControl car)
    {
        if (car == null)
        {
            return;
        }
        selected = car;
        car.enabled = true;

        GameSession session = GameSession.instance;
        if (session != null && session.cameraControl != null)
        {
            session.cameraControl.Target = car.transform;
        }
    }

    /// <summary>
    /// Takes control away: the inputs go to zero and the car stops reading them.
    /// </summary>
    public void DisableCar(CarControl car)
    {
        if (car == null)
        {
            return;
        }
        car.ResetInputs();
        car.enabled = false;
        if (selected == car)
        {
            selected = null;
        }
    }

    /// <summary>
    /// New round: every car's inputs go back to zero.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < Cars.Length; i++)
        {
            if (Cars[i] != null)
            {
                Cars[i].ResetInputs();
            }
        }
    }
}
