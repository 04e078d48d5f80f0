// Stands in for the Moga gamepad plugin's two components (Moga_ControllerManager, Moga_Input) that RelayMoga
// refers to: it only finds Moga_Input on its object and removes it, reading the pad through Input instead.
// Neither component has behaviour of its own here.
using UnityEngine;

public class Moga_ControllerManager : MonoBehaviour { }

public class Moga_Input : MonoBehaviour { }
