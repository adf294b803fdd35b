/*
 * Routes modal requests to a Modal in the modals array, found by GameObject name. Each call is
 * wrapped so that any exception is logged instead of thrown, including the null reference when no
 * Modal has that name. If the error modal call fails, ShowError falls back to a tip with the same
 * message and retry action.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class ModalFactory : Singleton<ModalFactory>
{
    public Modal[] modals;

	public enum HasBackground
	{
		Yes,
		No
	}

    public void ShowTip(string message, UnityAction action = null)
    {
        try {
            GetModal ("ModalTip").ShowTip (message, action);
        } catch (Exception e) {
            Debug.LogError(e.ToString());
        }
    }

    public void ShowConfirm(Modal.ConfirmType type, string message, UnityAction positiveAction, UnityAction negtiveAction = null)
    {
        try {
            GetModal ("ModalConfirm").ShowConfirm (type, message, positiveAction, negtiveAction);
        } catch (Exception e) {
            Debug.LogError(e.ToString());
        }
    
    }

    public void ShowMessage(string message)
    {
        try {
            GetModal ("ModalMessage").ShowMessage (message);
        } catch (Exception e) {
            Debug.LogError(e.ToString());
        }
    }

	public void ShowError(string message, UnityAction retryAction)
	{
		try {
			GetModal ("ModalError").ShowError (message, retryAction);
		} catch (Exception e) {
            Debug.Log(e.ToString());
            ShowTip(message, retryAction);
		}
	}

	public void ShowLoadingModal(HasBackground hasbackground = HasBackground.Yes, string msg = "")
	{
        try {
            // An empty msg keeps whatever loading text an earlier call set.
            if (msg != String.Empty)
            {
                GetModal ("ModalLoading").GetTextMessage().text = msg;
            }
            GetModal ("ModalLoading").ShowLoadingModal (hasbackground);
        } catch (Exception e) {
            Debug.LogError(e.ToString());
        }      
	}

	public void HideLoadingModal()
	{
        try {
            GetModal ("ModalLoading").HideLoadingModal ();
        } catch (Exception e) {
            Debug.LogError(e.ToString());
        }      
    }

	public LoadingProgress ShowLoadingProgressModal()
	{
        try {
		    // Returns null when the lookup or the show fails, so callers must check the result.
		    return GetModal ("ModalLoadingProgress").ShowLoadingProgressModal ();
        } catch (Exception e) {
            Debug.LogError(e.ToString());
            return null;
        }   
	}

	public void HideLoadingProgressModal()
	{
        try {
		    GetModal ("ModalLoadingProgress").HideLoadingProgressModal ();
        } catch (Exception e) {
            Debug.LogError(e.ToString());
        }
	}

    /// <summary>
    /// A linear search that returns the first Modal with a matching name. It returns null when the
    /// array is unassigned or no name matches, and the public wrappers then catch the resulting
    /// exception.
    /// </summary>
    private Modal GetModal(string name)
    {
        if (modals == null) {
            return null;
        }

        foreach (Modal modal in modals) {
            if (modal.name.Equals (name)) {
                return modal;
            }
        }

        return null;
    }
}
