using UnityEngine;
using System.Collections.Generic;

public class MenPooler : MonoBehaviour
{
    public static MenPooler SharedInstance;

    // The template man, inactive, set by the scene.
    public GameObject objectToPool;

    private List<GameObject> pooledObjects = new List<GameObject>();

    void Awake()
    {
        SharedInstance = this;
    }

    /// <summary>
    /// An inactive pooled man, else a new clone beside the template; active either way.
    /// </summary>
    public GameObject pooledObject()
    {
        GameObject obj = pooledObjects.Find(o => !o.activeSelf);
        if (obj == null)
        {
            obj = Instantiate(objectToPool, objectToPool.transform.parent);
            pooledObjects.Add(obj);
        }
        obj.SetActive(true);
        return obj;
    }
}
