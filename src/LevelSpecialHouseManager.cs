/*
 * Links the special houses, which are the container's children that carry a SpecialHouse
 * component, to the current level model. The model and the LevelManager may not exist yet at
 * Start, so trySetup runs every frame until both exist, and then setup runs once. Setup subscribes
 * to the daily tick, sizes the model's special-house list to match the scene, and gives each
 * SpecialHouse its index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class LevelSpecialHouseManager : MonoBehaviour
{
    public static LevelSpecialHouseManager currentManager;

    public readonly List<GameObject> houses = new List<GameObject>();
    public GameObject specialHousesContainer;

    private Models.Level currentLevel;

    public bool isSetuped = false;

    void Start ()
    {
        currentManager = this;

        foreach (Transform t in specialHousesContainer.transform)
        {
            if (t.gameObject.GetComponent<SpecialHouse>() != null)
            {
                houses.Add(t.gameObject);
            }
        }

        trySetup();
    }

    void OnDestroy ()
    {
        currentManager = null;
    }

    void Update()
    {
        trySetup();
    }

	// -------------------------------------------------------------
	// 	               PRIVATE METHODS
	// -------------------------------------------------------------

	private void tick()
	{

	}

    private void trySetup()
    {
        if (isSetuped == false && Models.Level.CurrentLevel != null && LevelManager.currentManager != null)
        {
            setup();
            isSetuped = true;
        }
    }
	
	private void setup()
	{
        LevelManager.currentManager.tickDelegate += tick;

        currentLevel = Models.Level.CurrentLevel;

		// setupSpecialHouses is only called when the model's list is missing or its count differs
		// from the scene. Otherwise the existing entries are kept.
		if (currentLevel.specialHouses == null || currentLevel.specialHouses.Count != houses.Count)
		{
			currentLevel.setupSpecialHouses(houses.Count);
		}

        foreach (GameObject sHouse in houses)
        {
            // Each house's position in child order is the index of its entry in the model.
            sHouse.GetComponent<SpecialHouse>().setup(houses.IndexOf(sHouse));
        }
	}
}
