/*
 * Declares a screen type that adds no members to ScreenBase.
 */
using UnityEngine;

public class ScreenSolitaire : ScreenBase {
}
