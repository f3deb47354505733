/*
 * Declares a Luckydraw class with no fields or methods.
 */
using UnityEngine;

public class Luckydraw {
}
