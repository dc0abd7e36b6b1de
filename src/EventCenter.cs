/*
 * Static delegate fields act as a global event bus: listeners add and remove handlers, and senders
 * invoke the field directly.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class EventCenter {
    public static Action<string, string> MenuTwoItemClick;
    public static Action<Vector3> RotateChanged;
    public static Action<Vector3> ScaleChanged;
    public static Action Move;
    public static Action Reset;
    public static Func<bool> Save;
    public static Action<PointerEventData> PassClick;
    public static Action<string> ReverseSelect;
}
