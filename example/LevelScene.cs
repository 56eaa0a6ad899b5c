/*
 * Builds the game's scenes in code: register hands the host one builder per scene name, and
 * loading that name runs the builder, which creates the GameObjects. "Level1" is laid out in
 * buildLevel, which creates the city objects, gives each manager the container or template it
 * reads, and then calls buildCanvas for the screen layer. The helpers stack on one another: make
 * creates and places an object, ui adds a sized RectTransform, text and button build on ui, and
 * events attaches animation events. The other three scenes each create one object, with a manager
 * component or with none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The build settings of the game as code: the host runs these instead of scene files. "Level1" is
/// a small city: two routes, three houses of two windows, a wifi house, and the level's canvas.
/// Screen units are world units; the screen spans -10..10 on both axes.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// Must run before the host loads any of these names, as the host's start does. Each lambda
    /// runs only when its scene loads; "LevelMenu" creates an empty object with no components.
    /// </summary>
    public static void register()
    {
        Player.addScene("Level1", buildLevel);
        Player.addScene("Modification", () => new GameObject("Modification", typeof(ModificationManager)));
        Player.addScene("PauseMenu", () => new GameObject("PauseMenu", typeof(PauseMenuManager)));
        Player.addScene("LevelMenu", () => new GameObject("LevelMenu"));
    }

    /// <summary>
    /// Parents the object first and sets localPosition afterwards, so x and y are always relative
    /// to the parent and z is 0. E.g. point3 of marshrut1 sits at local (4, 0), under marshrut1 at
    /// (0, -4), under Background at the origin, so it ends at (4, -4).
    /// </summary>
    static GameObject make(string name, GameObject parent, float x, float y, params Type[] components)
    {
        var obj = new GameObject(name, components);
        if (parent != null)
        {
            obj.transform.SetParent(parent.transform);
        }
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    static GameObject ui(string name, GameObject parent, float x, float y, float width, float height, params Type[] components)
    {
        // RectTransform is appended after the caller's types, so every ui object has one for the
        // size set below.
        var list = new List<Type>(components) { typeof(RectTransform) };
        var obj = make(name, parent, x, y, list.ToArray());
        // Sizes are in screen units, so the 20 by 20 canvas covers the whole screen.
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return obj;
    }

    static Text text(string name, GameObject parent, float x, float y)
    {
        // Every text label is 4 wide and 1 high, positioned like any other ui object.
        return ui(name, parent, x, y, 4, 1, typeof(Text)).GetComponent<Text>();
    }

    /// <summary>
    /// Buttons are 1 by 1 with Button appended to the given types, and action is added to onClick.
    /// Callers that need the object take .gameObject from the returned component.
    /// </summary>
    static Button button(string name, GameObject parent, float x, float y, UnityEngine.Events.UnityAction action, params Type[] components)
    {
        var list = new List<Type>(components) { typeof(Button) };
        var result = ui(name, parent, x, y, 1, 1, list.ToArray()).GetComponent<Button>();
        result.onClick.AddListener(action);
        return result;
    }

    /// <summary>
    /// Stores one AnimationEvent per state name on the object's Animator, so a second call for the
    /// same state replaces the first. The handler is named by functionName, intParameter is passed
    /// along to it, and time is the event's time within the state.
    /// </summary>
    static void events(GameObject obj, string state, string functionName, int intParameter, float time)
    {
        obj.GetComponent<Animator>().events[state] = new AnimationEvent { functionName = functionName, intParameter = intParameter, time = time };
    }

    static void buildLevel()
    {
        make("Main Camera", null, 0, 0, typeof(Camera));
        make("EventSystem", null, 0, 0, typeof(EventSystem));

        var background = make("Background", null, 0, 0);
        // Two routes at y 0 and -4, each with five points at x -8, -4, 0, 4 and 8 (point * 4 - 8),
        // all under Background.
        for (int route = 0; route < 2; route++)
        {
            var marshrut = make("marshrut" + route, background, 0, route * -4);
            for (int point = 0; point < 5; point++)
            {
                make("point" + point, marshrut, -8 + point * 4, 0);
            }
        }

        // The wifi house is under Background at y -7. Its windows are added in the house loop
        // below, two per city house.
        var wifiHouse = make("WifiHouse", background, 0, -7, typeof(WifiHouseExample));
        var houses = make("Houses", null, 0, 0);
        for (int house = 0; house < 3; house++)
        {
            // Houses sit at x -6, 0 and 6 on the row y = 4, each with a 3 by 3 collider.
            var houseObj = make("house" + house, houses, -6 + house * 6, 4, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Animator));
            houseObj.GetComponent<BoxCollider2D>().size = new Vector2(3, 3);
            for (int window = 0; window < 2; window++)
            {
                // A house's own windows sit at local x -0.5 and 0.5.
                windowObject("window" + window, houseObj, window - 0.5f);
                // The wifi house's windows are numbered house * 2 + window, 0 to 5, and placed at
                // x = that number - 3. E.g. house 2, window 1 is wifiWindow5 at x 2, so the row
                // runs from -3 to 2.
                windowObject("wifiWindow" + (house * 2 + window), wifiHouse, house * 2 + window - 3);
            }
        }

        make("LevelManager", null, 0, 0, typeof(LevelManager)).GetComponent<LevelManager>().background = background;
        // LevelHouseManager takes its houses from this container, one house per child, so nothing
        // but houses belongs under it.
        make("LevelHouseManager", null, 0, 0, typeof(LevelHouseManager)).GetComponent<LevelHouseManager>().housesContainer = houses;
        var secrets = make("LevelSecretsManager", null, 0, 0, typeof(LevelSecretsManager));
        // Both secret buttons sit at the secrets manager's origin.
        make("secret0", secrets, 0, 0, typeof(Button), typeof(ButtonSecret));
        make("secret1", secrets, 0, 0, typeof(Button), typeof(ButtonSecret));
        var specialHouses = make("LevelSpecialHouseManager", null, 0, 0, typeof(LevelSpecialHouseManager));
        // The container is created as a child of the manager itself, and the special house at (8,
        // -7) goes inside it.
        specialHouses.GetComponent<LevelSpecialHouseManager>().specialHousesContainer = make("SpecialHouses", specialHouses, 0, 0);
        make("specialHouse", specialHouses.GetComponent<LevelSpecialHouseManager>().specialHousesContainer, 8, -7, typeof(SpecialHouse));

        var pooler = make("MenPooler", null, 0, 0, typeof(MenPooler));
        // The walker template ends both its bluetooth and network states with endAnimation at time
        // 1.
        var man = make("Man", pooler, 0, 0, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(Animator), typeof(Man));
        events(man, "isBluetooth", "endAnimation", 0, 1);
        events(man, "isNetwork", "endAnimation", 0, 1);
        // The template stays inactive and never walks itself. MenPooler clones it under the same
        // parent and activates the clones.
        man.SetActive(false);
        pooler.GetComponent<MenPooler>().objectToPool = man;

        // The canvas is built after the city, so every city object already exists when the UI
        // objects are created.
        buildCanvas();
    }

    /// <summary>
    /// The two events differ only in intParameter, 0 for the end of infection and 1 for the end of
    /// healing, and both fire at time 0.5.
    /// </summary>
    static void windowObject(string name, GameObject house, float x)
    {
        var window = make(name, house, x, 0, typeof(SpriteRenderer), typeof(Animator), typeof(Window));
        events(window, "isInfected", "endAnimation", 0, 0.5f);
        events(window, "isHealthing", "endAnimation", 1, 0.5f);
    }

    static void buildCanvas()
    {
        // The canvas spans the screen and carries LevelUIManager. The fields set on it below are
        // what that manager reads.
        var canvas = ui("Canvas", null, 0, 0, 20, 20, typeof(Canvas), typeof(LevelUIManager));
        var uiManager = canvas.GetComponent<LevelUIManager>();

        // The chat panel is centred at y 8.5 and is 3 high, so it fills the band from 7 to 10. Its
        // Animator is handed to the chat below.
        var chatPanel = ui("ChatPanel", canvas, 0, 8.5f, 20, 3, typeof(Animator));
        var chat = ui("Chat", chatPanel, 0, 0, 20, 3, typeof(Text), typeof(Chat)).GetComponent<Chat>();
        chat.scrollRect = ui("ChatScroll", chatPanel, 0, 0, 20, 3, typeof(ScrollRect));
        chat.notReadImage = ui("NotRead", chatPanel, 9.5f, 0, 1, 1, typeof(Image)).GetComponent<Image>();
        chat.chatAnimator = chatPanel.GetComponent<Animator>();
        uiManager.chat = chat;

        // The volume button sits over a corner of house2, as the settings panel does on a phone.
        var settings = ui("Settings", canvas, 9, 9, 1, 1, typeof(Button), typeof(Animator), typeof(Settings)).GetComponent<Settings>();
        // The volume and language buttons call handlers on the Settings component created just
        // above, so that component must exist first.
        settings.volumeButton = button("Volume", canvas, 7, 5, settings.soundClick, typeof(Image)).gameObject;
        settings.langButton = button("Lang", canvas, 9, 7, settings.langClick, typeof(Text)).gameObject;
        // Both sprites are created empty.
        settings.muted = new Sprite();
        settings.unmuted = new Sprite();

        // The advice bar is centred at y -9.5 and is 1 high, so it covers the bottom band from -10
        // to -9.
        var adviceBar = ui("AdviceBar", canvas, 0, -9.5f, 20, 1);
        ui("Advice", adviceBar, 0, 0, 20, 1, typeof(Text), typeof(AdviceText)).GetComponent<AdviceText>().scrollRectObject = adviceBar;

        // The list order is electric, logic, tapper. startMinigameInHouse picks among these at
        // random.
        uiManager.minigameWindows = new List<GameObject> { electricWindow(canvas), logicWindow(canvas), tapperWindow(canvas) };

        uiManager.sumLabel = ui("SumLabel", canvas, 0, 6, 2, 1, typeof(Text), typeof(Animator), typeof(MovingUpLabel));
        events(uiManager.sumLabel, "", "animationEnd", 0, 1);
        // The sum label stays inactive as a template. showUpSumLabel shows active clones of it
        // beside it.
        uiManager.sumLabel.SetActive(false);
        uiManager.secretsView = ui("SecretsView", canvas, 0, 0, 4, 1, typeof(Text));
        uiManager.secretsView.SetActive(false);
        // The win and lose views come from the same builder and differ only in isWin.
        uiManager.winView = resultView("WinView", canvas, true);
        uiManager.loseView = resultView("LoseView", canvas, false);

        ui("ShadowTutorial", canvas, 0, 0, 20, 20);
        var tutorial = ui("Tutorial", canvas, 0, 0, 20, 3);
        text("TextTutorial", tutorial, 0, 0);
        ui("Skip", tutorial, 9, 0, 1, 1, typeof(Button));
        // The tutorial starts hidden, and its manager receives the object to show.
        tutorial.SetActive(false);
        make("TutorialManager", null, 0, 0, typeof(LevelViews.LevelTutorialManager)).GetComponent<LevelViews.LevelTutorialManager>().tutorialObject = tutorial;

        var types = ui("MinigameTypes", canvas, -8, -8, 3, 1);
        foreach (var name in new[] { "Electric", "Logic", "Tapper" })
        {
            // Each type button gets an Image child named "icon". All three buttons sit at the same
            // spot inside MinigameTypes.
            ui("icon", ui(name, types, 0, 0, 1, 1, typeof(TypeMinigameButton)), 0, 0, 1, 1, typeof(Image));
        }
    }

    /// <summary>
    /// Shared setup for every minigame: a 10 by 10 window with a time label at the top, a close
    /// button at (4, 4) wired to tapClose, and a maximum time of 30. The window is returned
    /// inactive, and the caller adds the game-specific parts.
    /// </summary>
    static T minigameWindow<T>(string name, GameObject canvas, int minimumTime) where T : Minigame
    {
        // Minigame windows lie off the city so that their colliders never touch the walkers.
        var window = ui(name, canvas, 0, 100, 10, 10, typeof(Animator), typeof(T));
        var minigame = window.GetComponent<T>();
        minigame.minimumTime = minimumTime;
        minigame.maximumTime = 30;
        minigame.timeLabel = text("Time", window, 0, 4).gameObject;
        minigame.closeButton = button("Close", window, 4, 4, minigame.tapClose).gameObject;
        window.SetActive(false);
        return minigame;
    }

    static GameObject electricWindow(GameObject canvas)
    {
        // The electric game's minimum time is 15.
        var minigame = minigameWindow<ElectricMinigame>("ElectricMinigame", canvas, 15);
        var window = minigame.gameObject;
        var player = ui("Player", window, 0, 0, 0.5f, 0.5f, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(ElectricMinigamePlayer));
        // A radius of 0.25 matches the player's 0.5 by 0.5 size.
        player.GetComponent<CircleCollider2D>().radius = 0.25f;
        minigame.player = player.GetComponent<ElectricMinigamePlayer>();
        minigame.player.VirtualJoystick = ui("Joystick", window, -3, -3, 2, 2, typeof(Image), typeof(VirtualJoystick)).GetComponent<VirtualJoystick>();
        minigame.beginPoints = new List<RectTransform> { ui("Begin", window, 0, 0, 0.1f, 0.1f).GetComponent<RectTransform>() };
        minigame.pointObjects = new List<GameObject>();
        // Two trigger points above the start, at y 1.5 and 3, each with a collider the size of its
        // 0.5 square.
        foreach (var position in new[] { new Vector2(0, 1.5f), new Vector2(0, 3) })
        {
            var point = ui("Point", window, position.x, position.y, 0.5f, 0.5f, typeof(BoxCollider2D));
            point.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            point.GetComponent<BoxCollider2D>().isTrigger = true;
            minigame.pointObjects.Add(point);
        }
        // A single wall at x -1.5, 0.3 wide and 2 high, with a collider matching its rect.
        var wall = ui("EnemyWall", window, -1.5f, 0, 0.3f, 2, typeof(BoxCollider2D));
        wall.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 2);
        minigame.enemyWalls = new List<GameObject> { wall };
        return window;
    }

    static GameObject logicWindow(GameObject canvas)
    {
        // The logic game's minimum time is also 15.
        var minigame = minigameWindow<LogicMinigame>("LogicMinigame", canvas, 15);
        var window = minigame.gameObject;
        minigame.lastCountLabel = text("LastCount", window, -4, 4).gameObject;
        // root AND (node1 AND/OR (nodeA, nodeB), node2 NOT/SIMPLE (nodeC)); the gates are rerolled.
        minigame.root = logicNode("root", window, RuleLogicMinigameType.AND, typeof(Text));
        var node1 = logicNode("node1", minigame.root, RuleLogicMinigameType.OR, typeof(Text));
        var node2 = logicNode("node2", minigame.root, RuleLogicMinigameType.NOT, typeof(Image));
        // node2 carries an extra Image child named notInvertImage.
        ui("notInvertImage", node2, 0, 0, 1, 1, typeof(Image));
        foreach (var leaf in new[] { "nodeA", "nodeB", "nodeC" })
        {
            // nodeC hangs under node2 and nodeA and nodeB under node1. Every leaf is a clickable
            // Image wired to clickLeaf, with a thin line image above it.
            var leafObj = logicNode(leaf, leaf == "nodeC" ? node2 : node1, RuleLogicMinigameType.SIMPLE, typeof(Image), typeof(Button));
            leafObj.GetComponent<Button>().onClick.AddListener(minigame.clickLeaf);
            ui("line", leafObj, 0, 0.5f, 0.1f, 1, typeof(Image));
        }
        return window;
    }

    /// <summary>
    /// Every node sits at local (0, -1) under its parent, so each tree level is one unit lower.
    /// E.g. root is at y -1 in the window, node1 at -2 and nodeA at -3, and siblings overlap. The
    /// parents list always starts empty.
    /// </summary>
    static GameObject logicNode(string name, GameObject parent, RuleLogicMinigameType type, params Type[] components)
    {
        var list = new List<Type>(components) { typeof(NodeLogicMinigame) };
        var node = ui(name, parent, 0, -1, 1, 1, list.ToArray());
        node.GetComponent<NodeLogicMinigame>().ruleType = type;
        node.GetComponent<NodeLogicMinigame>().parents = new List<NodeLogicMinigame>();
        return node;
    }

    static GameObject tapperWindow(GameObject canvas)
    {
        // The password game's minimum time is 6.
        var minigame = minigameWindow<PasswordMinigame>("PasswordMinigame", canvas, 6);
        var window = minigame.gameObject;
        // The walls container is 400 by 40 and carries an Animation. It holds two 20 by 40 walls,
        // with a red indicator 2 by 40 beside them.
        minigame.wallsContainer = ui("Walls", window, 0, 0, 400, 40, typeof(Animation));
        minigame.walls = new List<GameObject> { ui("Wall0", minigame.wallsContainer, 0, 0, 20, 40), ui("Wall1", minigame.wallsContainer, 0, 0, 20, 40) };
        minigame.redIndicator = ui("RedIndicator", window, 0, 0, 2, 40, typeof(Animator));
        // Submit calls tapStop.
        minigame.submitButton = button("Submit", window, 0, -4, minigame.tapStop).gameObject;
        return window;
    }

    /// <summary>
    /// A 16 by 16 result view with four text lines at y 4, 2, 0 and -2 and a row of buttons at y
    /// -6, x -3 to 3. Only the Share button is kept in a field; Menu, Stats and Restart reach the
    /// view through their listeners alone. The view is returned inactive.
    /// </summary>
    static WinLoseView resultView(string name, GameObject canvas, bool isWin)
    {
        var view = ui(name, canvas, 0, 0, 16, 16, typeof(WinLoseView)).GetComponent<WinLoseView>();
        view.isWin = isWin;
        view.descriptionText = text("Description", view.gameObject, 0, 4).gameObject;
        view.achivesText = text("Achives", view.gameObject, 0, 2).gameObject;
        view.rewardText = text("Reward", view.gameObject, 0, 0).gameObject;
        view.sharingMoneyText = text("SharingMoney", view.gameObject, 0, -2).gameObject;
        view.shareButton = button("Share", view.gameObject, -3, -6, view.clickShare);
        button("Menu", view.gameObject, -1, -6, view.goToMenu);
        button("Stats", view.gameObject, 1, -6, view.clickStats);
        button("Restart", view.gameObject, 3, -6, view.restart);
        view.gameObject.SetActive(false);
        return view;
    }
}
