/*
 * Links the level's secret objects, which are the children whose names contain "secret", to the
 * current level model. The model and the LevelManager may not exist yet at Start, so trySetup is
 * retried every frame until both exist, and then setup runs once. Setup subscribes to the daily
 * tick, sizes the model's secret list to match the scene, and gives each Secret its index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelSecretsManager : MonoBehaviour
{
    public static LevelSecretsManager currentManager;

    private Models.Level currentLevel;

    public bool isSetuped = false;

    private List<GameObject> secrets = new List<GameObject>();

    void Start ()
    {
        currentManager = this;

        foreach (Transform t in this.gameObject.transform)
        {
            if (t.gameObject.name.ToLower().Contains("secret"))
            {
                secrets.Add(t.gameObject);
            }
        }

        trySetup();
    }

    void OnDestroy ()
    {
        currentManager = null;
    }
    
    /// <summary>
    /// The label reads opened over total. For example, 2 opened out of 5 shows "2/5".
    /// </summary>
    public void didOpenSecret(int index)
    {
        LevelUIManager.currentManager.showSecretsView(currentLevel.openSecrets().Count.ToString() + "/" + currentLevel.secrets.Count.ToString());

        Debug.Log("Opened!");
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

		// setupSecrets is only called when the model has no list or the counts differ. Otherwise
		// the model's existing secret list is kept.
		if (currentLevel.secrets == null || currentLevel.secrets.Count != secrets.Count)
		{
			currentLevel.setupSecrets(secrets.Count);
		}

        foreach (GameObject secretObj in secrets)
        {
            // IndexOf gives the child-order position that links each object to its entry in the
            // model.
            secretObj.GetComponent<Secret>().setup(secrets.IndexOf(secretObj));
        }
	}
}
