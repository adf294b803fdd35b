/*
 * Animates UI elements and transforms: it fades Image and Text alpha, scales, slides anchored
 * positions and moves objects with an overshoot, returning an RSG promise for each animation. The
 * animating methods build a callback that writes each interpolated value onto the target, then
 * pass it with start, end and duration to the AnimationUtil singleton and return that promise.
 * Two-leg effects start their second leg with Then, so it begins only when the first completes.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class EffectUtil : Singleton<EffectUtil> 
{
    /// <summary>
    /// Each true/false pair names the two values of one bool parameter below, for example
    /// FADE_IN/FADE_OUT for isFadeIn and SLIDE_FROM/SLIDE_TO for isSlideFrom.
    /// </summary>
    public const bool FADE_IN = true;
    public const bool FADE_OUT = false;

    public const float EXPAND_SCALE = 1.1f;
    public const float SHRINK_SCALE = 0.9f;

	public const bool SCALE_UP = true;
	public const bool SCALE_DOWN = false;

    public const bool BOUNCE_UP = true;
    public const bool BOUNCE_DOWN = false;
	
	public const bool SLIDE_HORIZONTAL = true;
	public const bool SLIDE_VERTICAL = false;

    public const bool SLIDE_UP = true;
    public const bool SLIDE_DOWN = false;

	public const bool SLIDE_LEFT = true;
	public const bool SLIDE_RIGHT = false;

	public const bool SLIDE_FROM = true;
	public const bool SLIDE_TO = false;

    public enum BOUNCE_AXIS
    {
        X,
        Y,
        Z
    }

    public enum BOUNCE_DIRECTION
    {
        /// <summary>
        /// BounceMove casts these to int and multiplies the axis vector by them, so they must stay
        /// +1 and -1.
        /// </summary>
        FORWARD = 1,
        BACKWARD = -1
    }

    public const float DEFAULT_BOUNCE_DIST = 0.1f;
    public const float DEFAULT_BOUNCE_DURATION = 0.1f;

	/// <summary>
	/// Indexed by the BOUNCE_AXIS ordinal, so right, up and forward must stay in X, Y, Z order.
	/// </summary>
	private Vector3[] _axisMasks = new Vector3[] { Vector3.right, Vector3.up, Vector3.forward };

    #region Fades
    public IPromise Fade(GameObject go, float duraionSecond, bool isFadeIn)
    {
        if (go == null)
        {
            return Promise.Resolved();
        }

        // Alpha starts from fully transparent or fully opaque, not from the current alpha, so
        // fading in a half-visible object first jumps to 0.
        float fromAlpha = isFadeIn ? 0.0f : 1.0f;
        float toAlpha = isFadeIn ? 1.0f : 0.0f;

        System.Action<float> changeValue = (float value) => {
            SetGameObjectOpacity(go, value);
        };

        return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(fromAlpha, toAlpha, duraionSecond, changeValue);
    }

    public IPromise FadeList(List<GameObject> gos, float duraionSecond, bool isFadeIn)
    {
        if (gos == null)
        {
            return Promise.Resolved();
        }

        float fromAlpha = isFadeIn ? 0.0f : 1.0f;
        float toAlpha = isFadeIn ? 1.0f : 0.0f;

        // One animation drives the whole list, and each update sets the same alpha on every entry.
        System.Action<float> changeValue = (float value) =>
        {
            foreach (GameObject go in gos)
            {
                SetGameObjectOpacity(go, value);
            }
        };

        return Singleton<AnimationUtil>.Instance.AnimateChangeSmooth(fromAlpha, toAlpha, duraionSecond, changeValue);
    }
    #endregion

	#region Scale
	public IPromise Scale(GameObject go, float durationSecond, bool isScaleUp = false)
	{
		Vector3 fromScale = isScaleUp ? Vector3.zero : Vector3.one;
		Vector3 toScale = isScaleUp ? Vector3.one : Vector3.zero;

		return ChangeScale(go, fromScale, toScale, durationSecond);
	}

    /// <summary>
    /// Each half gets half the given time, so a 0.2 second bounce runs 0.1 out and 0.1 back.
    /// </summary>
    public IPromise Bounce(GameObject go, float durationSecond, bool isBounceUp)
    {
        // Peaks at 1.1 when bouncing up and 0.9 otherwise, and always ends at scale one, whatever
        // scale the object had before.
        float midScale = isBounceUp ? EXPAND_SCALE : SHRINK_SCALE;

        return ChangeScale(go, Vector3.one, new Vector3(midScale, midScale, midScale), durationSecond * 0.5f).Then(() => {
            return ChangeScale(go, new Vector3(midScale, midScale, midScale), Vector3.one, durationSecond * 0.5f);
        });
    }

	public IPromise ChangeScale(GameObject go, Vector3 startScale, Vector3 endScale, float durationSecond)
	{
		System.Action<Vector3> scaleUpdated = (Vector3 scale) => {
			go.transform.localScale = scale;
		};

		return Singleton<AnimationUtil>.Instance.AnimateMove(startScale , endScale, durationSecond, scaleUpdated);
	}

    public IPromise ScaleBounce(GameObject go, float durationSecond)
    {
        // The first 80% of the time grows the object from zero past full size and the rest settles
        // it back, so a 0.5 s call runs 0.4 s up to 1.1 and 0.1 s down to 1.0.
        return ChangeScale(go, Vector3.zero, new Vector3(EXPAND_SCALE , EXPAND_SCALE, EXPAND_SCALE), durationSecond * 0.8f).Then(() => {
            return ChangeScale(go, new Vector3(EXPAND_SCALE, EXPAND_SCALE, EXPAND_SCALE), Vector3.one, durationSecond * 0.2f);
        });
    }
	#endregion

	#region Set opacity
    public void SetGameObjectOpacity(GameObject go, float alpha)
    {
        // GetComponentsInChildren includes go itself but skips inactive children by default, so
        // those keep their old alpha.
        Image[] images = go.GetComponentsInChildren<Image>();
        Text[] texts =  go.GetComponentsInChildren<Text>();

        if (images.Length == 0 && texts.Length == 0)
        {
            return;
        }

        // images
        foreach (Image img in images)
        {
            SetImageOpacity(img, alpha);
        }

        // texts
        foreach (Text txt in texts)
        {
            SetTextOpacity(txt, alpha);
        }
    }

    public void SetImageOpacity(Image image, float alpha)
    {
        Color color = image.color;
        color.a = alpha;
        image.color = color;
    }

    public void SetTextOpacity(Text text, float alpha)
    {
        Color color = text.color;
        color.a = alpha;
        text.color = color;
    }
	#endregion

	#region Slide

	public IPromise Slide(RectTransform rect, RectTransform rectContainer, float durationSecond, bool isHorizontal, bool direction, bool isSlideFrom)
	{
		// The element travels exactly one container width or height.
		float displacement = isHorizontal ? rectContainer.rect.width : rectContainer.rect.height;

		return SlideDisplacement(rect, displacement, durationSecond, isHorizontal, direction, isSlideFrom);
	}

    public IPromise SlideDisplacement(RectTransform rect, float displacement, float durationSecond, bool isHorizontal = false, bool isVertical = false, bool isSlideFrom = false)
    {
        // The direction flag alone decides the direction of travel: true moves toward +x/+y and
        // false toward -x/-y. This holds because isSlideFrom flips both the sign and which end is
        // the start.
        float factor = isVertical ? -1 : 1;
        factor = isSlideFrom ? factor : (factor * -1);

		Vector2 offset = isHorizontal ? new Vector2(displacement, 0) : new Vector2(0, displacement);

        Vector2 c1 = rect.anchoredPosition;
        Vector2 c2 = rect.anchoredPosition + factor * offset;
        // Example: with displacement 100, horizontal and isVertical true, slide-from runs from
        // p-100 to p and slide-to runs from p to p+100, where p is the current anchored position.
        Vector2 fromValue = isSlideFrom ? c2 : c1;
        Vector2 toValue = isSlideFrom ? c1 : c2;

		System.Action<Vector3> changeValue = (Vector3 pos) => {
            SetRectTransformPosition(rect, pos);
		};

        return Singleton<AnimationUtil>.Instance.AnimateMoveSmooth(fromValue, toValue, durationSecond, changeValue);
    }

	public void SetRectTransformPosition(RectTransform rect, Vector3 pos)
    {
        // A RectTransform destroyed mid-slide compares equal to null in Unity, so the remaining
        // updates are skipped.
        if (rect == null)
        {
            return;
        }

		rect.anchoredPosition = pos;
    }
    #endregion

    #region Bounce Move
    public IPromise BounceMove(GameObject go, float moveDistance, float moveDurationSecond, BOUNCE_AXIS axis, BOUNCE_DIRECTION direction, 
        float bounceDistance = DEFAULT_BOUNCE_DIST, float bounceDurationSecond = DEFAULT_BOUNCE_DURATION)
    {
        // calculate bounce positions
        Vector3 startPosition = go.transform.position;
        // Example: with start at the origin, moveDistance 2, axis X, FORWARD and bounceDistance
        // 0.1, the object overshoots to (2.1,0,0) and settles at (2,0,0).
        Vector3 movingDirection = (int)direction * _axisMasks[(int)axis];
        Vector3 bouncePosition = startPosition + (moveDistance + bounceDistance) * movingDirection;
        // The first leg takes moveDurationSecond plus half the bounce time and the second leg the
        // other half, so 1 s with the 0.1 s default gives legs of 1.05 s and 0.05 s.
        Vector3 endPosition = bouncePosition - bounceDistance * movingDirection;

        // action to update
        System.Action<Vector3> updatePosition = (Vector3 pos) => {
            SetGameObjectPosition(go, pos);
        };

        // start all
        return Singleton<AnimationUtil>.Instance.AnimateMove(startPosition, bouncePosition, moveDurationSecond + bounceDurationSecond / 2.0f, updatePosition)
            .Then(()=> Singleton<AnimationUtil>.Instance.AnimateMove(bouncePosition, endPosition, bounceDurationSecond / 2.0f, updatePosition));
    }

    public void SetGameObjectPosition(GameObject go, Vector3 pos)
    {
        if (go == null)
        {
            return;
        }

        go.transform.position = pos;
    }

    #endregion Bounce Move
}
