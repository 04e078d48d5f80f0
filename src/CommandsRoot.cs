/*
 * Keeps the parent object of command clones alive across scene loads.
 */
using UnityEngine;

public class CommandsRoot : MonoBehaviour {
    void Start() {
        DontDestroyOnLoad(this);
    }
}
