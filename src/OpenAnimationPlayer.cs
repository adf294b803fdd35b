/*
 * Plays a staged landscape intro on UI elements: small helpers grow, fade, slide or drop each
 * scene piece by driving one value through AnimationUtil and returning its promise. Group methods
 * fire these helpers in timed steps chained with Promise.Sequence, and the same step lists run
 * backwards, with every helper inverted, to take the scene apart. PlayOpeningAnimation is the only
 * public entry and picks build, teardown, or a lift-and-drop of the whole land followed by fading
 * every child image. Each single-value helper resolves at once when its target lacks the
 * RectTransform or Image it needs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using RSG;

public class OpenAnimationPlayer : MonoBehaviour {
  /// <summary>
  /// Selects the PlayOpeningAnimation branch; STOP_TWINKLE and NONE both fall to the default case
  /// and resolve at once.
  /// </summary>
  public enum ANIMATION {
    GROW,
    SHRINK,
    MOVE,
    STOP_TWINKLE,
    NONE,
  };

  /// <summary>
  /// These are passed as isReverse, so forward is false; swapping them would invert every
  /// animation.
  /// </summary>
  private const bool PLAY_FORWARD = false;
  private const bool PLAY_BACKWARD = true;

  public GameObject animationPanel;

  public GameObject land;
  public GameObject mountain1;
  public GameObject mountain2;
  public GameObject mountain3;
  public GameObject mountain4;
  public GameObject river;
  public GameObject lake;
  public GameObject road;
  public GameObject rainbow;
  public GameObject house1;
  public GameObject house2;
  public GameObject house3;
  public GameObject house4;
  public GameObject house5;
  public GameObject villa;
  public GameObject church;
  public GameObject fence;
  public GameObject sheep1;
  public GameObject sheep2;
  public GameObject sheep3;
  public GameObject sheep4;
  public GameObject tree1;
  public GameObject tree2;
  public GameObject tree3;
  public GameObject tree4;
  public GameObject tree5;

  /// <summary>
  /// Minimum length of GROW and SHRINK: the step waits add up to 4.2 seconds, and with the shown
  /// timings every child animation ends by about 4.5 seconds, so this timer decides when those
  /// promises resolve.
  /// </summary>
  private float openAnimationTime = 5f;

  /// <summary>
  /// Each step starts its animations without awaiting them and returns only a delay, so later
  /// groups overlap earlier ones: forward, trees start at 0.9s, mountains at 1.9s, houses at 2.5s
  /// and the final group at 2.7s. Reversing keeps each delay tied to its own step, so in reverse
  /// the final group runs first followed by its 1.5s wait.
  /// </summary>
  private IPromise playOpeningAnimation(bool isReverse) {
    Func<IPromise>[] steps = new Func<IPromise>[] {
      () => {
        scaleAndBounce(land, 1.2f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.9f);
      },
      () => {
        // Trees take 2 seconds in all but this step waits only 1 second, so mountains start while
        // trees are still dropping.
        playTrees(isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(1f);
      },
      () => {
        playMountains(isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.6f);
      },
      () => {
        playHouses(isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
      () => {
        // The farm, river-and-road and lake-and-rainbow sequences start together and run in
        // parallel.
        playFarm(isReverse);
        playRiverAndRoad(isReverse);
        playLakeAndRainbow(isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(1.5f);
      },
    };
    // The group methods called inside reverse their own steps too, because they receive the same
    // flag.
    if (isReverse) {
      steps = steps.Reverse().ToArray();
    }
    return Promise.Sequence(steps);
  }

  /// <summary>
  /// Mountains rise in the order 3, 4, 1, 2 with waits of 0.3, 0.1, 0.1 and 0.3 seconds after each;
  /// every rise takes 0.4 seconds, so neighbours overlap.
  /// </summary>
  private IPromise playMountains(bool isReverse) {
    Func<IPromise>[] steps = new Func<IPromise>[] {
      () => {
        scaleFromBottom(mountain3, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.3f);
      },
      () => {
        scaleFromBottom(mountain4, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.1f);
      },
      () => {
        scaleFromBottom(mountain1, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.1f);
      },
      () => {
        scaleFromBottom(mountain2, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.3f);
      },
    };
    if (isReverse) {
      steps = steps.Reverse().ToArray();
    }
    return Promise.Sequence(steps);
  }

  /// <summary>
  /// The road starts 0.3 seconds after the river, so the two 0.4-second slide-and-fades overlap by
  /// 0.1 seconds.
  /// </summary>
  private IPromise playRiverAndRoad(bool isReverse) {
    Func<IPromise>[] steps = new Func<IPromise>[] {
      () => {
        moveAndFade(river, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.3f);
      },
      () => {
        moveAndFade(road, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.3f);
      },
    };
    if (isReverse) {
      steps = steps.Reverse().ToArray();
    }
    return Promise.Sequence(steps);
  }

  private IPromise playLakeAndRainbow(bool isReverse) {
    Func<IPromise>[] steps = new Func<IPromise>[] {
      () => {
        scale(lake, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
      () => {
        fade(rainbow, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
    };
    if (isReverse) {
      steps = steps.Reverse().ToArray();
    }
    return Promise.Sequence(steps);
  }

  /// <summary>
  /// Houses appear in pairs first (house2 with villa, house4 with church), then houses 1, 3 and 5
  /// one at a time.
  /// </summary>
  private IPromise playHouses(bool isReverse) {
    Func<IPromise>[] steps = new Func<IPromise>[] {
      () => {
        scaleFromBottom(house2, 0.4f, isReverse);
        scaleFromBottom(villa, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
      () => {
        scaleFromBottom(house4, 0.4f, isReverse);
        scaleFromBottom(church, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.3f);
      },
      () => {
        scaleFromBottom(house1, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.3f);
      },
      () => {
        scaleFromBottom(house3, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
      () => {
        scaleFromBottom(house5, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
    };
    if (isReverse) {
      steps = steps.Reverse().ToArray();
    }
    return Promise.Sequence(steps);
  }

  /// <summary>
  /// Trees drop in the order 5, 4, 3, 1, 2, each 0.4-second fall-and-fade starting as the previous
  /// one ends.
  /// </summary>
  private IPromise playTrees(bool isReverse) {
    Func<IPromise>[] steps = new Func<IPromise>[] {
      () => {
        fallAndFade(tree5, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.4f);
      },
      () => {
        fallAndFade(tree4, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.4f);
      },
      () => {
        fallAndFade(tree3, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.4f);
      },
      () => {
        fallAndFade(tree1, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.4f);
      },
      () => {
        fallAndFade(tree2, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.4f);
      },
    };
    if (isReverse) {
      steps = steps.Reverse().ToArray();
    }
    return Promise.Sequence(steps);
  }

  /// <summary>
  /// The fence scales and fades over 0.4 seconds; sheep 1, 2, 4 and 3 then drop at 0.2-second
  /// intervals, each lasting 1 second, so all four are moving by the last launch.
  /// </summary>
  private IPromise playFarm(bool isReverse) {
    Func<IPromise>[] steps = new Func<IPromise>[] {
      () => {
        scaleAndFade(fence, 0.4f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
      () => {
        fallAndFade(sheep1, 1f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
      () => {
        fallAndFade(sheep2, 1f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
      () => {
        fallAndFade(sheep4, 1f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
      () => {
        fallAndFade(sheep3, 1f, isReverse);
        return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
      },
    };
    if (isReverse) {
      steps = steps.Reverse().ToArray();
    }
    return Promise.Sequence(steps);
  }

  private IPromise playMoveLandAnimation() {
    return moveLand().Then(() => fadeLand());
  }

  /// <summary>
  /// Lifts this object slightly, then drops it below its start in two smooth phases; it resolves at
  /// once when either RectTransform is absent and does not restore the position afterwards.
  /// </summary>
  private IPromise moveLand() {
    RectTransform animationPanelTransform = animationPanel.GetComponent<RectTransform>();
    RectTransform rect = gameObject.GetComponent<RectTransform>();
    if (animationPanelTransform == null || rect == null) {
      return Promise.Resolved();
    }
    Vector3 oldPosition = rect.position;
    float oldYPos = oldPosition.y;
    // End is 2*oldY - height; with y at 300 and height 1000, mid is 300 + 1000/15 ≈ 366.7 and end
    // is -400.
    float endYPos = oldYPos - (animationPanelTransform.rect.height - oldYPos);
    float midYPos = oldYPos + (animationPanelTransform.rect.height / 15f);

    Action<float> updatePositionAction = (value) => {
      Vector3 newPosition = new Vector3(oldPosition.x, value, oldPosition.z);
      rect.position = newPosition;
    };
    return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(oldYPos, midYPos, 0.5f, updatePositionAction).Then(() => {
      return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(midYPos, endYPos, 1.5f, updatePositionAction);
    });
  }

  /// <summary>
  /// GetComponentsInChildren includes this object's own Image and skips inactive children; all
  /// images fade out together over 1 second and the promise waits for every fade.
  /// </summary>
  private IPromise fadeLand() {
    Image[] images = gameObject.GetComponentsInChildren<Image>();
    if (images.Length == 0) {
      return Promise.Resolved();
    }

    IPromise[] fadePromises = images.Select(image => {
      return fade(image.gameObject, 1f, PLAY_BACKWARD);
    }).ToArray();
    return Promise.All(fadePromises);
  }

  /// <summary>
  /// Scales all three axes together from 0 to 1, or 1 to 0 in reverse, overwriting any earlier
  /// scale.
  /// </summary>
  private IPromise scale(GameObject go, float seconds, bool isReverse) {
    RectTransform rect = go.GetComponent<RectTransform>();
    if (rect == null) {
      return Promise.Resolved();
    }
    float startScale = isReverse? 1 : 0;
    float endScale = isReverse? 0 : 1;
    Action<float> updateScaleAction = (value) => {
      rect.localScale = new Vector3(value, value, value);
    };
    return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(startScale, endScale, seconds, updateScaleAction);
  }

  /// <summary>
  /// Changes only alpha, rereading the current colour at each tick so RGB set elsewhere is kept.
  /// </summary>
  private IPromise fade(GameObject go, float seconds, bool isReverse) {
    Image image = go.GetComponent<Image>();
    if (image == null) {
      return Promise.Resolved();
    }
    float startAlpha = isReverse? 1 : 0;
    float endAlpha = isReverse? 0 : 1;
    Action<float> updateAlphaAction = (value) => {
      Color newColor = image.color;
      newColor.a = value;
      image.color = newColor;
    };
    return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(startAlpha, endAlpha, seconds, updateAlphaAction);
  }

  /// <summary>
  /// Forward slides up 8 units from below into the current local position; reverse slides down 8
  /// units. Either way the start position is restored when done, so after a reverse move the object
  /// jumps back, by which time moveAndFade's fade has taken its alpha to zero if it has an Image.
  /// </summary>
  private IPromise move(GameObject go, float seconds, bool isReverse) {
    float moveDistance = 8f;
    RectTransform rect = go.GetComponent<RectTransform>();
    if (rect == null) {
      return Promise.Resolved();
    }
    var oldPosition = rect.localPosition;
    float oldYPos = oldPosition.y;
    float startYPos = isReverse? oldYPos : oldYPos - moveDistance;
    float endYPos = isReverse? oldYPos - moveDistance : oldYPos;
    Action<float> setPositionOfYAxisAction = (value) => {
      var newPosition = new Vector3(oldPosition.x, value, oldPosition.z);
      rect.localPosition = newPosition;
    };
    return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(startYPos, endYPos, seconds, setPositionOfYAxisAction).Then(() => {
      rect.localPosition = oldPosition;
    });
  }

  /// <summary>
  /// Only the Y scale is animated; X and Z keep their values, and which edge stays fixed depends on
  /// the RectTransform pivot.
  /// </summary>
  private IPromise scaleFromBottom(GameObject go, float seconds, bool isReverse) {
    RectTransform rect = go.GetComponent<RectTransform>();
    if (rect == null) {
      return Promise.Resolved();
    }
    
    float startScale = isReverse? 1 : 0;
    float endScale = isReverse? 0 : 1;
    Action<float> updateScaleAction = (value) => {
      Vector3 oldScale = rect.localScale;
      Vector3 newScale = new Vector3(oldScale.x, value, oldScale.z);
      rect.localScale = newScale;
    };
    return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(startScale, endScale, seconds, updateScaleAction);
  }

  /// <summary>
  /// Spends 80% of the time going from the start to 1.1 and 20% from 1.1 to the end; for the land's
  /// 1.2 seconds that is 0.96s up to 1.1 then 0.24s down to 1. In reverse it swells from 1 to 1.1
  /// before collapsing to 0.
  /// </summary>
  private IPromise scaleAndBounce(GameObject go, float seconds, bool isReverse) {
    RectTransform rect = go.GetComponent<RectTransform>();
    if (rect == null) {
      return Promise.Resolved();
    }

    float scaleToSeconds = seconds * 0.8f;
    float bounceBackTime = seconds * 0.2f;
    float maxBounceScale = 1.1f;

    float startScale = isReverse? 1 : 0;
    float endScale = isReverse? 0 : 1;
    Action<float> updateScaleAction = (value) => {
      rect.localScale = new Vector3(value, value, value);
    };
    return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(startScale, maxBounceScale, scaleToSeconds, updateScaleAction).Then(() => {
      return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(maxBounceScale, endScale, bounceBackTime, updateScaleAction);
    });
  }

  /// <summary>
  /// The negative distance puts the forward start 24 units above rest: with 0.4 seconds it falls to
  /// rest in 0.08s, rises 4.8 units in 0.06s, drops back in 0.06s, then idles 0.2s so the promise
  /// lasts the full duration. The position is restored before the idle wait, so a reverse run also
  /// ends back at rest.
  /// </summary>
  private IPromise fallAndBounce(GameObject go, float seconds, bool isReverse) {
    float moveDistance = -24f;
    RectTransform rect = go.GetComponent<RectTransform>();
    if (rect == null) {
      return Promise.Resolved();
    }

    Vector3 oldPosition = rect.localPosition;
    float oldYPos = oldPosition.y;
    float bounceHeight = moveDistance * 0.2f;
    float startYPos = isReverse? oldYPos : oldYPos - moveDistance;
    float endYPos = isReverse? oldYPos - moveDistance : oldYPos;
    float midYPos = oldYPos - bounceHeight;

    float firstFallSeconds = 0.2f * seconds;
    float firstBounceSeconds = 0.3f * seconds;
    float remainSeconds = 0.5f * seconds;

    Action<float> updatePositionAction = (value) => {
      Vector3 newPosition = new Vector3(oldPosition.x, value, oldPosition.z);
      rect.localPosition = newPosition;
    };
    return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(startYPos, endYPos, firstFallSeconds, updatePositionAction).Then(() => {
      return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(endYPos, midYPos, firstBounceSeconds / 2, updatePositionAction);
    }).Then(() => {
      return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(midYPos, endYPos, firstBounceSeconds / 2, updatePositionAction);
    }).Then(()=>{
      rect.localPosition = oldPosition;
    }).Then(() => {
      return Singleton<TimerUtil>.Instance.WaitFor(remainSeconds);
    });
  }

  private IPromise scaleAndFade(GameObject go, float seconds, bool isReverse) {
    return Promise.All(
      scale(go, seconds, isReverse),
      fade(go, seconds, isReverse)
    );
  }

  private IPromise moveAndFade(GameObject go, float seconds, bool isReverse) {
    return Promise.All(
      move(go, seconds, isReverse),
      fade(go, seconds, isReverse)
    );
  }

  /// <summary>
  /// The fade uses only the first 20% of the time, matching the fall phase of fallAndBounce, so the
  /// object is fully shown (or hidden) as it lands.
  /// </summary>
  private IPromise fallAndFade(GameObject go, float seconds, bool isReverse) {
    return Promise.All(
      fade(go, 0.2f * seconds, isReverse),
      fallAndBounce(go, seconds, isReverse)
    );
  }

  /// <summary>
  /// GROW and SHRINK resolve only when both the step sequence and the openAnimationTime timer
  /// finish; MOVE has no such minimum.
  /// </summary>
  public IPromise PlayOpeningAnimation(ANIMATION animation) {
    switch (animation) {
      case ANIMATION.GROW: {
        return Promise.All(playOpeningAnimation(PLAY_FORWARD), Singleton<TimerUtil>.Instance.WaitFor(openAnimationTime));
      }
      case ANIMATION.SHRINK: {
        return Promise.All(playOpeningAnimation(PLAY_BACKWARD), Singleton<TimerUtil>.Instance.WaitFor(openAnimationTime));
      }
      case ANIMATION.MOVE: {
        return playMoveLandAnimation();
      }
      default: {
        return Promise.Resolved();
      }
    }
  }
}
