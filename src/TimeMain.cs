/*
 * Runs a callback once after a delay by starting a coroutine on the given MonoBehaviour. The
 * coroutine waits in scaled time and stops if that behaviour's GameObject is deactivated or
 * destroyed. Dispatch.after and the dispatchAfter extension behave the same.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dispatch {
    public static void after(MonoBehaviour obj, float seconds, System.Action callback) {
        obj.StartCoroutine(afterEnumerator(seconds, callback));
    }

    private static IEnumerator afterEnumerator(float seconds, System.Action callback) {
        yield return new WaitForSeconds(seconds);
        callback();
    }
}

public static class ExtensionMethods {
    public static void dispatchAfter(this MonoBehaviour obj, float seconds, System.Action callback) {
        obj.StartCoroutine(afterEnumerator(seconds, callback));
    }

    private static IEnumerator afterEnumerator(float seconds, System.Action callback) {
        yield return new WaitForSeconds(seconds);
        callback();
    }
}
