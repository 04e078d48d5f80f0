// The garages (MainmenuGarage and the other garages NetworkChecker.sceneToLoad can name): the car grid, the menus and the shop.
using UnityEngine;

public static partial class Scenes
{
}
