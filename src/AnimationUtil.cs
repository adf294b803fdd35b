/*
 * Provides promise-based tweens that feed interpolated values to a caller callback, plus a
 * horizontal UI slide-in. Each tween hands a lambda to TimerUtil.Instance.WaitUntil and returns
 * its promise. The lambda receives timeData, computes the value from elapsedTime divided by the
 * duration, and returns true once the value is approximately the end value. Lerp clamps its
 * fraction to 0..1, so once the duration has passed the value lands on the end value. The bounce
 * tween chains two linear tweens with Then.
 */
using System;
using UnityEngine;
using RSG;
using UnityEngine.UI;

public class AnimationUtil : Singleton<AnimationUtil>
{
    public const int SLIDE_FROM_LEFT = 1;
    public const int SLIDE_FROM_RIGHT = 2;

#region Change to value
    /// <summary>
    /// Moves linearly; the callback receives every intermediate position, including the final one.
    /// </summary>
    public IPromise AnimateMove(Vector3 startPosition, Vector3 endPosition, float durationSeconds, Action<Vector3> update)
    {
        return TimerUtil.Instance.WaitUntil(timeData => 
        {
            Vector3 targetPosition = Vector3.Lerp(startPosition, endPosition, timeData.elapsedTime / durationSeconds  );
            update(targetPosition);
            return targetPosition.Approximately(endPosition);
        });
    }

    public IPromise AnimateMoveSmooth(Vector3 startPosition, Vector3 endPosition, float durationSeconds, Action<Vector3> update)
    {
        return TimerUtil.Instance.WaitUntil(timeData => 
        {
            // SmoothStep eases the fraction in and out while keeping its 0 and 1 ends.
            float t = Mathf.SmoothStep(0f, 1f, timeData.elapsedTime / durationSeconds);
            Vector3 targetPosition = Vector3.Lerp(startPosition, endPosition, t);
            update(targetPosition);
            return targetPosition.Approximately(endPosition);
        });
    }

    public IPromise AnimateChange(float startValue, float endValue, float durationSeconds, Action<float> update)
    {
        return TimerUtil.Instance.WaitUntil(timeData => 
        {
            float target = Mathf.Lerp(startValue, endValue, timeData.elapsedTime / durationSeconds  );
            update(target);
            return Mathf.Approximately(target, endValue);
        });
    }

    public IPromise AnimateChangeSmooth(float startValue, float endValue, float durationSeconds, Action<float> update)
    {
        return TimerUtil.Instance.WaitUntil(timeData => 
        {
            float t = Mathf.SmoothStep(0f, 1f, timeData.elapsedTime / durationSeconds);
            float target = Mathf.Lerp(startValue, endValue, t);
            update(target);
            return Mathf.Approximately(target, endValue);
        });
    }
    
    public const float DEFAULT_BOUNCE_DIST = 0.1f;
    public const float DEFAULT_BOUNCE_DURATION = 0.1f;

    public IPromise AnimateChangeBounce(float startValue, float endValue, float durationSecond, Action<float> update, float bounceDist = DEFAULT_BOUNCE_DIST, float bounceDurationSecond = DEFAULT_BOUNCE_DURATION)
    {
        // Equal values resolve at once without invoking the callback.
        if(startValue == endValue) return Promise.Resolved();

        // Overshoots past the end in the direction of travel. For example, 0 to 1 with the
        // defaults and a 1s duration goes 0 to 1.1 over 1.05s, then 1.1 back to 1 over 0.05s.
        float bounceValue = (startValue < endValue) ? endValue + Mathf.Abs(bounceDist) : endValue - Mathf.Abs(bounceDist);

        return AnimateChange(startValue, bounceValue, durationSecond + bounceDurationSecond / 2f, update)
                            .Then(()=>AnimateChange(bounceValue, endValue, bounceDurationSecond / 2f, update));;
    } 
   
    #endregion

    public IPromise SlideIn(GameObject obj, float space, float durationSeconds, int slideFrom)
    {
        // The cast throws InvalidCastException if the object has no RectTransform.
        RectTransform rect = (RectTransform)obj.transform;
        float x = obj.transform.position.x;
        float w = rect.rect.width;
        // Any slideFrom other than SLIDE_FROM_LEFT slides from the right. With x=500, width 200
        // and space 10, sliding from the left starts at 290.
        float startX = (slideFrom == SLIDE_FROM_LEFT) ? x - w : (x + w);
        float endX = x;
        startX = (slideFrom == SLIDE_FROM_LEFT) ? startX - space : startX + space;

        return TimerUtil.Instance.WaitUntil(timeData => 
        {
            float curX = Mathf.Lerp(startX, endX, timeData.elapsedTime / durationSeconds  );
            // Only x is animated; y is kept, and z becomes 0 through the two-argument Vector3.
            obj.transform.position = new Vector3(curX, obj.transform.position.y);
            return Mathf.Approximately(curX, endX);
        });
    }
}
