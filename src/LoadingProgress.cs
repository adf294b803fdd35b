/*
 * Drives a loading screen: InitProgress sets the bar's start value, maximum and description,
 * SetProgress moves the bar against that stored maximum, and SetLoadingText updates the label; any
 * unassigned UI reference is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingProgress : MonoBehaviour {
  public ValueBar progressBar;
  public Text loadingText;
  public Text descriptionText;

  private float _maxProgress;
  private float _initProgress;

  public void InitProgress(float initProgress, float maxProgress, string description = "") {
    _initProgress = initProgress;
    _maxProgress = maxProgress;
    if (progressBar != null) {
      progressBar.UpdateValueBar(_initProgress, _maxProgress);
    }
    if (descriptionText != null) {
      descriptionText.text = description;
    }
  }

  /// <summary>
  /// Call InitProgress first; until then the stored maximum is zero.
  /// </summary>
  public void SetProgress(float progress) {
    if (progressBar != null) {
      progressBar.UpdateValueBar(progress, _maxProgress);
    }
  }

  public void SetLoadingText(string text) {
    if (loadingText != null) {
      loadingText.text = text ?? string.Empty;
    }
  }
}
