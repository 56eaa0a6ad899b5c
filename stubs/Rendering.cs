// Stand-in for the Unity engine: sprites and canvases (their state only; nothing is drawn).
namespace UnityEngine;

public class Sprite : Object { }

public class SpriteRenderer : Component
{
    public bool enabled = true;
    public Color color = Color.white;
    public Sprite sprite;
    public int sortingLayerID, sortingOrder;
}

public class Canvas : Behaviour
{
    public int sortingLayerID;
}
