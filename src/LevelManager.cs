/*
 * Runs the simulation of one level. Start collects walking routes from the background's children.
 * setupLevel stores the level model, loads the Modification and PauseMenu scenes, spawns the virus
 * men and starts the day timer. Each tickDay checks for a win or loss, notifies tickDelegate
 * subscribers, advances the model, spawns and heals men, and saves the user. Pooled men are
 * tracked in one list per role, and they move between lists through taps, healing, animation ends
 * and destruction. The static currentManager is read by the other level managers and is how they
 * find this one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using System.Linq;
using HackmeGameUtils;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start. OnDestroy clears it unless notZeroCurrentManager is set.
    /// </summary>
    public static LevelManager currentManager;
    /// <summary>
    /// restartLevel sets this to true just before destroying the old manager. The old manager's
    /// OnDestroy then leaves currentManager unchanged and only resets this flag back to false.
    /// </summary>
    private static bool notZeroCurrentManager;

	public GameObject background;

    public List<GameObject> secrets = new List<GameObject>();

    /// <summary>
    /// Invoked on every tickDay after the win/lose check but before the early return, so
    /// subscribers also run on the tick that ends the level.
    /// </summary>
    public LevelManagerTickDelegate tickDelegate;
    /// <summary>
    /// Receives true when the game pauses and false when ticking resumes. It is called before the
    /// men's animators are changed.
    /// </summary>
    public LevelManagerChangeSpeedDelegate changeSpeedDelegate;


    /// <summary>
    /// Together these lists split the men by role. A man is moved from one list to another when a
    /// tap, a heal or an animation end changes its Type.
    /// </summary>
    public readonly List<GameObject> infectedMen = new List<GameObject>();
    private List<GameObject> processInfectingMen = new List<GameObject>();
    private List<GameObject> autoInfectingBluetoothMen = new List<GameObject>();
    private List<GameObject> autoInfectingNetworkMen = new List<GameObject>();
    private List<GameObject> healthingMen = new List<GameObject>();
    public List<GameObject> HealthingMen { get { return healthingMen; } }
    public readonly List<GameObject> virusMen = new List<GameObject>();
    /// <summary>
    /// Each inner list holds the waypoints of one route, in child order. Men walk along one of
    /// these routes.
    /// </summary>
    private List<List<GameObject>> marshrutes = new List<List<GameObject>>();

    private Models.Level currentLevel;

    /// <summary>
    /// Becomes true once the current touch has moved, so a drag does not count as a tap.
    /// </summary>
    private bool isMoved = false;

    private SpeedGame _speedGame;
    /// <summary>
    /// The setter applies the speed as well as storing it. Pause stops ticking. Normal ticks every
    /// second at timeScale 1. Fast keeps the one-second delay but sets timeScale to 2, so days pass
    /// twice as often in real time. Assigning the current value again restarts the timer.
    /// </summary>
    public SpeedGame speedGame
    {
        get
        {
            return _speedGame;
        }
        set
        {
            _speedGame = value;

            switch (value)
            {
                case SpeedGame.Pause:
                    pauseTime();
                    break;
                case SpeedGame.Normal:
                    startTimer(1);
                    break;
                case SpeedGame.Fast:
                    startTimer(1, 2);
                    break;
                default:
                    break;
            }
        }
    }

    public bool disableAllInteractions = false;

	public bool tapHouseEnabled = true;

	/// <summary>
	/// Any child of the background whose name contains "marshrut" (ignoring case) becomes a route.
	/// House taps are blocked for the first 1.2 seconds.
	/// </summary>
	void Start ()
	{
        LevelManager.currentManager = this;
        SceneManager.activeSceneChanged += activeSceneChanged;
        foreach(Transform t in background.transform)
		{
			if(t.gameObject.name.ToLower().Contains("marshrut"))
			{
				List<GameObject> marshrute = new List<GameObject>();
				marshrute.AddRange(Utils.childrenGameObjects(t.gameObject));
				marshrutes.Add(marshrute);
			}
		}

		disableTapHouse(1.2f);
	}

    void OnDisable()
    {
        SceneManager.activeSceneChanged -= activeSceneChanged;
    }

    /// <summary>
    /// When a restart has handed over to a new manager, only the flag is reset. Otherwise the
    /// static reference and the scene listener are cleared.
    /// </summary>
    void OnDestroy()
    {
        if (LevelManager.notZeroCurrentManager == false)
        {
            LevelManager.currentManager = null;
            SceneManager.activeSceneChanged -= activeSceneChanged;
        } else
        {
            LevelManager.notZeroCurrentManager = false;
        }
    }

    /// <summary>
    /// Clears the saved in-progress level and reloads the same scene. DontDestroyOnLoad keeps this
    /// object alive until the load callback runs. The callback builds a fresh Level from config
    /// using the old chapter and level ids, passes it to the new scene's manager, and then destroys
    /// this object.
    /// </summary>
    public void restartLevel ()
    {
        UserManager.SharedManager.currentUser.lastLevelData = null;
        UserManager.SharedManager.saveCurrentUser();

        DontDestroyOnLoad(this.gameObject);
        Models.Level.CurrentLevel = null;
        var oldLevel = currentLevel;

        StartCoroutine(Utils.loadScene(oldLevel.nameScene, false, () =>
        {
            var scene = SceneManager.GetSceneByName(oldLevel.nameScene);
            // First throws if no root object of the scene has a LevelManager.
            var managerObject = scene.GetRootGameObjects().First(obj => obj.GetComponent<LevelManager>() != null);
            var nextLevelManager = managerObject.GetComponent<LevelManager>();
            
            var configLevel = Config.ChapterConfig.SharedConfig.getLevelByChapterAndLevelIds(oldLevel.chapterId, oldLevel.levelId);
            var newLevel = Models.Level.initFromConfigLevel(oldLevel.chapterId, configLevel);
            nextLevelManager.setupLevel(newLevel);

            LevelManager.notZeroCurrentManager = true;

            Destroy(this.gameObject);
        }));
    }

	/// <summary>
	/// Only the first touch is read. Began clears the drag flag, Moved sets it, and Ended without
	/// any movement counts as a tap.
	/// </summary>
	void Update ()
	{
        if (disableAllInteractions)
        {
            return;
        }

		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) {
			isMoved = false;
		}

		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved) {
			isMoved = true;
		}

		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended && !isMoved) {
			checkObjectTap (Input.GetTouch(0).position);
		}
	}

    /// <summary>
    /// initLevelData must run first, because it stores the level that the timer and createPhones
    /// read.
    /// </summary>
    public void setupLevel(Models.Level levelData = null)
    {
        initLevelData(levelData);

        speedGame = SpeedGame.Normal;

        createPhones(levelData.countVirusPhones, TypeMan.virus);

        AnalyticsManager.SharedManager.didPlayLevelEvent();
    }

    /// <summary>
    /// CancelInvoke comes first so repeated calls do not stack timers. The first tick fires
    /// immediately because the initial delay is 0.
    /// </summary>
    private void startTimer (float delay, float timeScale = 1f)
    {
        CancelInvoke("tickDay");
        Time.timeScale = timeScale;
        InvokeRepeating("tickDay", 0.0f, delay);
        pauseAllAnimations(false);
    }

	private void enableInteractionsAfterChangeScene()
	{
		tapHouseEnabled = true;
	}

    /// <summary>
    /// When this level's scene becomes active again, reassigning speedGame to itself restarts
    /// ticking at the stored speed, and house taps come back after 0.5 seconds. When any other
    /// scene becomes active, ticking stops and speedGame keeps its value, which is what allows that
    /// restore.
    /// </summary>
    private void activeSceneChanged (Scene from, Scene to)
    {
        if (this.gameObject.scene == to)
        {
            var current = speedGame;
            speedGame = current;

            AdManager.SharedManager.showBanner();

			Invoke ("enableInteractionsAfterChangeScene", 0.5f);
        } else
        {
            pauseTime();

            AdManager.SharedManager.hideBanner();
			tapHouseEnabled = false;
        }
    }

    /// <summary>
    /// Resets timeScale to 1 even after Fast, so time runs at normal speed while the game is
    /// paused.
    /// </summary>
    private void pauseTime ()
    {
        CancelInvoke("tickDay");
        Time.timeScale = 1;
        pauseAllAnimations(true);
    }

    /// <summary>
    /// Setting Animator speed to 0 freezes a man, and 1 resumes him. Each Man also gets the flag.
    /// Null entries are skipped.
    /// </summary>
    private void pauseAllAnimations(bool paused)
    {
        if (changeSpeedDelegate != null)
        {
            changeSpeedDelegate(paused);
        }

        List<GameObject>[] pausedLists = new List<GameObject>[] {
            infectedMen,
            autoInfectingBluetoothMen,
            autoInfectingNetworkMen,
            healthingMen,
            processInfectingMen,
            virusMen
        };

        foreach (List<GameObject> list in pausedLists)
        {
            foreach(GameObject obj in list)
            {
                if (obj == null) { continue; }

                obj.GetComponent<Animator>().speed = paused ? 0 : 1;
                obj.GetComponent<Man>().isPaused = paused;
            }
        }
    }

    /// <summary>
    /// Taps are ignored over UI, while paused, or when another scene is active. The check order
    /// decides priority. A processing man becomes infected and the infection is counted. A healing
    /// man becomes infected again without being counted. A house is selected unless a minigame
    /// window is open, house taps are off, or the house is fully infected.
    /// </summary>
    private void checkObjectTap(Vector3 pos)
    {
        if (Utils.isPointerOverUIObject() ||  speedGame == SpeedGame.Pause || SceneManager.GetActiveScene() != this.gameObject.scene) { return; }

		// A raycast with a zero direction returns the 2D collider under the touched point.
		RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (pos), Vector2.zero);

		if (hit.collider != null)
        {
            GameObject clickedObject = hit.collider.gameObject;
            if (processInfectingMen.Contains(clickedObject))
			{ 
                processInfectingMen.Remove(clickedObject);
                addInfectedMan(clickedObject);

                SoundManager.SharedManager.playClickMan();
            } else if (healthingMen.Contains (clickedObject)) {
                healthingMen.Remove(clickedObject);
                addInfectedMan(clickedObject, true);

                SoundManager.SharedManager.playClickMan();
            } else if (LevelHouseManager.currentManager != null && LevelHouseManager.currentManager.Houses.Contains(clickedObject))
			{
                if (LevelUIManager.currentManager.activeMinigameWindow != null || !tapHouseEnabled) { return; }

				var clickedHouse = clickedObject;

				// All houses are deselected before the fully-infected check, so tapping a fully
				// infected house still clears the current selection.
				foreach (GameObject house in LevelHouseManager.currentManager.Houses)
				{
					house.GetComponent<Animator>().SetBool("isSelected", false);
				}

                if (currentLevel.isFullInfected(LevelHouseManager.currentManager.Houses.IndexOf(clickedHouse))) { return; }

				clickedHouse.GetComponent<Animator>().SetBool("isSelected", true);
                LevelUIManager.currentManager.startMinigameInHouse(clickedHouse);
            }
		}
	}

	/// <summary>
	/// Order of one day: check for win or loss, notify subscribers, stop if the level has ended,
	/// then advance the model, try infections, top up processing men, activate the antivirus, heal,
	/// and spawn men for new infections.
	/// </summary>
	private void tickDay()
	{
        checkWinOrLose();

        if (tickDelegate != null)
        {
            tickDelegate();
        }

        if (currentLevel.isWin || currentLevel.isLose)
        {
            CancelInvoke("tickDay");
            return;
        }

        currentLevel.virus.makeProgressingAbility(false);
        currentLevel.tick();

        tryInfectPhone();

        startProcessingInfectingPhone();

        // activateAntivirus is called on every tick where the infected percentage is above the
        // threshold.
        if (currentLevel.procentInfected() > currentLevel.procentForActivateAntivirus)
        {
            currentLevel.activateAntivirus();
        }

        tryHeal();

        // Spawns one infected man for each infected phone that has no man yet. When the difference
        // is zero or negative, nothing is spawned.
        createPhones(currentLevel.infectedPhones - infectedMen.Count, TypeMan.infected);

        // Сохраняем пользователя!
        UserManager.SharedManager.saveCurrentUser();
	}

    /// <summary>
    /// Win is checked before loss. Once either flag is set, the result never changes.
    /// </summary>
    private void checkWinOrLose()
    {
        if (currentLevel.isWin || currentLevel.isLose) { return; }

        if (currentLevel.checkWin())
        {
            currentLevel.isWin = true;
            AnalyticsManager.SharedManager.didWinLevelEvent();
        } else if (currentLevel.checkLose())
        {
            currentLevel.isLose = true;
            AnalyticsManager.SharedManager.didLoseLevelEvent();
        }
    }

	/// <summary>
	/// The cure amount is split between windows and men in proportion to their counts. Example:
	/// cureCount 10, 3 windows and 7 phones gives 10*3/10 = 3 windows. With 2 men already healing,
	/// that leaves 10-3-2 = 5 new healing men. When there are windows, at least one is healed.
	/// </summary>
	private void tryHeal()
	{
        var cureCount = currentLevel.forceAntivirus() / 2;

        if (cureCount == 0) { return; }

        var healCountWindows = (int) ((double)cureCount * currentLevel.countWindows / (currentLevel.countWindows + currentLevel.countPhones));

        if (healCountWindows < 1 && currentLevel.countWindows > 0)
        {
            healCountWindows = 1;
        }

        var healCountMen = cureCount - healCountWindows - healthingMen.Count;

        if (LevelHouseManager.currentManager)
        {
            LevelHouseManager.currentManager.doHealthWindows(healCountWindows);
        }

        // Men are only converted while at least one active virus man exists. Windows are healed
        // either way.
        if (virusMen.Find(man => man.GetComponent<Man>().isActiveVirus) == null) { return; }

        // A negative healCountMen makes the loop run zero times. Each picked man is removed from
        // infectedMen, so the same man is never picked twice.
        var countMen = Mathf.Min(healCountMen, infectedMen.Count);

        for (int i = 0; i < countMen; i++) {
            var index = UnityEngine.Random.Range(0, infectedMen.Count);

            var obj = infectedMen[index];

            obj.GetComponent<Man>().Type = TypeMan.healthing;

            infectedMen.Remove(obj);
            healthingMen.Add(obj);
        }
	}

    /// <summary>
    /// Spawns count pooled men. By default each man gets a random route, a random direction of +1
    /// or -1, and a random starting waypoint. A zero or negative count spawns nothing.
    /// </summary>
    private void createPhones (int count, TypeMan type, bool isBluetooth = false, bool isNetwork = false)
	{
        while (count > 0)
        {
            count--;
            var rand = UnityEngine.Random.Range(0, marshrutes.Count);
            var currentMarshrute = marshrutes[rand];
            var addNumber = UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;
            var indexPath = UnityEngine.Random.Range(0, currentMarshrute.Count);

            // Bluetooth and processing men start at the position of a random virus man and walk in
            // the opposite direction. virusMen must not be empty here, and the callers check for
            // an active virus first.
            if (isBluetooth || type == TypeMan.processingInfecting)
            {
                var randVirus = UnityEngine.Random.Range(0, virusMen.Count);
                currentMarshrute = virusMen[randVirus].GetComponent<Man>().currentMarshrute;
                addNumber = -1 * virusMen[randVirus].GetComponent<Man>().addNumber;
                indexPath = virusMen[randVirus].GetComponent<Man>().indexPath;
            }

            var man = MenPooler.SharedInstance.pooledObject();

            man.transform.position = currentMarshrute[indexPath].transform.position;
            man.GetComponent<Man>().Type = type;
            man.GetComponent<Man>().currentMarshrute = currentMarshrute;
            man.GetComponent<Man>().addNumber = addNumber;
            man.GetComponent<Man>().indexPath = indexPath;
            man.GetComponent<Man>().marshrutes = marshrutes;
            man.GetComponent<Man>().setup();

            if (type == TypeMan.infected)
            {
                infectedMen.Add(man);
            }
            else if (type == TypeMan.processingInfecting)
            {
                processInfectingMen.Add(man);
            }
            else if (type == TypeMan.virus)
            {
                virusMen.Add(man);
            }
            else if (type == TypeMan.autoInfecting)
            {
                if (isBluetooth)
                {
                    autoInfectingBluetoothMen.Add(man);
                }
                else if (isNetwork)
                {
                    autoInfectingNetworkMen.Add(man);
                }

                // Auto-infecting men report when their animation ends, and endAnimationMan then
                // turns them into infected men.
                man.GetComponent<Man>().manEndAnimation += endAnimationMan;
            }

            if (isBluetooth)
            {
                man.GetComponent<Man>().bluetoothInfecting();
            }

            if (isNetwork)
            {
                man.GetComponent<Man>().networkInfecting();
            }


            // Every spawned man reports back to destroyMan, which removes him from the list that
            // matches his role.
            man.GetComponent<Man>().manDestroy += destroyMan;
        }
	}

	private void startProcessingInfectingPhone()
	{
        // Tops up processing men to the maximum. For example, a maximum of 3 with 1 existing
        // spawns 2. Nothing is spawned when there is no active virus man or when every phone is
        // already infected.
        if (virusMen.Find(man => man.GetComponent<Man>().isActiveVirus) == null || currentLevel.infectedPhones >= currentLevel.countPhones ) { return; }
        createPhones(currentLevel.maxProcessingInfectingPhones - processInfectingMen.Count, TypeMan.processingInfecting);
	}

	private void tryInfectPhone()
	{
        // Same guard as startProcessingInfectingPhone.
        if (virusMen.Find(man => man.GetComponent<Man>().isActiveVirus) == null ||  currentLevel.infectedPhones >= currentLevel.countPhones) { return; }

        // Bluetooth and network each get an independent 0–100 roll against their chance. Each is
        // also capped by how many auto-infecting men of that kind already exist.
        var rand = UnityEngine.Random.Range(0.0f, 100.0f);
        if (rand < currentLevel.virus.propagation.bluetooth.chance && autoInfectingBluetoothMen.Count < currentLevel.virus.propagation.bluetooth.countAutomatic)
        {
            createPhones(1, TypeMan.autoInfecting, true);
        }

        rand = UnityEngine.Random.Range(0.0f, 100.0f);
        if (rand < currentLevel.virus.propagation.network.chance && autoInfectingNetworkMen.Count < currentLevel.virus.propagation.network.countAutomatic)
        {
            createPhones(1, TypeMan.autoInfecting, false, true);
        }
	}

    /// <summary>
    /// For a new infection, the model's infectPhone result is shown as a label that floats up. A
    /// man returning from healing is not counted again.
    /// </summary>
    public void addInfectedMan (GameObject man, bool wasHealthing = false)
    {
        man.GetComponent<Man>().Type = TypeMan.infected;

        if (!wasHealthing)
        {
            LevelUIManager.currentManager.showUpSumLabel(currentLevel.infectPhone());
        }
        infectedMen.Add(man);
    }

    /// <summary>
    /// Removes the man from both auto lists, since he is only in one of them.
    /// </summary>
    private void endAnimationMan (Man man)
    {
        autoInfectingBluetoothMen.Remove(man.gameObject);
        autoInfectingNetworkMen.Remove(man.gameObject);
        addInfectedMan(man.gameObject);
    }

    /// <summary>
    /// The list is chosen by the man's current Type. A healing man who leaves lowers
    /// infectedPhones, which is how healing reduces the infection count. The object is deactivated
    /// afterwards in every case.
    /// </summary>
    private void destroyMan (Man man)
    {
        if (man.Type == TypeMan.virus)
        {
            virusMen.Remove(man.gameObject);
        } else if (man.Type == TypeMan.processingInfecting)
        {
            processInfectingMen.Remove(man.gameObject);
        } else if (man.Type == TypeMan.infected)
        {
            infectedMen.Remove(man.gameObject);
        } else if (man.Type == TypeMan.autoInfecting)
        {
            autoInfectingBluetoothMen.Remove(man.gameObject);
            autoInfectingNetworkMen.Remove(man.gameObject);
        } else if (man.Type == TypeMan.healthing && healthingMen.Contains(man.gameObject))
        {
            healthingMen.Remove(man.gameObject);
            currentLevel.infectedPhones--;
        }

        man.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// House taps are turned off now and turned back on after the given number of seconds.
    /// </summary>
    public void disableTapHouse(float time)
    {
        Invoke("setActiveEnableHouse", time);
        tapHouseEnabled = false;
    }

    void setActiveEnableHouse()
    {
        tapHouseEnabled = true;
    }

    /// <summary>
    /// Stores the level both here and in the static Models.Level.CurrentLevel, which the secrets
    /// and special-house managers wait for. The level is also saved as the last level. The
    /// Modification and PauseMenu scenes are loaded, given this level's scene name, and then
    /// deactivated. The pause menu's restart event is wired to restartLevel.
    /// </summary>
    void initLevelData (Models.Level level) {
        currentLevel = level;
        Models.Level.CurrentLevel = currentLevel;

        UserManager.SharedManager.currentUser.lastLevelData = currentLevel;
        UserManager.SharedManager.saveCurrentUser();

        LevelUIManager.currentManager.trySetup();
        StartCoroutine(Utils.loadScene("Modification", true, () => {
            var scene = SceneManager.GetSceneByName("Modification");
            var managerObject = scene.GetRootGameObjects().First(obj => obj.GetComponent<ModificationManager>() != null);
            var modVC = managerObject.GetComponent<ModificationManager>();
            modVC.sceneLevelName = currentLevel.nameScene;
            Utils.deactivateScene(SceneManager.GetSceneByName("Modification"), true);
        }));
        StartCoroutine(Utils.loadScene("PauseMenu", true, () => {
            var scene = SceneManager.GetSceneByName("PauseMenu");
            var managerObject = scene.GetRootGameObjects().First(obj => obj.GetComponent<PauseMenuManager>() != null);
            var pauseVC = managerObject.GetComponent<PauseMenuManager>();
            pauseVC.sceneLevelName = currentLevel.nameScene;
            pauseVC.restartLevel += restartLevel;
            Utils.deactivateScene(SceneManager.GetSceneByName("PauseMenu"), true);
        }));

        speedGame = SpeedGame.Normal;
    }

}

public enum SpeedGame { Pause, Normal, Fast }
public delegate void LevelManagerTickDelegate();
public delegate void LevelManagerChangeSpeedDelegate(bool paused);
