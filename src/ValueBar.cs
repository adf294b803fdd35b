/*
 * Shows a value against a maximum as an Image fill amount plus optional text, either as truncated
 * "current / max" integers or as a percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValueBar : MonoBehaviour {
	private float _currentValue;
	private float _maxValue;
	public GameObject progressBarValue;
	public Text valueText;

	private float currentRatio(){
		// A maximum of 0 gives infinity or NaN, and that value goes straight to fillAmount.
		return _currentValue / _maxValue;
	}

	private float currentPercentage(){
		return (_currentValue / _maxValue) * 100;
	}

	private void updatePregressValueText(string text){
		if(valueText != null){
			valueText.text = text;
		}

		progressBarValue. GetComponent<Image>().fillAmount = currentRatio();
    }
		
	public void UpdateValueBar(float currentValue, float maxValue){
		_currentValue = currentValue;
		_maxValue = maxValue;
		// The casts truncate, so 7.9 of 10 shows "7 / 10" while the fill uses the exact ratio
		// 0.79.
		updatePregressValueText(((int)_currentValue).ToString() + " / " + ((int)_maxValue).ToString());
	}

	public void UpdatePercentageValueBar(float currentValue, float maxValue) {
		_currentValue = currentValue;
		_maxValue = maxValue;
		updatePregressValueText(currentPercentage().ToString() + "%");
	}
}
