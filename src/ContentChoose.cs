/*
 * Lets the user review and change the set of sections they are working on, switching between a
 * show mode that lists the current sections and a choose mode that drills from publishers through
 * subjects and book volumes into sections. Both modes edit _choosedSectionIds, a working copy of
 * the current user's doingQuestionSetIDs. That copy goes to
 * PublisherDataManager.UpdateDoingSections and is written back to the user only after that promise
 * resolves. btnPrevious is rewired at each drill-down level and btnConfirm at each mode change, so
 * their listeners match the list on screen. Publisher data events re-enter show mode after a short
 * delay.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using Valderix.AnalyticsEvents;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using RSG;

public class ContentChoose : MonoBehaviour {
    /// <summary>
    /// Upper bound on _choosedSectionIds.Count, checked before adds from a choose-mode click or
    /// from select-all; with 20 ids held, adding one more gives 21 &gt; 20 and is refused with a
    /// tip.
    /// </summary>
    private const int LIMIT_MAX_SECTION = 20;
    /// <summary>
    /// Back targets stored in _previousTarget by UpdatePreviousState; each one picks which list
    /// btnPrevious rebuilds.
    /// </summary>
    private const int BACK_TO_VIEW_MODE = 0;
    private const int BACK_TO_SUBJECT = 1;
    private const int BACK_TO_BOOKVOLME = 2;
    private const int BACK_TO_SECTION_1ST = 3;
    /// <summary>
    /// Values of _currentMode; the handlers wired in Start test them to ignore clicks that don't
    /// fit the current mode.
    /// </summary>
    private const int MODE_SHOW_CHOOSED = 1;
    private const int MODE_CHOOSE = 2;

    enum LIST_ITEM_TYPE
    {
        PUBLISHER = 1,
        SUBJECT = 2,
        BOOK_VOLUME = 3,
        SECTION = 4
    };

    private int _previousTarget = 0;

    private Publisher _currentPublisher;
    private Subject _currentSubject;
    private BookVolume _currentBookvolume;
    private Section _currentSection;
    private int _currentMode = MODE_SHOW_CHOOSED;
    /// <summary>
    /// Working selection, replaced by a fresh copy of doingQuestionSetIDs on entering either mode,
    /// so unconfirmed edits don't reach the user's list.
    /// </summary>
    private List<int> _choosedSectionIds = new List <int>();

    /// <summary>
    /// Starting Y of panelTop, read once in Start; MoveTopPanelDown returns to it rather than
    /// reversing the up move.
    /// </summary>
    private float _initPanelTopY;

    public GameObject panelTop;
    public GameObject hintModal;
    public Transform vListViewContainer;
    public Transform hListViewContainer;
    public GameObject panelCurrentPath;
    public GameObject panelPublishers;

    public Text txtCurrentPublisher;
    public Text txtCurrentSubject;
    public Text txtCurrentBookVolume;

    public Button btnChooseContent;
    public Button btnPrevious;
    public Button btnConfirm;
    public Button btnBack;
    public Button btnSelectAll;
    public Button btnDeSelectAll;

    private ListViewVertical vListView;
    private ListViewHorizontal hListView;

    /// <summary>
    /// Returns the last section row clicked in choose mode, whether toggled or drilled into; it
    /// stays null until such a click, and a click refused by the limit doesn't set it.
    /// </summary>
    public Section GetCurrentSection()
    {
        return _currentSection;
    }

    private void Start()
    {
        // The list views are added as components at runtime and bound to their containers; the
        // horizontal one holds publishers and the vertical one holds subjects, book volumes and
        // sections.
        vListView = gameObject.AddComponent<ListViewVertical>();
        vListView.SetListViewContainer(vListViewContainer);

        hListView = gameObject.AddComponent<ListViewHorizontal>();
        hListView.SetListViewContainer(hListViewContainer);

        // 點擊選擇教材
        btnChooseContent.onClick.AddListener(() => {
            // Guards re-entry, since a second run would move panelTop up again from its already
            // raised position.
            if (_currentMode != MODE_CHOOSE)
            {
                AnalyticsManager.Instance.Log(ChooseContentEvents.ClickChooseContent());
                ToChooseMode();
            }
        });

        // 点击：全部选择
        btnSelectAll.onClick.AddListener(() => {
            // Select-all and deselect-all act only in choose mode; ModifyAllSections adds its own
            // guard against repeated presses.
            if (_currentMode == MODE_CHOOSE)
            {
                AnalyticsManager.Instance.Log(ChooseContentEvents.ClickSelectAll());
                ModifyAllSections(true);
            }
        });

        // 点击：全部取消
        btnDeSelectAll.onClick.AddListener(() => {
            if (_currentMode == MODE_CHOOSE)
            {
                AnalyticsManager.Instance.Log(ChooseContentEvents.ClickUnSelectAll());
                ModifyAllSections(false);
            }
        });

        // 点击：上一步
        btnPrevious.onClick.AddListener(() =>
        {
            // This listener is dropped whenever ToShowMode or UpdatePreviousState clears
            // btnPrevious's listeners.
            AnalyticsManager.Instance.Log(ChooseContentEvents.ClickPrevious());
            ToShowMode();
        });


        // 点击：返回
        btnBack.onClick.AddListener(() =>
        {
            // Leaving goes through show mode first, so the screen is reset for the next visit.
            AnalyticsManager.Instance.Log(ChooseContentEvents.ClickBack());
            leaveScreen();
        });

        
        // handle panelTop height bug on iOS Version menu issue
        _initPanelTopY = panelTop.transform.position.y;

        // 教材有更新時重刷
        PublisherDataManager.DoingStatusChanged += prepareShowMode;
        // The data events and the first display all go through prepareShowMode, so any publisher
        // data change rebuilds the show-mode list from current data.
        PublisherDataManager.PublisherDataUpdated += prepareShowMode;
        prepareShowMode();
    }

    private void refreshAllData()
    {
        // prepareShowMode hides this loading modal after its delay; on failure the catch hides it
        // here and shows the error text.
        ModalFactory.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes, string.Empty);
        PublisherDataManager.Instance.ForceRefreshAll().Catch((Exception err) =>
        {
            ModalFactory.Instance.HideLoadingModal();
            ModalFactory.Instance.ShowTip(err.ToString());
        });
    }

    private void prepareShowMode()
    {
        Promise.Resolved()
            .Then(() =>
            {
                // Waits 0.7 seconds before rebuilding, then hides any open loading modal,
                // including the one refreshAllData shows.
                return TimerUtil.Instance.WaitFor(0.7f);
            })
            .Then(() =>
            {
                ToShowMode();
            })
            .Then(() =>
            {
                ModalFactory.Instance.HideLoadingModal();
            });
        
    }

    /// <summary>
    /// 在目錄查看模式時用
    /// 刷新顯示已選擇
    /// </summary>
    private void ShowAlreadyChoosed()
    {
        // Copied so show-mode toggles edit a separate list until Update succeeds.
        _choosedSectionIds = new List<int>(UserManager.Instance.CurrentGc().doingQuestionSetIDs);
        vListView.ClearList();
        vListView.SetOnAddedEvent(OnShowModeSectionAdded);

        // Rows come from the data manager's doing sections, not from _choosedSectionIds, so the
        // list shows what was last saved; an empty result opens the hint modal instead.
        List<Section> sections = PublisherDataManager.Instance.GetDoingSections();
        string prefabFile = "Prefabs/ContentChoose/BlockSection";
        if (sections.Count != 0)
        {
            foreach (Section section in sections)
            {
                vListView.AddToList(prefabFile, section);
            }
        }
        else
        {
            ShowHintModal();
        }
    }

    private void leaveScreen()
    {
        ToShowMode();
        ScenesController.Instance.BackToPreviousScreen();
    }

    public void ShowHintModal()
    {
        hintModal.SetActive(true);
    }
    public void HideHintModel()
    {
        hintModal.SetActive(false);
    }

    /// <summary>
    /// Resets the screen to show mode: hides the picker panels, lowers panelTop, makes btnConfirm
    /// an OK button that leaves the screen, and rebuilds the list of current sections.
    /// </summary>
    private void ToShowMode()
    {
        _currentMode = MODE_SHOW_CHOOSED;
        panelCurrentPath.SetActive(false);
        panelPublishers.SetActive(false);
        btnChooseContent.gameObject.SetActive(true);
        btnConfirm.gameObject.SetActive(true);
        // The listeners are cleared first, as UpdatePreviousState does, so one click runs show
        // mode once.
        btnPrevious.onClick.RemoveAllListeners();
        btnPrevious.onClick.AddListener(() =>
        {
            AnalyticsManager.Instance.Log(ChooseContentEvents.ClickPrevious());
            ToShowMode();
        });
        // The button is hidden here; the listener above matters once ToChooseMode shows it with
        // the BACK_TO_VIEW_MODE target.
        btnPrevious.gameObject.SetActive(false);
        MoveTopPanelDown();
        btnConfirm.GetComponentInChildren<Text>().text = ScriptLocalization.Get("Global/OK");
        btnConfirm.onClick.RemoveAllListeners();
        btnConfirm.onClick.AddListener(() =>
        {
            AnalyticsManager.Instance.Log(ChooseContentEvents.ClickOk());
            leaveScreen();
        });
        ShowAlreadyChoosed();
    }

    /// <summary>
    /// Turns btnConfirm into an Update button, hidden until a section list is shown. It asks for
    /// confirmation when a mission is ongoing and otherwise saves directly; then the panel animates
    /// up and the publisher list appears.
    /// </summary>
    private void ToChooseMode()
    {
        _currentMode = MODE_CHOOSE;
        _previousTarget = BACK_TO_VIEW_MODE;
        btnConfirm.GetComponentInChildren<Text>().text = ScriptLocalization.Get("Global/Update");
        btnConfirm.gameObject.SetActive(false);
        btnPrevious.gameObject.SetActive(true);
        btnConfirm.onClick.RemoveAllListeners();
        btnConfirm.onClick.AddListener(()=> {

            // With an ongoing mission, DoSetDoingSectionId is passed to the confirm modal as its
            // callback instead of being run here.
            if (MissionCenter.Instance.HasOngoingMission() == false)
            {
                DoSetDoingSectionId();
            }
            else
            {
                ModalFactory.Instance.ShowConfirm(Modal.ConfirmType.YesNo,
                                                  ScriptLocalization.Get("Mission/Confirm/QuitMissionToChooseContent"),
                                                  DoSetDoingSectionId,
                                                  null);
            }
        });
        _choosedSectionIds = new List<int>(UserManager.Instance.CurrentGc().doingQuestionSetIDs);
        // The 0.3 second wait matches the 0.3 second slide in MoveTopPanelUp, so the publisher
        // panels appear only after the panel has moved; any exception in the chain hides the
        // loading modal and shows the error text.
        Promise.Resolved()
            .Then(() => {
                MoveTopPanelUp();
            })
            .Then(() => {
                vListView.ClearList();
            })
            .Then(() => {
                return TimerUtil.Instance.WaitFor(0.3f);
            })
            .Then(() =>
            {
                // panel變化比較慢, 等到可以看見panel
                panelPublishers.SetActive(true);
                panelCurrentPath.SetActive(true);
                btnChooseContent.gameObject.SetActive(false);
            })
            .Then(() => {
                RefreshPublisherList();
            })
            .Catch((Exception err) => {
                ModalFactory.Instance.HideLoadingModal();
                ModalFactory.Instance.ShowTip(err.ToString());
            });
    }

    private void ChangePanelTopY(float positionY)
    {
        // Only X and Y are carried over; the two-argument Vector3 constructor sets Z to 0.
        panelTop.transform.position = new Vector3(panelTop.transform.position.x, positionY);
    }

    private void MoveTopPanelUp()
    {
        float origin = panelTop.transform.position.y;
        // Raises the panel by 70% of its rect height from its current Y; for a height of 200 the Y
        // goes up by 140 over 0.3 seconds.
        float destination = panelTop.transform.position.y + panelTop.GetComponent<RectTransform>().rect.height * 0.7f;
        AnimationUtil.Instance.AnimateChange(origin, destination, 0.3f, ChangePanelTopY);
    }

    private void MoveTopPanelDown()
    {
        float origin = panelTop.transform.position.y;
        // Animates back to the Y captured in Start, so repeated down moves land at the same spot.
        float destination = _initPanelTopY;
        AnimationUtil.Instance.AnimateChange(origin, destination, 0.3f, ChangePanelTopY);
    }

    /// <summary>
    /// Saves the working selection. An empty list only shows the at-least-one tip. Otherwise the
    /// ids go to UpdateDoingSections, and only after it resolves are they copied into the user's
    /// doingQuestionSetIDs, HasDoingQset set and show mode re-entered; a failure at any step hides
    /// the loading modal, shows the error and leaves the mode and working selection as they were.
    /// </summary>
    private void DoSetDoingSectionId()
    {
        AnalyticsManager.Instance.Log(ChooseContentEvents.ClickUpdate());
        if (_choosedSectionIds.Count == 0)
        {
            ModalFactory.Instance.ShowTip(ScriptLocalization.Get("ContentChoose/Tip/AtLeastOneSection"));
        }
        else
        {
            HideChooseAllSectionButton();
            ModalFactory.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes, string.Empty);
            Promise.Resolved()
                .Then(() =>
                {
                    return PublisherDataManager.Instance.UpdateDoingSections(_choosedSectionIds);
                })
                .Then(() =>
                {
                    // Copied again so later edits to the working list don't change the saved one.
                    UserManager.Instance.CurrentGc().doingQuestionSetIDs = new List<int>(_choosedSectionIds);
                })
                .Then(() =>
                 {
                     PreferenceManager.HasDoingQset = true;
                 })
                .Then(() =>
                {
                    ModalFactory.Instance.HideLoadingModal();
                })
                .Then(() =>
                {
                    ToShowMode();
                })
                .Catch((Exception err) =>
                {
                    ModalFactory.Instance.HideLoadingModal();
                    ModalFactory.Instance.ShowTip(err.ToString());
                });
        }
    }

    /// <summary>
    /// Rewires btnPrevious for the level now shown; btnConfirm stays visible only for the two
    /// section-level targets, so Update can be pressed only while sections are listed.
    /// </summary>
    private void UpdatePreviousState(int backTo)
    {
        _previousTarget = backTo;
        btnPrevious.gameObject.SetActive(true);
        btnPrevious.onClick.RemoveAllListeners();
        btnConfirm.gameObject.SetActive(false);
        switch (_previousTarget)
        {
            case BACK_TO_VIEW_MODE:
                btnPrevious.onClick.AddListener(() => {
                    AnalyticsManager.Instance.Log(ChooseContentEvents.ClickPrevious());
                    txtCurrentSubject.text = string.Empty;
                    ToShowMode();
                });
                break;
            case BACK_TO_SUBJECT:
                btnPrevious.onClick.AddListener(() =>
                {
                    AnalyticsManager.Instance.Log(ChooseContentEvents.ClickPrevious());
                    txtCurrentBookVolume.text = string.Empty;
                    RefreshSubjects(_currentPublisher.subjects);
                });
                break;
            case BACK_TO_BOOKVOLME:
                btnPrevious.onClick.AddListener(() =>
                {
                    AnalyticsManager.Instance.Log(ChooseContentEvents.ClickPrevious());
                    RefreshBookVolumes(_currentSubject.bookVolumes);
                });
                btnConfirm.gameObject.SetActive(true);
                break;
            // From any nested depth this goes back to the book volume's top-level sections, not
            // one level up.
            case BACK_TO_SECTION_1ST:
                btnPrevious.onClick.AddListener(() =>
                {
                    AnalyticsManager.Instance.Log(ChooseContentEvents.ClickPrevious());
                    RefreshSections(_currentBookvolume.sections);
                });
                btnConfirm.gameObject.SetActive(true);
                break;
        }
    }
 
    // 刷新队列
    private void RefreshList(ListView targetListView, string prefabName, bool isTwoColumn, System.Collections.IList items, ListView.OnItemAdded onAdded)
    {
        // Clears the view and sets its callback before adding items, so each row added here gets
        // this level's handler.
        string fileName = "Prefabs/ContentChoose/" + prefabName;
        targetListView.ClearList();
        targetListView.SetOnAddedEvent(onAdded);
        
        // The cast throws for a view that isn't a ListViewVertical; the exception is logged and
        // the items are still added below.
        try{
            ((ListViewVertical)targetListView).SetTwoColumnMode(isTwoColumn);
        }catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        

        foreach (var item in items)
        {
            targetListView.AddToList(fileName, item);
        }
        // Select buttons are hidden for every list built here; only RefreshSections and the
        // selection handlers show them.
        HideChooseAllSectionButton();


    }

    // 刷新出版社队列
    private void RefreshPublisherList()
    {
        // Publishers go to the horizontal view in single-column mode, while subjects below use two
        // columns.
        RefreshList(hListView,"BlockPublisher", false, PublisherDataManager.Instance.AllPublishers(), OnPublisherAdded);
    }

    // 刷新科目队列
    private void RefreshSubjects(List<Subject> subjects)
    {
        RefreshList(vListView, "BlockSubject", true, subjects, OnSubjectAdded);
    }

    // 刷新册队列
    private void RefreshBookVolumes(List<BookVolume> bookVolumes)
    {
        RefreshList(vListView, "BlockChapter", false, bookVolumes, OnBookVolumeAdded);
    }
    
    // 刷新小节队列
    private void RefreshSections(List<Section> sections)
    {
        // Leaves use the BlockSection prefab and parents BlockChapter. Select-all shows only if no
        // section here has children: three leaves show it, two leaves and one parent hide it, and
        // an empty list leaves it shown.
        string prefabFile = string.Empty;
        vListView.ClearList();
        vListView.SetOnAddedEvent(OnChooseModeSectionAdded);

        bool createSelectAllButton = true;
        foreach (Section section in sections)
        {
            prefabFile = "Prefabs/ContentChoose/"+((section.HasChildren()==false)? "BlockSection" : "BlockChapter" );
            vListView.AddToList(prefabFile, section);

            if (section.HasChildren())
            {
                createSelectAllButton = false;
            }
        }

		btnSelectAll.gameObject.SetActive(createSelectAllButton);
		btnDeSelectAll.gameObject.SetActive(false);
    }


    // event execute when Publisher button was clicked
    private void OnPublisherAdded(GameObject obj, object data, int order)
    {
        // Choosing a publisher clears the subject and book volume labels and loads subjects
        // through GetSubjects by id.
        Publisher publisher = data as Publisher;
        obj.GetComponentInChildren<Text>().text = publisher.name;
        obj.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            AnalyticsManager.Instance.Log(ChooseContentEvents.SelectPublisher(order));
            _currentPublisher = publisher;
            txtCurrentPublisher.text = publisher.name;
            txtCurrentSubject.text = string.Empty;
            txtCurrentBookVolume.text = string.Empty;

            RefreshSubjects(PublisherDataManager.Instance.GetSubjects(_currentPublisher.id));
            UpdatePreviousState(BACK_TO_VIEW_MODE);
            HideChooseAllSectionButton();

        });

        
    }

    /// <summary>
    /// Each added subject row resets the back target to show mode, so btnPrevious on the subject
    /// list leaves choosing; the row slides in from the right.
    /// </summary>
    private void OnSubjectAdded(GameObject obj, object data, int order)
    {
        Subject subject = data as Subject;
        obj.GetComponentInChildren<Text>().text = subject.name;
        obj.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            AnalyticsManager.Instance.Log(ChooseContentEvents.SelectSubject(order));
            _currentSubject = subject;
            txtCurrentSubject.text = subject.name;
            txtCurrentBookVolume.text = string.Empty;
            RefreshBookVolumes(PublisherDataManager.Instance.GetBookVolumes(_currentPublisher.id, _currentSubject.id));
            UpdatePreviousState(BACK_TO_SUBJECT);
        });
        UpdatePreviousState(BACK_TO_VIEW_MODE);

        AnimationUtil.Instance.SlideIn(obj, 100.0f, 0.30f, AnimationUtil.SLIDE_FROM_RIGHT);
    }

    /// <summary>
    /// Clicking a volume loads sections for the current publisher, subject and volume ids; each
    /// added row points btnPrevious at the subject list.
    /// </summary>
    private void OnBookVolumeAdded(GameObject obj, object data, int order)
    {
        BookVolume bv = data as BookVolume;
        obj.GetComponentInChildren<Text>().text = bv.name;
        obj.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            AnalyticsManager.Instance.Log(ChooseContentEvents.SelectBookVolume(order));
            _currentBookvolume = bv;
            txtCurrentBookVolume.text = bv.name;
            RefreshSections(PublisherDataManager.Instance.GetSections(_currentPublisher.id, _currentSubject.id, _currentBookvolume.id));
            UpdatePreviousState(BACK_TO_BOOKVOLME);
        });
        UpdatePreviousState(BACK_TO_SUBJECT);
        AnimationCrossSlideIn(obj, order);
    }

    /// <summary>
    /// Rows with children drill into their child sections; leaf rows toggle their check and update
    /// the working selection.
    /// </summary>
    private void OnChooseModeSectionAdded(GameObject obj, object data, int order)
    {
        Section section = data as Section;
        UpdateSectionPrefabInfo(obj, section);
        obj.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {                   
            AnalyticsManager.Instance.Log(ChooseContentEvents.SelectSection(order));
            if (section.HasChildren())
            {
                RefreshSections(section.sections);
                UpdatePreviousState(BACK_TO_SECTION_1ST);
            }
            else
            {
                // ToggleCheck returns the new state; if that would make a 21st id, the check is
                // toggled back, a tip shows and the handler returns before recording the selection
                // or _currentSection.
                bool isChecked = obj.GetComponentInChildren<Section>().ToggleCheck();

                if (isChecked && _choosedSectionIds.Count + 1 > LIMIT_MAX_SECTION)
                {
                    obj.GetComponentInChildren<Section>().ToggleCheck();
                    ModalFactory.Instance.ShowTip(ScriptLocalization.Get("ContentChoose/Tip/OverLimitMaxSection"));
                    return;
                }

                SetSectionChecked(section, isChecked);
            }
            _currentSection = section;
        });
        // Each added row points btnPrevious back to the book volume list; a drill-down click then
        // sets BACK_TO_SECTION_1ST after RefreshSections returns.
        UpdatePreviousState(BACK_TO_BOOKVOLME);

        if (section.HasChildren() == false)
        {
            // Leaf rows start checked when their id is in the working selection, so choices
            // persist while moving between lists.
            obj.GetComponentInChildren<Section>().SetChecked(_choosedSectionIds.Contains(section.id));
        }
        AnimationCrossSlideIn(obj, order);
    }

    /// <summary>
    /// Show-mode rows display the parent path; any toggle turns btnConfirm into Update, which saves
    /// the edited selection through DoSetDoingSectionId.
    /// </summary>
    private void OnShowModeSectionAdded(GameObject obj, object data, int order)
    {
        Section section = data as Section;
        UpdateSectionPrefabInfo(obj, section, true);
        obj.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            bool isChecked = obj.GetComponentInChildren<Section>().ToggleCheck();
            SetSectionChecked(section, isChecked);
            obj.GetComponentInChildren<Section>().SetChecked(isChecked);
            btnConfirm.GetComponentInChildren<Text>().text = ScriptLocalization.Get("Global/Update");
            btnConfirm.onClick.RemoveAllListeners();
            btnConfirm.onClick.AddListener(() =>
            {
                DoSetDoingSectionId();
            });
        });
        AnimationCrossSlideIn(obj, order);

    }

    private void AnimationCrossSlideIn(GameObject obj, int order)
    {
        // Rows slide in from alternating sides: odd orders from the right and even orders from the left.
        int slideFrom = ((order % 2) != 0) ? AnimationUtil.SLIDE_FROM_RIGHT : AnimationUtil.SLIDE_FROM_LEFT;
        AnimationUtil.Instance.SlideIn(obj, 100.0f, 0.30f, slideFrom);
    }

    /// <summary>
    /// Copies id, name, publisher, subject and bookVolume onto the row's Section component, since
    /// SetSectionChecked and ModifyAllSections read ids and check state from the container's
    /// Section components.
    /// </summary>
    private void UpdateSectionPrefabInfo(GameObject obj, Section section, bool isShowParentPath=false)
    {
        Text[] texts = obj.GetComponentsInChildren<Text>();
        foreach (Text text in texts)
        {
            if (text.name == "TextName")
            {
                text.text = section.name;
            }

            if (text.name == "TextParent")
            {
                // The parent path stays blank unless isShowParentPath is set, which only the
                // show-mode callback does.
                text.text = !isShowParentPath ? string.Empty : section.GetPublisherPath();
            }
        }

        Section sectionComponent = obj.GetComponentInChildren<Section>();
        sectionComponent.id = section.id;
        sectionComponent.name = section.name;
        sectionComponent.publisher = section.publisher;
        sectionComponent.subject = section.subject;
        sectionComponent.bookVolume = section.bookVolume;
    }

    /// <summary>
    /// Updates the working selection; in choose mode it then rescans the rows to pick which select
    /// button to show.
    /// </summary>
    private void SetSectionChecked(Section section, bool isChecked)
    {
        if (isChecked)
        {
            _choosedSectionIds.Add(section.id);
        }
        else if (!isChecked && _choosedSectionIds.Contains(section.id))
        {
            _choosedSectionIds.Remove(section.id);
        }

        // choosePage、全選、取消重複判斷
        if (_currentMode == MODE_SHOW_CHOOSED)
        {
            return;
        }

        bool isAlreadyChosedAll = true;
        bool isAlreadyDeChosedAll = true;
        // With every row checked, deselect-all shows; with none checked, or a mix, select-all
        // shows. For an empty container both flags stay true, so the first call hides select-all
        // and the second shows it again.
        Section[] sections = vListViewContainer.GetComponentsInChildren<Section>();
        foreach (Section s in sections)
        {
            if (s.GetChecked())
            {
                isAlreadyDeChosedAll = false;
            }
            if (!s.GetChecked())
            {
                isAlreadyChosedAll = false;
            }
        }

        if (isAlreadyChosedAll)
        {
            BtnChooseAllVisibility(false);
        }
        if (isAlreadyDeChosedAll)
        {
            BtnChooseAllVisibility(true);
        }
        if (!isAlreadyChosedAll && !isAlreadyDeChosedAll)
        {
            BtnChooseAllVisibility(true);
        }
    }

    /// <summary>
    /// Shows exactly one of the two buttons.
    /// </summary>
    private void BtnChooseAllVisibility(bool showSelectAll)
    {
        btnSelectAll.gameObject.SetActive(showSelectAll);
        btnDeSelectAll.gameObject.SetActive(!showSelectAll);
    }

    // 教材瀏覽模式下使用
    private void HideChooseAllSectionButton()
    {
        btnSelectAll.gameObject.SetActive(false);
        btnDeSelectAll.gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds or removes the id of each Section row in the container and sets its check, skipping
    /// rows already in the wanted state.
    /// </summary>
    private void ModifyAllSections(bool isSelectAll)
    {
        //防止連按二次
        if (isSelectAll && btnDeSelectAll.gameObject.activeInHierarchy)
        {
            // A visible button for the opposite action means this action was just applied, so a
            // second press is ignored.
            return;
        }
        else if (!isSelectAll && btnSelectAll.gameObject.activeInHierarchy)
        {
            return;
        }

        Section[] sections = vListViewContainer.GetComponentsInChildren<Section>();
        foreach (Section s in sections)
        {
            int id = s.id;

            //防止重複加入或移除
            if (isSelectAll && _choosedSectionIds.Contains(id))
            {
                continue;
            }
            else if (!isSelectAll && !_choosedSectionIds.Contains(id))
            {
                continue;
            }

            if (isSelectAll && !_choosedSectionIds.Contains(id))
            {
                // Stops at the limit: with 18 ids held and 5 unchecked rows, two are added and
                // checked, the third shows the tip and the rest stay unchecked.
                if (_choosedSectionIds.Count + 1 > LIMIT_MAX_SECTION)
                {
                    ModalFactory.Instance.ShowTip(ScriptLocalization.Get("ContentChoose/Tip/OverLimitMaxSection"));
                    break;
                }

                _choosedSectionIds.Add(id);
            }
            if (!isSelectAll && _choosedSectionIds.Contains(id))
            {
                _choosedSectionIds.Remove(id);
            }

            s.SetChecked(isSelectAll);
        }

        // Swaps the visible button once the loop ends, including when it stopped at the limit.
        if (isSelectAll)
        {
            BtnChooseAllVisibility(false);
        }
        else
        {
            BtnChooseAllVisibility(true);
        }
    }

}
