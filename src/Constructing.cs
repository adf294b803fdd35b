/*
 * Gives an object a random fixed yaw and a random uniform scale on wake and on each enable. Update
 * reapplies that pose every frame, and the time it passes does not change the result, so the pose
 * holds until the next enable.
 */
using System;
using UnityEngine;

public class Constructing : MonoBehaviour
{
	private void Awake()
	{
		this.reset();
	}

	private void OnEnable()
	{
		this.reset();
	}

	private void initParameters()
	{
		// About half the time the yaw falls between 0 and 90 degrees; otherwise it falls between
		// -180 and -150.
		this._spinDegree = ((UnityEngine.Random.value >= 0.5f) ? UnityEngine.Random.Range(0f, 90f) : UnityEngine.Random.Range(-180f, -150f));
		this._scale = UnityEngine.Random.Range(this.minScale, this.maxScale);
	}

	private void reset()
	{
		this.initParameters();
		this.updateConstructing(0f);
	}

	private void Update()
	{
		this.updateConstructing(Time.time);
	}

	private void updateConstructing(float time)
	{
		Quaternion localRotation = base.transform.localRotation;
		Vector3 eulerAngles = localRotation.eulerAngles;
		Vector3 localScale = new Vector3(this._scale, this._scale, this._scale);
		// Only y is overwritten, so any x and z tilt already on the transform is kept.
		eulerAngles.y = this._spinDegree;
		localRotation.eulerAngles = eulerAngles;
		base.transform.localRotation = localRotation;
		base.transform.localScale = localScale;
	}

	private float _spinDegree;

	private float _scale;

	public float maxScale = 0.7f;

	public float minScale = 0.6f;
}
