// Stand-in for NGUI (a UI library): the members src calls. DestroyChildren really destroys the children; the rest serves the unused SpringPositionTween.
using System;
using System.Diagnostics;
using UnityEngine;

public static class NGUITools
{
    public static void DestroyChildren(Transform t)
    {
        // Detached first so the parent counts no children at once, whenever the engine removes the objects.
        while (t.childCount > 0)
        {
            Transform child = t.GetChild(0);
            child.parent = null;
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    public static void MarkParentAsChanged(GameObject go) { }
}

public static class NGUIMath
{
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime) =>
        Vector3.Lerp(from, to, 1f - (float)Math.Exp(-strength * deltaTime));
}

public class IgnoreTimeScale : MonoBehaviour
{
    readonly Stopwatch _clock = Stopwatch.StartNew();
    double _last;

    // Real seconds since the previous call, whatever Time.timeScale is.
    protected float GetDeltaTime()
    {
        double now = _clock.Elapsed.TotalSeconds;
        float delta = (float)(now - _last);
        _last = now;
        return delta;
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public void StartMovingGradually() { }
}
