/*
 * Fills two panels of CarButton children, one from VideoCarsButton.VideoCars and one from
 * VideoCarsButton.ShareCars, and wires each button to the garage's selection grid with this object
 * as handler. Buttons beyond the list lengths are hidden. A click passes the car id to the button,
 * then this view destroys itself shortly after and re-enables the CameraRotate GUI.
 */
using UnityEngine;

public class VideoCars : MonoBehaviour
{
    public GameObject CarsView;
    public GameObject ShareCarsView;

    UIGridSelected grid;
    GuiManager gui;
    void OnDestroy()
    {
    }
    void Start()
    {
        if (gui == null)
        {
            gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
        }

        GameObject GarageScene = GameObject.Find("_Inst_GarageScene");
        GameObject carView = utiles.findChildByName(GarageScene, "carView", false);
        grid = utiles.findChildByName<UIGridSelected>(carView, "camera", false);

        // Start wires every button in both panels, including the ones SetupCars later hides.
        CarButton[] cars = CarsView.GetComponentsInChildren<CarButton>();
        foreach (CarButton c in cars)
        {
            c.grid = grid;
            c.handler = gameObject;
        }
        cars = ShareCarsView.GetComponentsInChildren<CarButton>();
        foreach (CarButton c in cars)
        {
            c.grid = grid;
            c.handler = gameObject;
        }

        SetupCars();
    }

    float elapsed;
    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed > 5f)
            elapsed = 0f;
        else
            return;


    }

    void SetupCars()
    {
        // get the relevent structures
        CarButton[] Carbuttons = CarsView.GetComponentsInChildren<CarButton>();

        int j = 0;
        // The panel needs at least as many buttons as list entries, and j carries into the next
        // loop, so with 3 cars and 5 buttons, buttons 3 and 4 are hidden.
        for (; j < VideoCarsButton.VideoCars.Count; j++)
        {
            Carbuttons[j].grid = grid;
            Carbuttons[j].CarId = VideoCarsButton.VideoCars[j].carID;
            Carbuttons[j].handler = this.gameObject;
            Carbuttons[j].setInfo();
        }
        for (; j < Carbuttons.Length; j++)
        {
            Carbuttons[j].gameObject.SetActive(false);
        }

        Carbuttons = ShareCarsView.GetComponentsInChildren<CarButton>();
        j = 0;
        for (; j < VideoCarsButton.ShareCars.Count; j++)
        {
            Carbuttons[j].grid = grid;
            Carbuttons[j].CarId = VideoCarsButton.ShareCars[j].carID;
            Carbuttons[j].handler = this.gameObject;
            Carbuttons[j].setInfo();
        }
        for (; j < Carbuttons.Length; j++)
        {
            Carbuttons[j].gameObject.SetActive(false);
        }
    }

    void OnClick(CarButton car)
    {
        car.OnClick(car.CarId);
        // Destruction is deferred by 0.1 seconds through Invoke, which finds the method by the
        // name "destroy".
        Invoke("destroy", 0.1f);
    }

    void destroy()
    {
        Destroy(gameObject);
        CameraRotate cr = FindObjectOfType<CameraRotate>();
        if (cr)
        {
            cr.EnableGUI();
        }
    }

    void OnSelect(CarButton car)
    {
    }

}
