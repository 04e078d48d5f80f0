/*
 * On click, disables the camera GUI, clears the named command pool, and then creates the
 * configured command so that it replaces the pool's last entry.
 */
using UnityEngine;

public class ClearThenDoCommand : MonoBehaviour {
    public string command;
    public string poolName = "MainMenuView";

    void Start() {
        
    }

    void OnClick() {
        if (command != string.Empty) {
            CameraRotate r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
            if (r != null) {
                r.DisableGUI();
            }
            Manager.Instance.ClearPool(poolName, false);
            CreatePrefabCommand.Do(new[] { command }, AddToPoolProperty.AddType.ReplaceLast, poolName, string.Empty);
        }
    }
}
