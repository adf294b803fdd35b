/*
 * A base class for panels that drop in from above the screen with a small bounce and slide back
 * up. init stores the panel's placed position as its rest point, moves the panel one screen height
 * up and wires the back button to TogglePanel. _isSliding and _isPanelHidden are shared by all
 * entry points: TogglePanel ignores input during a slide, while Show and Hide wait and retry.
 * Subclasses hook in through beforePanelSlidedIn, onPanelSlidedIn and onPanelSlidedOut.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using RSG;

public abstract class SlideDownPanel : MonoBehaviour
{
    public GameObject slideDownPanel;
    public Button btnBack;
    /// <summary>
    /// Bounce height is the screen height divided by this value: 20 on a 1080-pixel screen gives 54
    /// pixels.
    /// </summary>
    public float intenseRatio = 20f;
    public float slideDuration = 0.3f;
    public float bounceTime = 0.1f;
    protected Vector3 _originPosition;
    protected Vector3 _hidePosition;
    protected Vector3 _intensePositionTop;
    protected bool _isPanelHidden = true;
    protected bool _isSliding = false;

    #region USER_ACTION
    public void TogglePanel()
    {
        // Drops the tap, rather than queueing it, while a slide runs.
        if (_isSliding) {
            return;
        }
        if (_isPanelHidden) {
            panelSlideIn ();
        } else {
            panelSlideOut ();
        }
    }

    public void Show()
    {
        // Each call waits 0.2s and calls itself again while a slide runs, so panelSlideIn runs
        // only once the panel rests hidden.
        Singleton<TimerUtil>.Instance.WaitFor (0.2f).Then (() => {
            if (_isSliding) {
                Show();
            } else if (_isPanelHidden) {
                panelSlideIn ();
            }
        });
    }

    public void Hide()
    {
        // Like Show, this retries every 0.2s while a slide runs, then slides out a shown panel.
        Singleton<TimerUtil>.Instance.WaitFor (0.2f).Then (() => {
            if (_isSliding) {
                Hide();
            } else if (!_isPanelHidden) {
                panelSlideOut ();
            }
        });
    }
    #endregion

    protected virtual void init()
    {
        // Must run before any slide, since the slide targets come from these cached positions.
        initPanelPosition ();

        btnBack.onClick.AddListener (() => {
            TogglePanel ();
        });
    }

    protected virtual void initPanelPosition()
    {
        _originPosition = slideDownPanel.transform.position;
        _intensePositionTop = new Vector3 (_originPosition.x, _originPosition.y + Screen.height / intenseRatio, _originPosition.z);
        _hidePosition = new Vector3 (_originPosition.x, _originPosition.y + Screen.height, _originPosition.z);
        // Starts hidden, which matches the initial true value of _isPanelHidden.
        slideDownPanel.transform.position = _hidePosition;
    }

    #region FUNCTION

    protected virtual void panelSlideIn(){
        _isSliding = true;
        beforePanelSlidedIn ();

        animationSlideInBounce (slideDownPanel, _originPosition,  _intensePositionTop, UpdateInfoPanel).Then (() => {
            // The flags change only after the whole bounce chain has resolved.
            _isSliding = false;
            _isPanelHidden = false;
            onPanelSlidedIn ();
        });
    }

    protected virtual void panelSlideOut(){
        _isSliding = true;

        // Starts from wherever the panel sits now, rather than from the rest position.
        Singleton<AnimationUtil>.Instance.AnimateMove (slideDownPanel.transform.position, _hidePosition, slideDuration, UpdateInfoPanel).Then(()=>{
            _isSliding = false;
            _isPanelHidden = true;
            onPanelSlidedOut();
        });
    }

    protected virtual void beforePanelSlidedIn(){}
    protected virtual void onPanelSlidedIn(){}
    protected virtual void onPanelSlidedOut(){}

    protected IPromise animationSlideInBounce(GameObject go, Vector3 target, Vector3 intenseUp, Action<Vector3> update)
    {      
        // Runs three steps: slide to the target over slideDuration, rise to intenseUp over
        // bounceTime, then fall back to the target over bounceTime. Each step starts from the
        // panel's position at that moment.
        return Singleton<AnimationUtil>.Instance.AnimateMove (go.transform.position, target, slideDuration, update)
            .Then (() => {
            return Singleton<AnimationUtil>.Instance.AnimateMove (go.transform.position, intenseUp, bounceTime, update);
        }).Then (() => {
            return Singleton<AnimationUtil>.Instance.AnimateMove (go.transform.position, target, bounceTime, update);
        }).Catch((err) => {
            Singleton<ModalFactory>.Instance.ShowTip(err.ToString(), null);
        });
    }
    #endregion

    #region UPDATE

    private void UpdateInfoPanel(Vector3 position)
    {
        slideDownPanel.transform.position = position;
    }

    #endregion
}
