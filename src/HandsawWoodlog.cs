/*
 * Rocks an object about its local z axis by up to rotateAmp degrees on a sine wave. The frequency
 * is drawn at random between minRotateFreq and maxRotateFreq on wake and on each enable.
 */
using System;
using UnityEngine;

public class HandsawWoodlog : MonoBehaviour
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
		this._rotateFreq = UnityEngine.Random.Range(this.minRotateFreq, this.maxRotateFreq);
	}

	private void reset()
	{
		this.initParameters();
		this.updateHandsawWoodlog(0f);
	}

	private void Update()
	{
		this.updateHandsawWoodlog(Time.time);
	}

	private void updateHandsawWoodlog(float time)
	{
		Quaternion localRotation = base.transform.localRotation;
		Vector3 eulerAngles = localRotation.eulerAngles;
		// The -1 flips the swing direction: with rotateAmp 5 and a frequency of 1, z reaches -5
		// degrees at 0.25 s and +5 at 0.75 s.
		eulerAngles.z = -1f * this.rotateAmp * Mathf.Sin(time * 2f * Mathf.PI * this._rotateFreq);
		localRotation.eulerAngles = eulerAngles;
		base.transform.localRotation = localRotation;
	}

	public float minRotateFreq = 0.75f;

	public float maxRotateFreq = 1.25f;

	public float rotateAmp = 5f;

	private float _rotateFreq;
}
