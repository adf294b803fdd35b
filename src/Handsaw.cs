/*
 * Slides an object back and forth along local x as a sine wave of height moveAmp. The frequency is
 * picked at random between the min and max on wake and on each enable, so separate copies can run
 * at different rates.
 */
using System;
using UnityEngine;

public class Handsaw : MonoBehaviour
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
		this._moveFreq = UnityEngine.Random.Range(this.minMoveFreq, this.maxMoveFreq);
	}

	private void reset()
	{
		this.initParameters();
		this.updateHandsaw(0f);
	}

	private void Update()
	{
		this.updateHandsaw(Time.time);
	}

	private void updateHandsaw(float time)
	{
		Vector3 localPosition = base.transform.localPosition;
		// With moveAmp 0.2 and a frequency of 1, x rises from 0 to 0.2 at 0.25 s and is back at 0
		// at 0.5 s; y and z keep their values.
		localPosition.x = this.moveAmp * Mathf.Sin(time * 2f * Mathf.PI * this._moveFreq);
		base.transform.localPosition = localPosition;
	}

	public float minMoveFreq = 0.75f;

	public float maxMoveFreq = 1.25f;

	public float moveAmp = 0.2f;

	private float _moveFreq;
}
