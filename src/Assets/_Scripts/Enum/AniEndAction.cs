/*
 * Lists what to do when an animation ends: destroy or disable the GameObject or script, disableR,
 * or nothing.
 */
using UnityEngine;
 public enum AniEndAction{
    destroyGO,
    destroyScript,
    disableGO,
    disableScript,
    disableR,
    doNothing,
}
