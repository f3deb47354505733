/*
 * A Scene subclass adding nothing, so it inherits the BootLoader redirect.
 */
using UnityEngine;

public class GamePlayScene : Scene
{
}
