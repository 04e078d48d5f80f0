// Stands in for NGUI's UIImageButton (a button that swaps sprites on hover and press), written from the game's
// calls: the game only reaches its GameObject, so the component just marks the button.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}
