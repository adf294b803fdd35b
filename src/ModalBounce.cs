/*
 * Pops a modal in and out by animating this object's local scale. Show activates the object,
 * scales it from closedScale to expandScale and then settles at openedScale, each step taking 0.1
 * seconds. Hide shrinks it to closedScale and sets that scale again when the animation's promise
 * resolves. Hide leaves the object active.
 */
using UnityEngine;
using RSG;

public class ModalBounce : MonoBehaviour
{
    protected Transform modalTransform;


    public Vector3 openedScale = Vector3.one;
    public Vector3 expandScale = new Vector3 (1.1f, 1.1f, 1.1f);
    public Vector3 closedScale = new Vector3 (0.8f, 0, 0);

    protected void SetModalTransform(Transform t)
    {
        modalTransform = t;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        AnimationShowing();
    }

    public void Hide()
    {
        AnimationClosing();
    }

    private void ScaleUpdate(Vector3 scale)
    {
        transform.localScale = scale;
    }

    public void AnimationShowing(){
        Singleton<AnimationUtil>.Instance.AnimateMove (closedScale, expandScale, 0.1f, ScaleUpdate).Then (() => {
            return Singleton<AnimationUtil>.Instance.AnimateMove (expandScale, openedScale, 0.1f, ScaleUpdate);
        });
    }

    public void AnimationClosing(){
        Singleton<AnimationUtil>.Instance.AnimateMove (openedScale, closedScale, 0.1f, ScaleUpdate).Then (() => {
            transform.localScale = closedScale;
        });
    }
}
