/*
 * Gives an object a random fixed yaw and rocks it on two sine-wave tilts driven by Time.time. Wake
 * and each enable pick a new yaw and clear the sound flag. PlayFightingSound plays the map
 * fighting sound at most once per enable, and only while the HexagonMap screen is current.
 */
using System;
using UnityEngine;

public class Fighting : MonoBehaviour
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
		this._spinDegree = UnityEngine.Random.Range(0f, 360f);
		this._sideRotateDegree = UnityEngine.Random.Range(-this.sideRotateAmp, this.sideRotateAmp);
		this._frontRotateDegree = UnityEngine.Random.Range(-this.frontRotateAmp, this.frontRotateAmp);
		this.isSoundPlayed = false;
	}

	private void reset()
	{
		this.initParameters();
		this.updateFighting(0f);
	}

	private void Update()
	{
		this.updateFighting(Time.time);
	}

	private void updateFighting(float time)
	{
		Quaternion localRotation = base.transform.localRotation;
		Vector3 eulerAngles = localRotation.eulerAngles;
		eulerAngles.y = this._spinDegree;
		// With sideRotateAmp 10 and sideRotateFreq 0.5, the x tilt swings between -10 and 10
		// degrees over a 2 second cycle; at time 0.5 it is 10 * sin(pi/2) = 10.
		eulerAngles.x = this.sideRotateAmp * Mathf.Sin(time * 2f * Mathf.PI * this.sideRotateFreq);
		eulerAngles.z = this.frontRotateAmp * Mathf.Sin(time * 2f * Mathf.PI * this.frontRotateFreq);
		localRotation.eulerAngles = eulerAngles;
		base.transform.localRotation = localRotation;
	}

	public void PlayFightingSound()
	{
		// Only initParameters clears isSoundPlayed, so repeat calls stay silent until the object
		// is re-enabled.
		if (ScenesController.currentScreenName != "HexagonMap" || this.isSoundPlayed)
		{
			return;
		}
		Singleton<AudioController>.Instance.PlayMapFightingSoundOnce();
		this.isSoundPlayed = true;
	}

	public float spinFreq = 0.2f;

	public float sideRotateFreq = 0.5f;

	public float sideRotateAmp = 10f;

	public float frontRotateFreq = 1f;

	public float frontRotateAmp = 15f;

	private float _spinDegree;

	private float _sideRotateDegree;

	private float _frontRotateDegree;

	public bool isSoundPlayed;
}
