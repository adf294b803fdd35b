/*
 * Flips a card-like panel around its Y axis in two halves. At the 90-degree midpoint it swaps
 * which of its front and back objects is active, so the other face shows for the second half of
 * the turn.
 */
using UnityEngine;
using RSG;

public class CharacterInfoPanel : MonoBehaviour {
    #region Settable Variables
    public GameObject characterInfoFront;
    public GameObject characterInfoBack;
    public float flipTime = 0.05f;
    #endregion

    #region Gettable Variables
    float _startAngle;
    float _gapAngle = 90;
    float _endAngle = 180;
    bool _isFront = true;
    bool _isFlipping = false;
    #endregion

    #region Local Method
    public void Flip()
    {
        // Calls made during a flip are ignored, so _isFront and the angles stay consistent until
        // the chain's last step clears the flag.
        if (_isFlipping) {
            return;
        }
        _isFlipping = true;
        // From the front it turns 0 to 90, swaps faces, then 90 to 180. From the back it turns 180
        // to 90, swaps, then 90 to 0.
        _startAngle = _isFront ? 0 : 180;
        _endAngle = _isFront ? 180 : 0;
        FlipByAngle(_startAngle, _gapAngle)
            .Then(() =>
            {
                characterInfoFront.SetActive(!characterInfoFront.activeSelf);
                characterInfoBack.SetActive(!characterInfoBack.activeSelf);
            })
            .Then(() =>
            {
                return FlipByAngle(_gapAngle, _endAngle);
            })
            .Then(() =>
            {
                _isFlipping = false;
                _isFront = !_isFront;
            });
    }

    public IPromise FlipByAngle(float start, float end)
    {
        return AnimationUtil.Instance.AnimateChange(start, end, flipTime, RotateContent);
    }

    void RotateContent(float angle)
    {
        transform.localEulerAngles = new Vector3(0, angle, 0);
    }
    #endregion
}
