// Stands in for NGUI's UIPanel, written from the game's calls: the component that groups the widgets under it
// (UIWidget.panel finds it). Nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
