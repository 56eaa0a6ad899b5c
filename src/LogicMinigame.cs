/*
 * Runs a logic-gate puzzle built from a hierarchy of NodeLogicMinigame objects under root. Start
 * runs setup, which walks the hierarchy once to fill the node lists before base.setup can replay a
 * pending resetGame. Each reset clears every node, randomizes the gate types until the tree can be
 * solved, and stores the fewest leaves needed. Leaf clicks toggle a node and push its value up to
 * root, and the game is won when root turns on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;
using HackmeGameUtils;

public class LogicMinigame : Minigame
{
    public GameObject root;
    public GameObject lastCountLabel;

    List<NodeLogicMinigame> ruleNodes = new List<NodeLogicMinigame>();
    List<NodeLogicMinigame> allNodes = new List<NodeLogicMinigame>();
    List<NodeLogicMinigame> leafNodes = new List<NodeLogicMinigame>();

    int currentCountSelected;
    int minCountEnableForWin = 8;

	// Use this for initialization
	void Start () {
        setup();
    }

    /// <summary>
    /// setupNode must run before base.setup, because base.setup may call resetGame, which needs the
    /// node lists to be filled.
    /// </summary>
    protected override void setup()
    {
        setupNode(root);
        if (minimumTime == 0) {
            minimumTime = 15;
        }
        type = MinigameType.Logic;
        base.setup();
    }

    public override void resetGame(GameObject house)
    {
        base.resetGame(house);
        if (!isSetuped)
        {
            return;
        }
        // Every node is switched off before the gates are randomized, and afterwards each leaf
        // re-propagates so that gate outputs match the all-off inputs. For example, a NOT gate
        // over off leaves shows as on.
        foreach (NodeLogicMinigame node in allNodes) {
            node.IsEnabled = false;
        }
        currentCountSelected = 0;
        resetLogicNodes();
        updateLastCountLabel();
        foreach (NodeLogicMinigame node in leafNodes) {
            node.calculateChangesToRoot();   
        }
    }

    /// <summary>
    /// Handler for a leaf button; the clicked node is found through the EventSystem's currently
    /// selected object.
    /// </summary>
    public void clickLeaf() {
        if (isPaused) {
            return;
        }
        didPlayed = true;
        NodeLogicMinigame node = EventSystem.current.currentSelectedGameObject.GetComponent<NodeLogicMinigame>();
        // Turning a leaf off is always allowed, but turning one on is refused once the
        // enabled-leaf count has reached the minimum solution size.
        if (!node.IsEnabled && currentCountSelected >= minCountEnableForWin) {
            return;
        }
        node.IsEnabled = !node.IsEnabled;
        node.calculateChangesToRoot();
        // The count is taken again from the enabled leaves, not kept as a running total.
        currentCountSelected = leafNodes.FindAll(obj => obj.IsEnabled).Count;
        updateLastCountLabel();
        if (root.GetComponent<NodeLogicMinigame>().IsEnabled) {
            endGame(true);
        }
    }

    /// <summary>
    /// Keeps redrawing gate types until minimumCountForWin returns a positive number. That means
    /// root can be turned on, and not while every leaf is off.
    /// </summary>
    void resetLogicNodes() {
        float start = Time.realtimeSinceStartup;
        minCountEnableForWin = 0;
        while (minCountEnableForWin <= 0)
        {
            foreach (NodeLogicMinigame node in ruleNodes) {
                int value = Random.Range(0, 2);
                // A gate keeps its family: AND/OR nodes only flip between AND and OR, and
                // NOT/SIMPLE nodes only between NOT and SIMPLE. Root is not in ruleNodes, so its
                // type is never changed here.
                if (node.ruleType == RuleLogicMinigameType.AND || node.ruleType == RuleLogicMinigameType.OR) {
                    node.ruleType = value == 0 ? RuleLogicMinigameType.AND : RuleLogicMinigameType.OR;
                } else {
                    node.ruleType = value == 0 ? RuleLogicMinigameType.NOT : RuleLogicMinigameType.SIMPLE;
                }
                node.updateTextToType();
            }
            minCountEnableForWin = NodeLogicMinigame.minimumCountForWin(leafNodes, root.GetComponent<NodeLogicMinigame>());
        }
        print("Time for minimum count: " + (Time.realtimeSinceStartup - start).ToString("f6")); 
    }

    void updateLastCountLabel() {
        // Shows how many more leaves the best solution needs. For example, a minimum of 3 with 1
        // selected shows "2".
        lastCountLabel.GetComponent<Text>().text = (minCountEnableForWin - currentCountSelected).ToString();
    }

    /// <summary>
    /// Recursive depth-first walk. Only child objects whose name contains "node" (ignoring case)
    /// count as nodes, and each child gets this node added to its parents. Non-root nodes that have
    /// children become rule nodes, and childless nodes become leaves.
    /// </summary>
    void setupNode(GameObject nodeObject) {
        NodeLogicMinigame node = nodeObject.GetComponent<NodeLogicMinigame>();
        allNodes.Add(node);
        List<GameObject> childNodeGameObjects = Utils.childrenGameObjects(nodeObject).FindAll(obj => obj.name.ToLower().Contains("node"));
        foreach (GameObject child in childNodeGameObjects) {
            child.GetComponent<NodeLogicMinigame>().parents.Add(node);
        }
        node.childs = node.childs ?? new List<NodeLogicMinigame>();
        node.childs.AddRange(childNodeGameObjects.Select(obj => obj.GetComponent<NodeLogicMinigame>()).ToList());
        if (nodeObject != root && node.childs != null && node.childs.Count > 0) {
            ruleNodes.Add(node);
        }
        if (node.childs == null || node.childs.Count == 0) {
            leafNodes.Add(node);
        }
        foreach (GameObject child in childNodeGameObjects) {
            setupNode(child);   
        }
    }

}
