/*
 * Builds the character selection screen. It clears the swipe pager and adds one CharacterPanel
 * page for each character CharacterManager already holds. When confirm is pressed, it sends the
 * visible page's character id.
 */
using RSG;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour
{
    #region Settable Variables
    public SwipePage swipePage;
    public Button btnConfirm;
    private const string CHARACTER_PREFAB_PATH = "Prefabs/Character/PanelCharacter";
    #endregion

    #region Cycle
    void Start()
    {
        ModalFactory.Instance.ShowLoadingModal();
        init();
        addCharacterPages();
        ModalFactory.Instance.HideLoadingModal();
    }
    #endregion

    #region Local Method
    void init()
    {
        swipePage.Initialize();
        swipePage.RemoveAllPages();

        if (btnConfirm != null)
        {
            btnConfirm.onClick.AddListener(
                () =>
                {
                    ModalFactory.Instance.ShowLoadingModal();
                    // The id is read at click time from whichever page is showing. The loading
                    // modal is hidden once ChooseCharacter's promise resolves, which also happens
                    // after a failure.
                    CharacterManager.Instance.ChooseCharacter(this.getCharacterID())
                        .Then(() =>
                        {
                            ModalFactory.Instance.HideLoadingModal();
                        });
                });
        }
    }

    int getCharacterID()
    {
        return swipePage.GetCurrentPage().GetComponent<CharacterPanel>().GetCharacterID();
    }

    void addCharacterPages()
    {
        foreach(Character c in CharacterManager.Instance.GetCaracters())
        {
            GameObject pageObj = Instantiate(Resources.Load(CHARACTER_PREFAB_PATH)) as GameObject;
            pageObj.GetComponent<CharacterPanel>().SetCharacter(c);
            swipePage.AddPage(pageObj);
        }
    }
    #endregion

    
}
