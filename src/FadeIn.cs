/*
 * Fades a set of UI images and texts together, but only when this scene was entered from the
 * InitSplash scene. Start triggers the combined fade, which starts one smooth alpha animation per
 * element and joins them with Promise.All, so the returned promise resolves once every element has
 * finished.
 */
using System;
using System.Linq;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class FadeIn : MonoBehaviour {
	public Image[] fadeImages;
	public Text[] fadeTexts;
	public float fadeSeconds = 1f;
	public bool isFadeIn = true;

	private IPromise fade(float fadeSeconds, bool isFadeIn) {
		// With nothing to fade, the promise resolves at once.
		if (fadeImages.Length == 0 && fadeTexts.Length == 0) {
			return Promise.Resolved();
		}
		var imagesFade = fadeImages.Select(image => fade(image, fadeSeconds, isFadeIn)).ToArray();
		var textFades = fadeTexts.Select(text => fade(text, fadeSeconds, isFadeIn)).ToArray();
		var total = imagesFade.Concat(textFades).ToArray();
		return Promise.All(total);
	}

	private IPromise fade(Image go, float seconds, bool isFadeIn) {
		var image = go.GetComponent<Image>();
		if (image == null) {
			return Promise.Resolved();
		}

		// Fading in runs alpha from 0 up to the element's current alpha; fading out runs from the
		// current alpha down to 0. For example, an alpha of 0.8 fades in as 0 to 0.8.
		var from = isFadeIn ? 0 : image.color.a;
		var to = !isFadeIn ? 0 : image.color.a;
		Action<float> animation = (float value) => {
			// Color is a struct, so it is copied, only its alpha is changed, and it is assigned
			// back.
			var testColor = image.color;
			testColor.a = value;
			image.color = testColor;
		};
		return AnimationUtil.Instance.AnimateChangeSmooth(from, to, seconds, animation);
	}
	
	private IPromise fade(Text text, float seconds, bool isFadeIn) {
		if (text == null) {
			return Promise.Resolved();
		}

		var from = isFadeIn ? 0 : text.color.a;
		var to = !isFadeIn ? 0 : text.color.a;
		Action<float> animation = (float value) => {
			var testColor = text.color;
			testColor.a = value;
			text.color = testColor;
		};
		return AnimationUtil.Instance.AnimateChangeSmooth(from, to, seconds, animation);
	}

	private void Start() {
		if (ScenesController.IsPreviousScene("InitSplash")) {
			fade(fadeSeconds, isFadeIn);
		}
	}
}
