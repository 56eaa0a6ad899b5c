/*
 * Fixed, fully opaque colors for modifications and walker states, shared through static fields.
 */
using UnityEngine;

public static class Colors
{
    public static Color ModificationBlueImproved = new Color(0.33f, 0.87f, 0.94f, 1f);
    public static Color ManOrangeVirus = new Color(1f, 0.6f, 0.1f, 1f);
    public static Color ManRedHealth = new Color(0.9f, 0.2f, 0.2f, 1f);
    public static Color ManBlueInfected = new Color(0.2f, 0.5f, 1f, 1f);
}
