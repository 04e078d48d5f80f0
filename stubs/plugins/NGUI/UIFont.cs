// Stands in for NGUI's UIFont (a bitmap font asset), written from the game's calls: labels hold a reference to one
// and the symbol styles it names. The glyphs are not loaded.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }
}
