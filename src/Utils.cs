/*
 * Static helpers for scenes and timing. loadScene is a coroutine that waits for an asynchronous
 * scene load, single or additive, and then runs the optional callback. deactivateScene shows or
 * hides every root object of a scene. asyncActionWithDelay waits scaled seconds before running its
 * action. The other helpers list an object's direct children only, and tell whether the pointer is
 * over UI, giving false when there is no event system.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

namespace HackmeGameUtils
{
    public static class Utils
    {
        public static List<GameObject> childrenGameObjects(GameObject obj)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (Transform t in obj.transform)
            {
                result.Add(t.gameObject);
            }
            return result;
        }

        public static IEnumerator loadScene(string name, bool additive, Action callback = null)
        {
            yield return SceneManager.LoadSceneAsync(name, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            if (callback != null)
            {
                callback();
            }
        }

        public static void deactivateScene(Scene scene, bool deactivate)
        {
            foreach (GameObject obj in scene.GetRootGameObjects())
            {
                obj.SetActive(!deactivate);
            }
        }

        public static bool isPointerOverUIObject()
        {
            return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
        }

        public static IEnumerator asyncActionWithDelay(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
