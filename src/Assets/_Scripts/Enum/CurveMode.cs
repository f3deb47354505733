/*
 * Names five curve modes: vertical, linear, normalCurve, smoothDampY and pulse.
 */
using UnityEngine;
 public enum CurveMode{
    vertical,
    linear,
    normalCurve,
    smoothDampY,
    pulse,
}
