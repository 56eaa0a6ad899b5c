/*
 * Models one node of the logic puzzle: a leaf or a gate whose on/off value comes from its
 * children. Leaf changes travel upward through calculateChangesToRoot, which recomputes every
 * parent through getIsEnabled and redraws it. minimumCountForWin tries every leaf combination by
 * brute force to find the smallest solution. Visual updates asked for before Start has cached the
 * components are flagged and replayed in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using HackmeGameUtils;

public class NodeLogicMinigame : MonoBehaviour
{

    bool isEnabled;
    public RuleLogicMinigameType ruleType;
    public List<NodeLogicMinigame> parents;

    public List<NodeLogicMinigame> childs;

    List<Image> lines;
    Image image;
    Text text;
    Image notInvertImage;

    bool needUpdate;
    bool needUpdateView;

    /// <summary>
    /// The setter always redraws. Code that only needs the logical value writes the isEnabled field
    /// directly.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
            updateView();
        }
    }

    // Use this for initialization
    void Start()
    {
        List<GameObject> lineObjects = Utils.childrenGameObjects(gameObject).FindAll(obj => obj.name == "line");
        if (lineObjects != null)
        {
            lines = lineObjects.Select(obj => obj.GetComponent<Image>()).ToList();
        }
        image = GetComponent<Image>();
        text = GetComponent<Text>();
        if (transform.Find("notInvertImage") != null)
        {
            notInvertImage = transform.Find("notInvertImage").gameObject.GetComponent<Image>();
        }
        // Replays label or view updates that were asked for before the components were cached.
        if (needUpdate)
        {
            updateTextToType();
            needUpdate = false;
        }
        if (needUpdateView) {
            needUpdateView = false;
            updateView();
        }
    }

    /// <summary>
    /// Tries all 2^n on/off patterns of the leaves, where bit i of the counter sets leaf i. For
    /// example, with 3 leaves, counter 5 (binary 101) turns on leaves 0 and 2. The function returns
    /// the fewest enabled leaves that turn root on, or 0 if no pattern does or if root is on with
    /// every leaf off. All leaves are switched off again before it returns.
    /// </summary>
    public static int minimumCountForWin(List<NodeLogicMinigame> leaves, NodeLogicMinigame root)
    {
        int countCombinations = (int)Mathf.Pow(2, leaves.Count);
        List<int> trueCounts = new List<int>();
        for (int counter = 0; counter < countCombinations; counter++)
        {
            bool[] combination = new bool[leaves.Count];
            for (int j = 0; j < 32; j++)
            {
                if ((counter & (1 << j)) != 0)
                {
                    combination[j] = true;
                }
            }
            for (int i = 0; i < leaves.Count; i++)
            {
                // Leaves are set through the field, so they are not redrawn, while parents set by
                // calculateChangesToRoot go through the property and are redrawn.
                leaves[i].isEnabled = combination[i];
                leaves[i].calculateChangesToRoot();
            }
            if (root.isEnabled)
            {
                trueCounts.Add(combination.Count(x => x));
            }
        }
        for (int i = 0; i < leaves.Count; i++)
        {
            leaves[i].isEnabled = false;
            leaves[i].calculateChangesToRoot();
        }
        if (trueCounts.Count == 0 || trueCounts.FindAll(obj => obj == 0).Count > 0)
        {
            return 0;
        }
        return trueCounts.Min();
    }

    /// <summary>
    /// Works from the leaves upward: each parent is recomputed from all its children and then
    /// passes the change on. A node with several parents updates every path to root.
    /// </summary>
    public void calculateChangesToRoot()
    {
        if (parents != null && parents.Count > 0)
        {
            foreach (NodeLogicMinigame node in parents)
            {
                node.IsEnabled = node.getIsEnabled();
                node.calculateChangesToRoot();
            }
        }
    }

    /// <summary>
    /// AND needs every child on, OR and SIMPLE need any child on, and NOT is on only when no child
    /// is on. For example, NOT over two off children gives true. A null child list gives false.
    /// </summary>
    public bool getIsEnabled() {
        bool res = false;
        if (childs != null) {
            if (ruleType == RuleLogicMinigameType.AND) {
                res = true;
                childs.ForEach(obj =>
                {
                    res = res && obj.isEnabled;
                });
            } else if (ruleType == RuleLogicMinigameType.OR) {
                res = false;
                childs.ForEach(obj =>
                {
                    res = res || obj.isEnabled;
                });
            } else if (ruleType == RuleLogicMinigameType.NOT) {
                res = true;
                childs.ForEach(obj =>
                {
                    res = res && !obj.isEnabled;
                });
            } else if (ruleType == RuleLogicMinigameType.SIMPLE) {
                res = false;
                childs.ForEach(obj =>
                {
                    res = res || obj.isEnabled;
                });
            }
        }

        return res;
    }

    /// <summary>
    /// needUpdateView is set so that Start repeats the redraw once the components exist. Every
    /// present part gets the highlight colour when enabled and white otherwise.
    /// </summary>
    void updateView() {
        needUpdateView = true;
        if (lines != null) {
            foreach (Image image in lines) {
                image.color = isEnabled ? Colors.ModificationBlueImproved : Color.white;
            }
        }
        if (image != null) {
            image.color = isEnabled ? Colors.ModificationBlueImproved : Color.white;
        }
        if (notInvertImage != null)
        {
            notInvertImage.color = isEnabled ? Colors.ModificationBlueImproved : Color.white;
        }
        if (text != null) {
            text.color = isEnabled ? Colors.ModificationBlueImproved : Color.white;
        }
    }

    /// <summary>
    /// AND/OR labels need the Text and NOT/SIMPLE need the Image. If that component is not cached
    /// yet, the update is deferred to Start. NOT shows the main image and hides notInvertImage, and
    /// SIMPLE does the reverse.
    /// </summary>
    public void updateTextToType() {
        if (text == null) {
            if (ruleType == RuleLogicMinigameType.AND || ruleType == RuleLogicMinigameType.OR) {
                needUpdate = true;
                return;
            }
        }
        if (image == null) {
            if (ruleType == RuleLogicMinigameType.NOT || ruleType == RuleLogicMinigameType.SIMPLE) {
                needUpdate = true;
                return;
            }
        }
        if (ruleType == RuleLogicMinigameType.AND) {
            text.text = "AND";
        } else if (ruleType == RuleLogicMinigameType.OR) {
            text.text = "OR";
        } else if (ruleType == RuleLogicMinigameType.NOT) {
            image.enabled = true;
            notInvertImage.enabled = false;
        } else if (ruleType == RuleLogicMinigameType.SIMPLE) {
            image.enabled = false;
            notInvertImage.enabled = true;
        }
    }
}

public enum RuleLogicMinigameType { AND, OR, NOT, SIMPLE }
