using UnityEngine;
using AnimationOrTween;

/// <summary>
/// Spring-like motion -- the farther away the target is, the faster it moves.
/// </summary>

[RequireComponent(typeof(Transform))]
[AddComponentMenu("NGUI/Tween/Position (Spring)")]
public class SpringPositionTween : IgnoreTimeScale
{
	static public SpringPositionTween current;

	/// <summary>
	/// World-space target position for the tween.
	/// </summary>

	public Vector3 target = Vector3.zero;

	/// <summary>
	/// Strength of the spring.
	/// </summary>

	public float strength = 10f;

	/// <summary>
	/// By default the Transform's position is modified, but it's possible to make it's localPosition change instead.
	/// </summary>

	public bool worldSpace = false;

	public bool updateAfterChange = false;

	Transform mTrans;
	float mThreshold = 0f;

	/// <summary>
	/// Update the position.
	/// </summary>

	void Update ()
	{
		float delta = GetDeltaTime() ;
		// A zero step skips the whole update, including the snap and the parent notification.
		if (delta == 0f) return;

		if (mTrans == null)
			mTrans = transform;

		// 0.0001 is a squared distance, so the snap happens within 0.01 units.
		if (mThreshold == 0f) mThreshold = 0.0001f;

		if (worldSpace)
		{
			// Inside the threshold the position is set to target, so the motion ends exactly on
			// it.
			if (Vector3.SqrMagnitude(target - mTrans.position)>mThreshold)
				mTrans.position = NGUIMath.SpringLerp(mTrans.position, target, strength, delta);
			else mTrans.position = target;
		}
		else
		{
			if (Vector3.SqrMagnitude(target - mTrans.localPosition)>mThreshold)
				mTrans.localPosition = NGUIMath.SpringLerp(mTrans.localPosition, target, strength, delta);
			else mTrans.localPosition = target;
		}

		// While still moving, each frame notifies UICenterOnChild if present and otherwise marks
		// the parent changed; once the object is at target, nothing is notified.
		if (updateAfterChange)
		{
			if (mTrans.localPosition.Approximately(target))
				mTrans.localPosition = target;
			else
			{
				UICenterOnChild centerOnChild = this.GetComponent<UICenterOnChild>();
				if(centerOnChild != null)
				{
					centerOnChild.StartMovingGradually();
				}
				else
					NGUITools.MarkParentAsChanged(gameObject);
			}
		}
	}

	/// <summary>
	/// Start the tweening process.
	/// </summary>
	static public SpringPositionTween Begin (GameObject go, Vector3 pos)
	{
		// Reuses an existing component and only sets target; strength, worldSpace and
		// updateAfterChange keep their current values.
		SpringPositionTween comp = go.GetComponent<SpringPositionTween>();
		if (comp == null) comp = go.AddComponent<SpringPositionTween>();
		comp.target = pos;
		return comp;
	}
}
