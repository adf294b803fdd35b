/*
 * Makes an object bob and sway. Each time it wakes or is enabled, it draws a random base height,
 * yaw and roll, plus a frequency and amplitude for each motion, from the public ranges. Every
 * frame it then sets its local height, yaw and roll to sine waves of Time.time around those bases.
 */
using UnityEngine;
using UnityEngine.UI;


public class WoodLog : MonoBehaviour
{
	private float _baseHeight;
	private float _heightChangeFreq;
	private float _heightChangeAmp;
	
	private float _baseAngle;
	private float _baseRollAngle;
	private float _rotateChangeFreq;
	private float _rotateChangeAmp;
	private float _rollChangeFreq;
	private float _rollChangeAmp;
	
	public float minBaseHeight = -0.12f;
	public float maxBaseHeight = -0.08f;
	public float minHeightChangeFreq = 0.02f;
	public float maxHeightChangeFreq = 0.5f;
	public float minHeightChangeAmp = 0.03f;
	public float maxHeightChangeAmp = 0.08f;
	
	public float minRotateChangeFreq = 0.01f;
	public float maxRotateChangeFreq = 0.5f;
	public float minRotateChangeAmp = 3f;
	public float maxRotateChangeAmp = 8f;
	
	public float minRollChangeFreq = 0.01f;
	public float maxRollChangeFreq = 0.2f;
	public float minRollChangeAmp = 5f;
	public float maxRollChangeAmp = 8f;
	
	void Awake () {
		reset();		
	}
	
	void OnEnable() {
		reset();
	}
	
	private void initParameters() {
		_baseHeight = Random.Range(minBaseHeight, maxBaseHeight);
		_heightChangeFreq = Random.Range(minHeightChangeFreq, maxHeightChangeFreq);
		_heightChangeAmp = Random.Range(minHeightChangeAmp, maxHeightChangeAmp);
		
		_baseAngle = Random.Range(0f, 360f);
		_baseRollAngle = Random.Range(-95f, 20f);
		_rotateChangeFreq = Random.Range(minRotateChangeFreq, maxRotateChangeFreq);
		_rotateChangeAmp = Random.Range(minRotateChangeAmp, maxRotateChangeAmp);
		_rollChangeFreq = Random.Range(minRollChangeFreq, maxRollChangeFreq);
		_rollChangeAmp = Random.Range(minRollChangeAmp, maxRollChangeAmp);
	}
	
	/// <summary>
	/// Applies the time-zero pose, where every sine is 0, so the object starts at its base height
	/// and angles; the next Update jumps to the phase for the current Time.time.
	/// </summary>
	private void reset() {
		initParameters();
		updateWoodLog(0f);
	}

	void Update () {
		updateWoodLog(Time.time);
	}

	private void updateWoodLog(float time) {
		Vector3 pos = this.transform.localPosition;
		// Example: base -0.1, amplitude 0.05 and frequency 0.25 give a 4-second cycle between
		// -0.15 and -0.05.
		pos.y = _baseHeight + _heightChangeAmp * Mathf.Sin(time * 2f * Mathf.PI * _heightChangeFreq);
		this.transform.localPosition = pos;
		
		Quaternion rot = this.transform.localRotation;
		// The x euler angle is kept from the current rotation; only yaw and roll are overwritten.
		Vector3 angle = rot.eulerAngles;
		angle.y = _baseAngle + _rotateChangeAmp * Mathf.Sin(time * 2f * Mathf.PI * _rotateChangeFreq);
		angle.z = _baseRollAngle + _rollChangeAmp * Mathf.Sin(time * 2f * Mathf.PI * _rollChangeFreq);
		rot.eulerAngles = angle;
		this.transform.localRotation = rot;
	}
}
