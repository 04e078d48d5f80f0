// Stands in for NGUI's UIPopupList (a drop-down list), written from the game's calls: the game only requires the
// component on its language selectors, which no longer use it.
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
}
