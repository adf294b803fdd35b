/*
 * Runs the quiz fight screen: it loads the question into a web view, counts down the remaining
 * time, submits the answer, plays the result animation, fills the result dashboard and can show an
 * explanation. Start resets the random seed, binds the buttons and takes the question from the
 * TryAttack result, falling back to the resumed fight. ShowQuestion stores the questions and time,
 * then PrepareUI renders the question, sets up the answer panel and starts the one-second timer
 * loop. An answer from the panel or a timeout goes through SubmitAnswer, which raises the static
 * events and runs PlaySubmitAnimation, ending in ShowResultDashBoard. currentPanel records the
 * visible panel so that OnApplicationPause knows whether to reshow the web view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pathfinding.Serialization.JsonFx;
using RSG;
using I2.Loc;
using Valderix.Models;
using Valderix.AnalyticsEvents;

public class QuestionView : MonoBehaviour
{
    /// <summary>
    /// Values for currentPanel; on resume, the web view is reshown only for the fighting and
    /// explanation panels.
    /// </summary>
    private const int PANEL_FIGHTIING = 0;
    private const int PANEL_RESULT = 1;
    private const int PANEL_EXPLANATION = 2;

    #region Component
    public Button btnQuitFighting;
    public Button btnResultShare;
    public Button btnResultExplanation;
    public Button btnResultExit;
    public Button btnBackToResult;
    public Text textTimeRemain;
    public GameObject panelFighting;
    public GameObject panelResult;
    public GameObject panelExplanation;
    public GameObject resultWithProps;
    public GameObject resultNoProps;
    public Animator animatorResult;
    public Animator animatorFithingFadeOut;
    public Animator animatorResultPanel;
    public Image imgAniRightWood, imgAniCorrectOrNot;
    public GameObject imgFightingMonster;
    public GameObject imgResultMonster;
    public AnswerView panelAnswer;
    #endregion

    #region Model
    private List<Question> currentQuestions;
    private int currentPanel;
    private float remainSeconds;
    private bool isTimesup;
    /// <summary>
    /// Once set, isSubmiting stays true for the life of the view; it blocks further answer
    /// submissions and ends the timer loop.
    /// </summary>
    private bool isSubmiting;
    /// <summary>
    /// isFetchingExplanation ignores repeated taps while a fetch runs; isExplanationFetched skips
    /// the fetch when the explanation is opened again.
    /// </summary>
    private bool isFetchingExplanation;
    private bool isExplanationFetched;
    #endregion

    // Event
    public delegate void OnBackToMapGiveUp();
    /// <summary>
    /// These events are static, so handlers attach to the type rather than to a view instance and
    /// stay attached after the view is gone unless removed.
    /// </summary>
    public static event OnBackToMapGiveUp BackToMapGiveUp;
    public delegate void OnBackToMapCorrect();
    public static event OnBackToMapGiveUp BackToMapCorrect;
    public delegate void OnBackToMapWrong();
    public static event OnBackToMapGiveUp BackToMapWrong;

    void Start()
    {
        // The seed is reset before the question is rendered with random selection.
        Singleton<QuestionManager>.Instance.ResetRandomSelectionSeed();
        BindEvent();
        PrepareShowQuestion();
        Singleton<AudioController>.Instance.PlayFightingBgMusic();
    }

	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			Singleton<WebViewManager>.Instance.HideWebView();
		} else {
			// During fighting, the web view comes back when there is no answer panel or the panel
			// asks for it; on the result panel it stays hidden.
			if (currentPanel == PANEL_FIGHTIING &&
				((panelAnswer == null || panelAnswer.IsOnResumeShowWebview()) == true))
			{
				// Still answer question
				Singleton<WebViewManager>.Instance.ShowWebView();
			} else if (currentPanel == PANEL_EXPLANATION) {
				// In explanation panel
				Singleton<WebViewManager>.Instance.ShowWebView();
			}
		}
	}

    void BindEvent()
    {
        // All three panels are active while listeners are added and all end inactive;
        // PrepareShowQuestion then chooses which one to show.
        panelFighting.SetActive(true);
        panelResult.SetActive(true);
        panelExplanation.SetActive(true);

        btnQuitFighting.onClick.AddListener(() =>
        {
            Singleton<AnalyticsManager>.Instance.Log(AnswerQuestionEvents.AnswerGiveUp());
            GiveUp();
        });
        btnResultExplanation.onClick.AddListener(() =>
        {
            Singleton<AnalyticsManager>.Instance.Log(AnswerQuestionEvents.ClickExplanation());
            showExplanation();
        });
        btnResultShare.onClick.AddListener(() =>
        {
            Singleton<AnalyticsManager>.Instance.Log(AnswerQuestionEvents.ClickShare());
        });
        btnResultExit.onClick.AddListener(() =>
        {
            // The exit button waits 0.05 s before going back to the previous screen.
            Singleton<TimerUtil>.Instance.WaitFor(0.05f).Then(() =>
            {
                Singleton<ScenesController>.Instance.BackToPreviousScreen();
            });
        });
        btnBackToResult.onClick.AddListener(() =>
        {
            // Going back from the explanation reshows the result panel, hides the web view and
            // sets currentPanel, so a later resume leaves the web view hidden.
            panelResult.SetActive(true);
            animatorResultPanel.SetBool("isTrigger", false);
            panelExplanation.SetActive(false);
            Singleton<WebViewManager>.Instance.HideWebView();
            currentPanel = PANEL_RESULT;
        });

        panelFighting.SetActive(false);
        panelResult.SetActive(false);
        panelExplanation.SetActive(false);
    }

    void PrepareShowQuestion()
    {
        panelFighting.SetActive(true);
        panelResult.SetActive(false);
        panelExplanation.SetActive(false);
        // The timer label stays hidden until the question web view reports a successful load.
        textTimeRemain.gameObject.SetActive(false);

        Singleton<WebViewManager>.Instance.InitWebView(WebViewManager.PURPOSE_SHOW_QUESTION, GameObject.Find("QuestionBody"), onQuestionWebViewLoadComplete);

        // A TryAttack result takes priority over a resumed fight; if neither exists, no question
        // is shown.
        if (Singleton<AttackManager>.Instance.GetTryAttackResult() != null)
        {
            ShowFromTryAttackResult();
        }
        else
        {
            ShowFromResumeFight();
        }
    }

    IPromise RestoreFighting()
    {
        // AttackManager resumes the fight first, and only then are the resumed questions shown.
        return Promise.Resolved()
        .Then(() => Singleton<AttackManager>.Instance.ResumeFight())
        .Then(() =>ShowFromResumeFight());
    }

    void showExplanation()
    {
        if (isFetchingExplanation == true)
        {
            return;
        }
        isFetchingExplanation = true;
        // Only the first question in the list is used here and everywhere else in the view.
        if (currentQuestions == null || currentQuestions[0] == null)
        {
            Singleton<ModalFactory>.Instance.ShowTip("No Question To Show Explnantion!");
            return;
        }

        Promise.Resolved()
        .Then(() =>
        {
            // After the first successful fetch, the flag skips the QuestionManager call on later
            // visits.
            return isExplanationFetched ? Promise.Resolved() : Singleton<QuestionManager>.Instance
                .ShowExplanation(currentQuestions[0])
                .Then(() => { isExplanationFetched = true; });
        })
        .Then(() =>
        {
            panelFighting.SetActive(false);
            panelResult.SetActive(false);
            panelExplanation.SetActive(true);
            Singleton<WebViewManager>.Instance.InitWebView(WebViewManager.PURPOSE_SHOW_EXPLANATION, GameObject.Find("ExplanationBody"), OnExplanationWebViewLoadComplete);
            // The explanation HTML is loaded from its temp path; OnExplanationWebViewLoadComplete
            // then shows the web view.
            LoadQuestionFromLocal(PreferenceManager.QExplanationTmpHtmlPath);

            currentPanel = PANEL_EXPLANATION;

            isFetchingExplanation = false;
        })
        .Catch((err) =>
        {
            // Clearing the flag on failure lets a later tap try again.
            isFetchingExplanation = false;
            Singleton<ModalFactory>.Instance.ShowTip(err.Message);
        });
    }

    void GiveUp()
    {
        Singleton<WebViewManager>.Instance.HideWebView();
        Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.No);
        // On success this leaves the screen, raises BackToMapGiveUp and hides the loading modal;
        // on failure it logs the error and falls back to unknownException.
        Singleton<AttackManager>.Instance.DoGiveUp()
        .Then(() =>
        {
            Singleton<ScenesController>.Instance.BackToPreviousScreen();
            if (BackToMapGiveUp != null)
            {
                BackToMapGiveUp();
            }
            Singleton<ModalFactory>.Instance.HideLoadingModal();
        })
        .Catch((err) =>
        {            
            Singleton<AnalyticsManager>.Instance.Log(AnswerQuestionEvents.GiveUpExcepiton(err.Message));
            unknownException();
        });
    }

    /// <summary>
    /// Makes the same give-up call as GiveUp but without a loading modal, analytics or event; it
    /// runs when the question fails to render.
    /// </summary>
    void Cancel() {
		Singleton<WebViewManager>.Instance.HideWebView();
		Singleton<AttackManager>.Instance.DoGiveUp()
		.Then(() =>
		{
            Singleton<ScenesController>.Instance.BackToPreviousScreen();
		})
		.Catch((err) =>
		{
            unknownException();
		});
    }

    void ShowFromTryAttackResult()
    {
        TryAttackResult result = Singleton<AttackManager>.Instance.GetTryAttackResult();
        if (result == null)
        {
            return;
        }
        // Only RESULT_OK shows a question; any other result leaves the fighting panel with no
        // question.
        if (result.Result == TryAttackResult.RESULT_OK)
        {
            // Response TryAttack
            ShowQuestion(result.AttackQuestions, result.RemainSeconds, result.IsAttackMonster);
        }
    }

    void ShowFromResumeFight()
    {
        ResumeFight result = Singleton<AttackManager>.Instance.GetResumeFight();
        if (result == null)
        {
            return;
        }
        Singleton<AnalyticsManager>.Instance.Log(AnswerQuestionEvents.AnswerResume());
        ShowQuestion(result.AttackQuestions, result.RemainSeconds, result.IsAttackMonster);
    }

    void ShowQuestion(List<Question> questions, float remainSecond, bool isAttackMonster)
    {
        currentQuestions = questions;
        remainSeconds = remainSecond;

        imgFightingMonster.SetActive(isAttackMonster);
        imgResultMonster.SetActive(isAttackMonster);
        PrepareUI();
    }

    void PrepareUI() {
        // FetchQuestionData returns nothing, so the answer panel and the timer start without
        // waiting for the question page to render.
        Promise.Resolved()
        .Then(() => FetchQuestionData())
        .Then(() => AdjustAnswerPanel())
        .Then(() => { StartUpdateRemainSeconds(); });
    }

    /// <summary>
    /// Runs one timer tick: shows remainSeconds as mm:ss, then subtracts one. Example: 125.0 gives
    /// m=2, s=5, shown as "02:05". Once the value drops below 0, the display shows "00:00" and an
    /// empty answer is submitted as a time-out.
    /// </summary>
    IPromise UpdateRemainSeconds() {
		return Promise.Resolved().Then(() => {
			int m = Convert.ToInt32(Math.Truncate(remainSeconds / 60));
            // Convert.ToInt32 rounds to nearest, so 119.7 gives m=1 and s=60, which becomes "00"
            // and shows "01:00".
            int s = Convert.ToInt32(remainSeconds - 60 * m);
            if (s < 0) {
				s = 60 + s;
            }

			string mStr = m.ToString();
            string sStr = s != 60 || m == 0 ? s.ToString() : "00";
			// Single digits are padded: 5 becomes "05".
			mStr = mStr.Length != 1 ? mStr : "0" + mStr;
			sStr = sStr.Length != 1 ? sStr : "0" + sStr;
		    // The label shows the value before the decrement; from 1.0, one tick shows "00:01" and
		    // the next reaches -1, shows "00:00" and submits.
		    remainSeconds--;

			if (remainSeconds < 0) {
				textTimeRemain.text = "00:00";
                isTimesup = true;
				// isTimesup is set before the empty timeout submission, so the timer loop stops
				// and the dashboard shows zeros.
				SubmitAnswer(new string[0], true);
			} else {
				textTimeRemain.text = mStr + ":" + sStr;
			}
		});
	}

    /// <summary>
    /// Hides the loading modal and shows a localized tip whose callback leaves the screen; the map
    /// is refreshed right away, not when the tip closes.
    /// </summary>
    void unknownException() {
        Singleton<ModalFactory>.Instance.HideLoadingModal();
        Singleton<ModalFactory>.Instance.ShowTip(
            ScriptLocalization.Get("Global/UnknownException", false),
            () => { 
                Singleton<ScenesController>.Instance.BackToPreviousScreen();
            });
        Singleton<MapManager>.Instance.RefreshMap();
    }

	IPromise StartUpdateRemainSeconds() {
        // Each pass runs one tick, waits one second and calls itself through the promise chain
        // until either flag is set.
        if (isTimesup || isSubmiting) {
            return Promise.Resolved();
        }
		return UpdateRemainSeconds()
		.Then(() => Singleton<TimerUtil>.Instance.WaitFor(1f))
		.Then(() => StartUpdateRemainSeconds());
	}

    void FetchQuestionData()
    {

		if (currentQuestions == null) {
            return;
		}
        
		// On a render or load failure, Cancel gives up the fight and the error text is shown as a
		// tip.
		Singleton<QuestionManager>.Instance.RenderQuestion(currentQuestions[0], randomSelection: true).Then(() => LoadQuestionFromLocal(PreferenceManager.QuestionTmpHtmlPath))
            .Catch((err) => {
                Cancel();
                Singleton<ModalFactory>.Instance.ShowTip(err.Message);
            });
    }

    void AdjustAnswerPanel()
    {
        if(panelAnswer != null)
        {
            var question = currentQuestions[0];
            // The answer panel reports answers through onSubmitAnswers.
            panelAnswer.InitAnswerPanel(question, onSubmitAnswers);
        }
    }

    void onSubmitAnswers(string[] answers)
    {
        // Only the first submission gets through; later ones are ignored because isSubmiting stays
        // set.
        if(isSubmiting == false)
        {
            SubmitAnswer(checkCacheAnswer(answers));
        }
    }

    string[] checkCacheAnswer(string[] answers)
    {
        // When a cached choice order exists, each answer is replaced in place by the Value paired
        // with its Key; an answer with no matching Key takes the Value of FirstOrDefault's default
        // element.
        var cachedChoiceOrder = Singleton<QuestionManager>.Instance.GetCachedOrder();
        if(cachedChoiceOrder != null)
        {
            for (int i = 0; i < answers.Length; i++)
            {
				var cacheValue = cachedChoiceOrder.FirstOrDefault(c => c.Key == answers[i]);
                answers[i] = cacheValue.Value;
            }
        }
        return answers;
    }

    void SubmitAnswer(string[] answers, bool isTimeout = false)
    {
        // Setting the flag first stops both the timer loop and any further answer callbacks.
        isSubmiting = true;
        var question = currentQuestions[0];
        Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.No);
        textTimeRemain.gameObject.SetActive(false);

        Singleton<WebViewManager>.Instance.HideWebView();
        Singleton<AttackManager>.Instance.DoSubmit(
            answers, question.id, isTimeout)
        .Then(() =>
        {
            Singleton<ModalFactory>.Instance.HideLoadingModal();
            animatorFithingFadeOut.SetBool("isTrigger", true);
            // In quiz mission mode the explanation and share buttons are hidden.
            var isMissionOnGoing = Singleton<MissionCenter>.Instance.CurrentMissionMode() == Mission.MODE_QUIZ;
            btnResultExplanation.gameObject.SetActive(!isMissionOnGoing);
            btnResultShare.gameObject.SetActive(!isMissionOnGoing);
            // Correctness is read from AttackManager only after DoSubmit resolves.
            if (Singleton<AttackManager>.Instance.GetAttackResult().correct)
            {
                Singleton<AnalyticsManager>.Instance.Log(AnswerQuestionEvents.AnswerCorrect());
                if(BackToMapCorrect != null)
                {
                    BackToMapCorrect();
                }

				PlayCorrectAnimation();
			}
			else
			{
                Singleton<AnalyticsManager>.Instance.Log(AnswerQuestionEvents.AnswerWrong());
                if (BackToMapWrong != null)
                {
                    BackToMapWrong();
                }

                PlayIncorrectAnimation();
			}
			// currentPanel switches to the result panel as soon as the animation starts, before
			// that panel becomes visible.
			currentPanel = PANEL_RESULT;
        })
        .Catch ((err) => {
            Singleton<AnalyticsManager>.Instance.Log(AnswerQuestionEvents.AnswerExcepiton(err.Message));
            unknownException();
        });
    }

    private void PlayCorrectAnimation()
    {
        Singleton<AudioController>.Instance.PlayFightingCorrectSound();
        imgAniRightWood.sprite = Resources.Load<Sprite>("Images/Rooms/AnswerResult/SubmitAnimations/correct");
        imgAniCorrectOrNot.sprite = Resources.Load<Sprite>("Images/Rooms/AnswerResult/SubmitAnimations/icon_correct");

        PlaySubmitAnimation();
    }

    private void PlayIncorrectAnimation()
    {
        Singleton<AudioController>.Instance.PlayFightingInCorrectSound();
        Singleton<WebViewManager>.Instance.HideWebView();
        imgAniRightWood.sprite = Resources.Load<Sprite>("Images/Rooms/AnswerResult/SubmitAnimations/wrong");
        imgAniCorrectOrNot.sprite = Resources.Load<Sprite>("Images/Rooms/AnswerResult/SubmitAnimations/icon_wrong");

        PlaySubmitAnimation();
    }

    private void PlaySubmitAnimation()
    {
        // Three waits, with elapsedTime thresholds of 1.5, 3 and 2 s, set the pacing: the result
        // animator, then the result panel, then the dashboard with the animator hidden.
        Promise.Resolved()
        .Then(() => Singleton<TimerUtil>.Instance.WaitUntil((timeData) => timeData.elapsedTime >= 1.5f))
        .Then(() =>
        {
            panelFighting.SetActive(false);
            animatorResult.gameObject.SetActive(true);
            animatorResult.SetBool("isTrigger", true);
            return Singleton<TimerUtil>.Instance.WaitUntil((timeData) => timeData.elapsedTime >= 3f);
        })
        .Then(() =>
        {
            panelResult.SetActive(true);
            animatorResultPanel.SetBool("isTrigger", true);
            return Singleton<TimerUtil>.Instance.WaitUntil((timeData) => timeData.elapsedTime >= 2f);
        })
        .Then(() =>
        {
            animatorResult.gameObject.SetActive(false);
            ShowResultDashBoard();
        });
    }

    /// <summary>
    /// After a timeout the attack result is not read, so the dashboard shows 0 damage and 0 money. A
    /// prop is shown only for a correct answer that also has has_props.
    /// </summary>
    void ShowResultDashBoard()
    {
        var hasProps = false;
        var isHealing = false;
        var isAttacking = false;
        GameObject panel = resultNoProps;

        string AttackText = "0";
        string MoneyText = "0";
        int monsterId = 0;
        if (isTimesup == false)
        {
            AttackResult result = Singleton<AttackManager>.Instance.GetAttackResult();
            // A battle type that is neither heal nor attack leaves the attack text at "0".
            isHealing = result.battle_type == (int)AttackType.HEAL;
            isAttacking = result.battle_type == (int)AttackType.ATTACK;
            hasProps = result.correct && result.has_props;
            if (isAttacking)
            {
                AttackText = result.total_damage.ToString();
            }
            else if (isHealing)
            {
                AttackText = result.heal_value.ToString();
            }
            MoneyText = result.money.ToString();
            monsterId = result.monster_id;
        }

        resultNoProps.SetActive(!hasProps);
        resultWithProps.SetActive(hasProps);


        Text labelText = null;
        Text AttackPowerText = null;
        Text ReceiveMoneyText = null;
        panel = hasProps ? resultWithProps : resultNoProps;

		// The three labels are found by object name, searching only inside the chosen panel.
		var allTexts = panel.GetComponentsInChildren<Text>();
		foreach (var text in allTexts) {
			if (text.name == "TextAttack") {
				// Attack or Receive
				AttackPowerText = text;
			}
			if (text.name == "TextMoney") {
				// Money
				ReceiveMoneyText = text;
			}
			if (text.name == "LabelAttack") {
				labelText = text;
			}
		}
        if(hasProps)
        {
            // GameObject.Find returns only active objects, so this lookup depends on
            // resultWithProps having been activated just above.
            GameObject.Find("ImageAwardProp").GetComponent<Image>().sprite = Singleton<PropsManager>.Instance.GetMonsterSprite(monsterId);
        }
        AttackPowerText.text = AttackText;
        ReceiveMoneyText.text = MoneyText;
        // The label reads heal value for healing and attack power in every other case.
        labelText.text = ScriptLocalization.Get(isHealing ? "Room/ResultPanel/HealValue" : "Room/ResultPanel/AttackPower", false);

    }

    Button[] GetChoiceSelectionButtons()
    {
        GameObject panel = GameObject.Find("PanelSelection");
        var btns = panel.GetComponentsInChildren<Button>();
        return btns;
    }

    IPromise LoadQuestionFromLocal(string filePath)
    {
        string url = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                url = "file://" + filePath.Replace(" ", "%20");
                break;
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                url = filePath.Replace(" ", "%20");
                break;
        }
        Singleton<WebViewManager>.Instance.LoadQuestionUrl(url);
        // Resolves at once without waiting for the page; load results arrive through the web view
        // callbacks.
        return Promise.Resolved();
    }

    void OnExplanationWebViewLoadComplete(UniWebView webView, bool success, string errorMessage) {
        // The explanation web view is shown whether or not the load succeeded.
        Singleton<WebViewManager>.Instance.ShowWebView();
    }

    void onQuestionWebViewLoadComplete(UniWebView webView, bool success, string errorMessage) {
        // The timer label appears only after a successful question load.
        if (success)
        {
            textTimeRemain.gameObject.SetActive(true);
        }
    }
}
