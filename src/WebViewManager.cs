/*
 * Owns one UniWebView component, configured for one of four purposes. Question and explanation
 * pages share a transparent layout scaled to the screen, server pages get an opaque layout, and
 * the pure view gets no setup. Loads usually show a loading modal. A default completion handler
 * hides the modal and then either shows the view or hides it and logs the error. Showing and
 * hiding keep isShowing and the input manager's bypass flag in step. App pause hides the view
 * natively so that resume can restore it.
 */
using System;
using UnityEngine;
using RSG;

public class WebViewManager : Singleton<WebViewManager>
{
    #region Constants
    public const string PURE_WEB_VIEW_TAG_NAME = "PureWebview";
    
    private const string WEBVIEW_ASSET_ROOT = "webview";
    private const string LIBS_ROOT = "libs";
    private const string QUESTION_ASSET_ROOT = "questions";

    private const string LIB_JQUERY = "jquery-2.1.4.min.js";

    public const int PURPOSE_SHOW_QUESTION = 0;
    public const int PURPOSE_SHOW_EXPLANATION = 1;
    public const int PURPOSE_DALTETO_WEBVIEW = 2;
    public const int PURPOSE_PURE_WEBVIEW = 3;
    #endregion

    #region Variables
    private UniWebView _webViewObject;
    /// <summary>
    /// Holds one of the PURPOSE_ constants, set in InitWebView and read by initWebview to pick the
    /// layout.
    /// </summary>
    private int currentPurpose;
    
    private bool isShowing;

    /// <summary>
    /// Read by OnLoadCompleteDefault; each load method sets it before calling Load.
    /// </summary>
    bool isShowOnComplete = true;
    #endregion

    #region WebView Default Setter
    public void Construct()
    {

        QuestionRenderer.InitAllQuestionTemplates();
    }

    public void InitDaltetoWebview(string signInUrl)
    {
        InitWebView(PURPOSE_DALTETO_WEBVIEW, GameObject.FindGameObjectWithTag(PURE_WEB_VIEW_TAG_NAME));
        // Loads without the loading modal and without showing the view on completion, so the page
        // stays hidden until ShowWebView is called.
        Singleton<WebViewManager>.Instance.LoadDaltetoUrl(signInUrl, false, false);
    }

    public void InitDaltetoWebview()
    {
        InitWebView(PURPOSE_DALTETO_WEBVIEW, GameObject.FindGameObjectWithTag(PURE_WEB_VIEW_TAG_NAME));
    }

    public void InitWebView(int purpose, GameObject go, UniWebView.LoadCompleteDelegate onLoadComplete = null)
    {
        // A null object leaves any previous view and purpose in place.
        if (go == null)
        {
            return;
        }

        // An existing UniWebView on the object is reused before a new one is added, so repeated
        // calls don't stack components.
        _webViewObject = go.GetComponent<UniWebView>();
        if (_webViewObject == null)
        {
            _webViewObject = go.AddComponent<UniWebView>();
        }
        currentPurpose = purpose;

        initWebview();
        addWebViewListeners(onLoadComplete);
    }

    public void AddOnCompleteListener(UniWebView.LoadCompleteDelegate listener)
    {
        if(_webViewObject != null)
        {
            // Removing first keeps a listener from being attached twice when this is called
            // repeatedly.
            _webViewObject.OnLoadComplete -= listener;
            _webViewObject.OnLoadComplete += listener;
        }
    }

    #endregion

    #region Local Method
    private void initWebview()
    {
        if (_webViewObject == null)
        {
            return;
        }

        switch (currentPurpose)
        {
            case PURPOSE_SHOW_QUESTION:
                initQuestionWebview();
                break;
            case PURPOSE_SHOW_EXPLANATION:
                initQuestionWebview();
                break;
            case PURPOSE_DALTETO_WEBVIEW:
                initDaltetoWebview();
                break;
            // The pure view keeps whatever insets and background the component already has.
            case PURPOSE_PURE_WEBVIEW:
                break;
        }
    }

    private void initDaltetoWebview()
    {
        calcDaltetoWebviewSize();
        _webViewObject.SetBackgroundColor(new Color(0f, 0f, 0f, 1));
        _webViewObject.backButtonEnable = false;
    }

    private void calcDaltetoWebviewSize()
    {
        // The top inset is one twentieth of the screen height, e.g. 67 on a 1340-tall screen.
        // LoadDaltetoUrl later replaces this with fixed insets.
        _webViewObject.insets = new UniWebViewEdgeInsets(UniWebViewHelper.screenHeight/20, 0, 0, 0);
    }

    private void initQuestionWebview()
    {
        calcQuestionViewSize();
        _webViewObject.SetBackgroundColor(new Color(0f, 0f, 0f, 0));
        _webViewObject.backButtonEnable = false;
    }

    private void calcQuestionViewSize()
    {
        // Scales a 400 by 667 reference layout. On an 800 by 1334 screen both factors are 2,
        // giving side insets of 64, a top of 246 and a bottom of 368.
        float width_factor = Convert.ToSingle(UniWebViewHelper.screenWidth) / 400F;
        float height_factor = Convert.ToSingle(UniWebViewHelper.screenHeight) / 667F;

        // Convert.ToInt32 rounds to the nearest integer, with halves going to even, rather than
        // truncating.
        int horizontalOffset = Convert.ToInt32(32F * width_factor);
        int topOffset = Convert.ToInt32(123F * height_factor);
        int bottomOffset = Convert.ToInt32(184 * height_factor);

        _webViewObject.insets = new UniWebViewEdgeInsets(topOffset, horizontalOffset, bottomOffset, horizontalOffset);
    }

    private void addWebViewListeners(UniWebView.LoadCompleteDelegate onLoadComplete = null)
    {
        if (_webViewObject == null)
        {
            return;
        }

        // Each handler is removed before it is added, so reinitialising the same view runs it once.
        _webViewObject.OnLoadComplete -= OnLoadCompleteDefault;
        _webViewObject.OnLoadComplete += OnLoadCompleteDefault;
        if (onLoadComplete == null)
        {
            return;
        }
        _webViewObject.OnLoadComplete -= onLoadComplete;
        _webViewObject.OnLoadComplete += onLoadComplete;
    }

    void OnLoadCompleteDefault(UniWebView webView, bool success, string errorMessage)
    {
        // The modal is hidden on success and failure alike, matching the one shown by the load
        // methods.
        ModalFactory.Instance.HideLoadingModal();
        if (success)
        {
            if (isShowOnComplete)
            {
                ShowWebView();
            }
        }
        else
        {
            HideWebView();
            Debug.LogError("Something wrong in webview loading: " + errorMessage);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Hiding here does not touch isShowing. On resume, the view is shown again only if it was
        // visible before the pause.
        if (pauseStatus)
        {
            if (_webViewObject != null)
            {
                _webViewObject.Hide();
            }
        }
        else
        {
            if (isShowing && _webViewObject != null)
            {
                ShowWebView();
            }
        }
    }
    #endregion

    #region Public Method
    public void LoadDaltetoUrl(string url, bool isShowOnComplete = true, bool isShowLoading = true)
    {
        // URLs that don't start with ServerDef.HOST are ignored before any modal is shown or any
        // state changes.
        if (!url.StartsWith(ServerDef.HOST))
        {
            return;
        }

        if (isShowLoading)
        {
            ModalFactory.Instance.ShowLoadingModal();
        }
        
        // Creates the view lazily from the tagged object when none exists.
        if (_webViewObject == null)
        {
            InitDaltetoWebview();
        }

        // Every load resets the insets to a fixed top margin of 60, replacing the screen-based
        // value set at init.
        _webViewObject.insets = getDaltetoDefaultInsets();

        this.isShowOnComplete = isShowOnComplete;

        _webViewObject.Load(url);
    }

    public void LoadQuestionUrl(string url)
    {
        // Needs InitWebView to have run first. Without a view the call does nothing and no modal
        // appears.
        if (_webViewObject == null)
        {
            return;
        }
        ModalFactory.Instance.ShowLoadingModal();
        QuestionRenderer.PrepareWebAssets();

        this.isShowOnComplete = true;

        _webViewObject.Load(url);
        
    }

    public void SetInsets(UniWebViewEdgeInsets insets)
    {
        // There is no null check, so the view must already exist.
        _webViewObject.insets = insets;
    }

    public void HideWebView()
    {
        if (_webViewObject == null)
        {
            return;
        }
        _webViewObject.Hide();
        isShowing = false;
        isBypassInputManagerEvent(false);
    }

    public void ShowWebView()
    {
        if (_webViewObject == null)
        {
            return;
        }
        _webViewObject.Show();
        isShowing = true;
        // While the view is shown, the input manager bypasses all events. HideWebView turns this
        // off, so the two calls must stay paired.
        isBypassInputManagerEvent(true);
    }

    private void isBypassInputManagerEvent(bool isBypassAllEvent)
    {
        // Skipped when no InputManager instance exists.
        if (InputManager.Instance != null)
        {
            InputManager.Instance.IsBypassAllEvent(isBypassAllEvent);
        }
    }
    #endregion
    #region Setter and Getter

    private UniWebViewEdgeInsets getDaltetoDefaultInsets()
    {
        return new UniWebViewEdgeInsets(60, 0, 0, 0);
    }
    #endregion
}
