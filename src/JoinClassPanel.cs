/*
 * Runs a pop-up panel where the player types a class code, and on some builds a seat number, to
 * join a class. Start wires the buttons, sets up the seat-number field and hides the panel.
 * Confirm calls DoAddClass, which checks the code and sends a join request through RequestManager.
 * On success a tip is shown, and closing it makes the parent UserInfoPanel reload its class list.
 * On failure the server's error message is mapped to a localized text where a mapping exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RSG;
using System;
using I2.Loc;

public class JoinClassPanel : MonoBehaviour {

    public const float SCALE_TIME_IN_SECONDS = 0.2f;
    public Button btnBack;
    public Button btnConfirm;
    public InputField ifClassCode;
    public InputField ifSeatNumber;
    public GameObject frameJoinClass;
    public Image imgBackground;
    public Text txtClasscode;
    public Text txtSeatNumber;
    public Sprite spriteWithSeatCode;
    public Sprite spriteWithoutSeatCode;


    private const string WRONG_CLASS_CODE_KEY = "WRONG_CLASSCODE_MESSAGE";
    /// <summary>
    /// Maps error messages returned by the join request to localization terms, so a failure whose
    /// message is "WRONG_SEAT_NUMBER" shows the text found under
    /// "Map/UserInfo/Info/Class/WrongSeatNumber". Messages that are not listed here are shown as
    /// they are.
    /// </summary>
    private static Dictionary<string, string> ErrorMessages = new Dictionary<string, string>() {
        { WRONG_CLASS_CODE_KEY, WRONG_CLASS_CODE },
        { WRONG_SEAT_NUMBER_KEY, WRONG_SEAT_NUMBER },
        { ALREADY_JOINED_KEY, ALREADY_JOINED }
    };

    private const string WRONG_CLASS_CODE = "Map/UserInfo/Info/Class/WrongClassCode";
    private const string WRONG_SEAT_NUMBER_KEY = "WRONG_SEAT_NUMBER";
    private const string WRONG_SEAT_NUMBER = "Map/UserInfo/Info/Class/WrongSeatNumber";
    private const string ALREADY_JOINED_KEY = "YOU_HAD_JOINED_CLASS";
    private const string ALREADY_JOINED = "Map/UserInfo/Info/Class/ClassAlreadyJoined";
    private void Start() {
        addListeners();
        // The seat-number field and the background sprite are chosen once, at start.
        adjustSeatNumberVisibility();
        // The panel starts hidden, and the fields are cleared on the way. The object is
        // deactivated only after the scale animation finishes.
        HidePanel();
    }

    private void adjustSeatNumberVisibility() {
        // Taiwan-version players see the seat-number label and field with the taller background.
        // Other players see neither, and their seat number is sent as an empty string.
        var isTWStudent = Singleton<CourseManager>.Instance.IsTaiwanVersion();
        txtSeatNumber.gameObject.SetActive(isTWStudent);
        ifSeatNumber.gameObject.SetActive(isTWStudent);
        imgBackground.sprite = isTWStudent ? spriteWithSeatCode : spriteWithoutSeatCode;
    }


    public IPromise HidePanel() {
        ifClassCode.text = string.Empty;
        ifSeatNumber.text = string.Empty;
        // Deactivation waits for the scale effect, so the frame animates out before the panel
        // disappears.
        return Singleton<EffectUtil>.Instance.Scale(frameJoinClass, SCALE_TIME_IN_SECONDS).Then(() => {
            gameObject.SetActive(false);
        });
    }

    public IPromise ShowPanel() {
        // The panel must be activated before the bounce starts, or the effect would run on an
        // inactive object.
        gameObject.SetActive(true);
        return Singleton<EffectUtil>.Instance.ScaleBounce(frameJoinClass, SCALE_TIME_IN_SECONDS);
    }


    private void addListeners() {
        if(btnBack != null) {
            btnBack.onClick.AddListener(() => {
                HidePanel();
            });
        }
        if(btnConfirm != null) {
            btnConfirm.onClick.AddListener(() => {
                DoAddClass();
            });
        }
    }

    public IPromise DoAddClass() {
        // A code that is empty or only whitespace shows the wrong-code tip, sends no request and
        // returns an already resolved promise.
        if(ifClassCode.text.Trim() == string.Empty) {
            Singleton<ModalFactory>.Instance.ShowTip(ScriptLocalization.Get(WRONG_CLASS_CODE), null);
            return Promise.Resolved();
        }
        // The loading modal is hidden in both the success and the error branch.
        Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes, string.Empty);
        var request = APIGameCharacter.JoinGroup(ifClassCode.text.Trim(), ifSeatNumber.text.Trim());
        return Singleton<RequestManager>.Instance.DoQuery(request).Then(response => {
            Singleton<ModalFactory>.Instance.HideLoadingModal();
            // The class list is refreshed and the panel hidden only when the player dismisses the
            // success tip.
            Singleton<ModalFactory>.Instance.ShowTip(ScriptLocalization.Get("Map/UserInfo/Info/Class/ClassJoined"), () => {
                RefreshClasses();
                HidePanel();
            });
                return Promise.Resolved();
        }).Catch(err => {
            Singleton<ModalFactory>.Instance.HideLoadingModal();
            var errKey = string.Empty;
            // If the message has no entry, TryGetValue leaves errKey null, so the raw server
            // message is shown instead.
            ErrorMessages.TryGetValue(err.Message, out errKey);
            if(string.IsNullOrEmpty(errKey)) {
                Singleton<ModalFactory>.Instance.ShowTip(err.Message, null);
            }
            else {
                Singleton<ModalFactory>.Instance.ShowTip(ScriptLocalization.Get(errKey), null);
            }

        });
    }

    public void RefreshClasses() {
        // This needs a UserInfoPanel on this object or one of its parents, since the result is
        // used without a null check.
        var pnlUserInfo = GetComponentInParent<UserInfoPanel>();
        pnlUserInfo.GetClassesFromServer();
    }
}
