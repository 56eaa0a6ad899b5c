// Stand-in for the Unity engine: Input (touches and axes fed by the Player) and Camera (screen units are world units).
using System.Linq;

namespace UnityEngine;

public static class Input
{
    public static int touchCount => Player.touches.Count;
    public static Touch GetTouch(int index) => Player.touches[index];
    public static float GetAxis(string axisName) => Player.axes.TryGetValue(axisName, out var v) ? v : 0;
}

public struct Touch
{
    public TouchPhase phase;
    public Vector2 position;
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public class Camera : Behaviour
{
    public static Camera main => Component.all.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy);
    public Vector3 ScreenToWorldPoint(Vector3 position) => position;
}
