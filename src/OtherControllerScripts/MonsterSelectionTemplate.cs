/*
 * An empty View subclass that adds no members or behavior of its own.
 */
using UnityEngine;

public class MonsterSelectionTemplate : View
{

}
