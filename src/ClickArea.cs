/*
 * Gives press feedback for a UI area: pointer down shrinks a target object to pressedScale, and
 * pointer up or leaving the area scales it back to the scale recorded at Start. Each change starts
 * from the target's current scale, so an interrupted tween continues from where it is.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {
    public GameObject target;

    public Vector3 origScale;

    public float changeScaleDuration = 0.1f;

    public Vector3 pressedScale = new Vector3(0.9f, 0.9f, 0.9f);


    private void Start() {
        if(target != null) {
            origScale = target.transform.localScale;
        }
    }

    public void OnPointerDown(PointerEventData data) {
        Singleton<EffectUtil>
            .Instance.ChangeScale(
                target,
                target.transform.localScale,
                pressedScale,
                changeScaleDuration
                );
    }

    public void OnPointerUp(PointerEventData data) {
        Singleton<EffectUtil>
            .Instance.ChangeScale(
                target,
                target.transform.localScale,
                origScale,
                changeScaleDuration
                );
    }

    /// <summary>
    /// Restoring on exit keeps the target from staying shrunk when the pointer is dragged off
    /// before release.
    /// </summary>
    public void OnPointerExit(PointerEventData data) {
        Singleton<EffectUtil>
            .Instance.ChangeScale(
                target,
                target.transform.localScale,
                origScale,
                changeScaleDuration
                );
    }
}
