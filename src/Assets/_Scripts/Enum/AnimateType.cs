/*
 * Selects which transform property an animation drives: translation, scale or rotation.
 */
using UnityEngine;
 public enum AnimateType{
    Translate,
    Scale,
    Rotation,
}
