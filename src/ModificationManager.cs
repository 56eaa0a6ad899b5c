/*
 * A component that only holds a scene name in a public field.
 */
using UnityEngine;

public class ModificationManager : MonoBehaviour
{
    public string sceneLevelName;
}
