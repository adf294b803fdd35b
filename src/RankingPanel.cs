/*
 * Builds a slide-down ranking panel that keeps one list block for every pair of rank type and
 * scope, showing one at a time beneath a fixed control block. Start creates all the blocks. Each
 * slide-in fills every list from RankingDataManager's current rank group, shows the
 * territory/world view and then hides the loading modal, and slide-out clears the lists again. The
 * type toggles, the world/self toggle and the rank-group drop-down all go through showRankingList,
 * which either fits the content outright or swaps the ranking slot with a slide effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valderix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RankingPanel : SlideDownPanel
{
	/// <summary>
	/// Slots in _contentBlocks: the control block stays at 0, and the visible ranking block
	/// occupies 1.
	/// </summary>
	private const int BLOCK_CONTROL_IDX = 0;

	private const int BLOCK_RANKING_IDX = 1;

	public Toggle toggleTerritoryRank;

	public Toggle toggleAnswerRank;

	public Toggle toggleWorldSelfRank;

	public DropDownList dropDownList;

	public ScrollContentFitter scrollContentFitter;

	private RectTransform[] _contentBlocks;

	public GameObject blockControl;

	private RectTransform _blockControlRect;

	private GameObject _blockRankingPrefab;

	/// <summary>
	/// One block and one list view per type/scope pair, at the positions getListIndex computes;
	/// both lists are filled together, so one index refers to the same block in each.
	/// </summary>
	private List<RectTransform> _blockRankingRectList;

	private List<ListViewSimple> _listViewRankingList;

	private RankingDataManager.RANK_TYPE _currentRankType;

	private RankGroup.RANK_SCOPE _currentRankScope;

	/// <summary>
	/// Top and bottom padding, as fractions, passed to FitContentBlocks.
	/// </summary>
	private float contentPaddingTopPercent = 0.075f;

	private float contentPaddingBottomPercent = 0.075f;

	private void setCurrentRankView(RankingDataManager.RANK_TYPE rankType, RankGroup.RANK_SCOPE rankScope)
	{
		this._currentRankType = rankType;
		this._currentRankScope = rankScope;
	}

	private int getListIndex(RankingDataManager.RANK_TYPE rankType, RankGroup.RANK_SCOPE rankScope)
	{
		return (int)rankType * RankingDataManager.rankTypeNum + (int)rankScope;
	}

	private void initRankingPanel()
	{
		this._blockControlRect = this.blockControl.GetComponent<RectTransform>();
		if (this._blockRankingRectList == null)
		{
			this._blockRankingRectList = new List<RectTransform>();
		}
		if (this._listViewRankingList == null)
		{
			this._listViewRankingList = new List<ListViewSimple>();
		}
		// Creates rankTypeNum times rankScopeNum blocks in index order, each under the scroll
		// content, before any list is filled; the starting view is territory/world.
		for (int i = 0; i < RankingDataManager.rankTypeNum * RankGroup.rankScopeNum; i++)
		{
			GameObject blockRanking = this.initBlockRanking();
			this._blockRankingRectList.Add(blockRanking.transform as RectTransform);
			this._listViewRankingList.Add(this.initListViewRanking(blockRanking));
		}
		this.setCurrentRankView(RankingDataManager.RANK_TYPE.TERRITORY, RankGroup.RANK_SCOPE.WORLD);
		this._contentBlocks = new RectTransform[2]
		{
			this._blockControlRect,
			this._blockRankingRectList[this.getListIndex(this._currentRankType, this._currentRankScope)]
		};
	}

	private GameObject initBlockRanking()
	{
		// The prefab is loaded on first use and reused for every later block.
		if (this._blockRankingPrefab == null)
		{
			this._blockRankingPrefab = Resources.Load("Prefabs/Map/Ranking/BlockRanks") as GameObject;
		}
		GameObject blockRanking = Instantiate(this._blockRankingPrefab, this._blockRankingPrefab.transform.position, this._blockRankingPrefab.transform.rotation);
		// Passing false keeps the block's local layout values rather than its world position when
		// it is reparented.
		blockRanking.transform.SetParent(scrollContentFitter.gameObject.transform, false);
		return blockRanking;
	}

	private ListViewSimple initListViewRanking(GameObject blockRanking)
	{
		ListViewSimple listViewRanking = blockRanking.GetComponent<ListViewSimple>();
		listViewRanking.InitProperties();
		return listViewRanking;
	}

	private void createRankingViews()
	{
		// Fills every type/scope list from the current rank group, not only the visible one, so
		// later toggles switch without reloading.
		foreach (RankingDataManager.RANK_TYPE rankType in Enum.GetValues(typeof(RankingDataManager.RANK_TYPE)))
		{
			RankGroup currentRankGroup = Singleton<RankingDataManager>.Instance.GetCurrentRankGroup(rankType);
			foreach (RankGroup.RANK_SCOPE rankScope in Enum.GetValues(typeof(RankGroup.RANK_SCOPE)))
			{
				this.addRanks(this._listViewRankingList[this.getListIndex(rankType, rankScope)], currentRankGroup.GetRanks(rankScope));
			}
		}
		// The init path activates only the current block and refits the content with no slide
		// effect; setToggle then brings the toggles in line with it.
		this.showRankingList(this._currentRankType, this._currentRankScope, true);
		this.setToggle(this._currentRankType, this._currentRankScope);
	}

	private void showRanking(RankingDataManager.RANK_TYPE rankType, RankGroup.RANK_SCOPE rankScope, bool isReset)
	{
		// Always takes the init path, so the block is refitted even when it is already current;
		// isReset only decides whether the toggles are synced.
		this.showRankingList(rankType, rankScope, true);
		if (isReset)
		{
			this.setToggle(rankType, rankScope);
		}
	}

	private void addRanks(ListViewSimple listViewRanking, List<Rank> rankList)
	{
		if (listViewRanking == null)
		{
			return;
		}
		// Clearing first means a refill after a rank-group change replaces the rows instead of
		// appending to them; an empty rank list leaves the list empty.
		listViewRanking.ClearList();
		if (rankList.Count == 0)
		{
			return;
		}
		// The added-event is set before any row is added, so each created row passes through
		// onRankAdded.
		listViewRanking.SetOnAddedEvent(onRankAdded);
		foreach (Rank rank in rankList)
        {
            listViewRanking.AddToList(getPrefabNameFromRank(rank), rank);
        }
	}

	private string getPrefabNameFromRank(Rank rank)
	{
		string prefabName = "Prefabs/Map/Ranking/Rank";
		// Ranks 1 to 3 get their own prefabs, even for the current user. Below that, the row's
		// gc_id is compared with the current user's, so the current user at rank 5 loads
		// Prefabs/Map/Ranking/RankSelf and anyone else loads RankGeneral.
		switch (rank.rank)
		{
		case 1:
			prefabName += "No1";
			break;
		case 2:
			prefabName += "No2";
			break;
		case 3:
			prefabName += "No3";
			break;
		default:
			if (rank.gc_id == Singleton<UserManager>.Instance.CurrentGc().id)
			{
				prefabName += "Self";
			}
			else
			{
				prefabName += "General";
			}
			break;
		}
		return prefabName;
	}

	private void onRankAdded(GameObject gameObject, object data, int order)
	{
		Rank rank = data as Rank;
		RankItem rankItem = gameObject.GetComponent<RankItem>();
		rankItem.SetRank(rank);
		// Adds an analytics log alongside the nickname/number switch that the row wires up for
		// itself in its Start.
		rankItem.AddRankItemClickedListener(delegate
		{
			Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.RankingEvents.ClickRank());
		});
	}

	private void showRankingList(RankingDataManager.RANK_TYPE rankType, RankGroup.RANK_SCOPE rankScope, bool isInit = false)
	{
		if (isInit)
		{
			foreach (RankingDataManager.RANK_TYPE type in Enum.GetValues(typeof(RankingDataManager.RANK_TYPE)))
			{
				foreach (RankGroup.RANK_SCOPE scope in Enum.GetValues(typeof(RankGroup.RANK_SCOPE)))
				{
					if (type == rankType && scope == rankScope)
					{
						this._blockRankingRectList[this.getListIndex(type, scope)].gameObject.SetActive(true);
					}
					else
					{
						this._blockRankingRectList[this.getListIndex(type, scope)].gameObject.SetActive(false);
					}
				}
			}
			this.setCurrentRankView(rankType, rankScope);
			// The chosen block replaces whatever occupied the ranking slot, and the fitter lays
			// out both blocks with the panel's padding.
			this._contentBlocks[BLOCK_RANKING_IDX] = this._blockRankingRectList[this.getListIndex(rankType, rankScope)];
			this.scrollContentFitter.FitContentBlocks(this._contentBlocks, this.contentPaddingTopPercent, this.contentPaddingBottomPercent);
		}
		else
		{
			// Re-selecting the view already shown does nothing, which also absorbs toggle events
			// raised by setToggle.
			if (this._currentRankType == rankType && this._currentRankScope == rankScope)
			{
				return;
			}
			// The effect is chosen before the current view is updated, because getSwitchEffect
			// compares the new scope against the stored one.
			ScrollContentFitter.ReplaceEffect switchEffect = this.getSwitchEffect(rankType, rankScope);
			this.setCurrentRankView(rankType, rankScope);
			this.scrollContentFitter.ReplaceContentBlock(this._contentBlocks, this._blockRankingRectList[this.getListIndex(rankType, rankScope)], BLOCK_RANKING_IDX, switchEffect);
		}
	}

	private ScrollContentFitter.ReplaceEffect getSwitchEffect(RankingDataManager.RANK_TYPE newRankType, RankGroup.RANK_SCOPE newRankScope)
	{
		ScrollContentFitter.ReplaceEffect result;
		// A scope change slides in from the bottom; with the same scope, moving to territory
		// slides from the left and moving to any other type slides from the right.
		if (this._currentRankScope != newRankScope)
		{
			result = ScrollContentFitter.ReplaceEffect.SLIDE_FROM_BOTTOM;
		}
		else if (newRankType == RankingDataManager.RANK_TYPE.TERRITORY)
		{
			result = ScrollContentFitter.ReplaceEffect.SLIDE_FROM_LEFT;
		}
		else
		{
			result = ScrollContentFitter.ReplaceEffect.SLIDE_FROM_RIGHT;
		}
		return result;
	}

	private void addToggleListeners()
	{
		toggleTerritoryRank.onValueChanged.AddListener(onToggleTerritoryValueChanged);
		toggleAnswerRank.onValueChanged.AddListener(onToggleAnswerValueChanged);
		toggleWorldSelfRank.onValueChanged.AddListener(onToggleWorldSelfValueChanged);
	}

	private void setToggle(RankingDataManager.RANK_TYPE rankType, RankGroup.RANK_SCOPE rankScope)
	{
		// Setting isOn raises onValueChanged when the value actually changes, so the toggle
		// handlers run here. They reach showRankingList with the view that was just made current
		// and return early, though their analytics logs can still fire.
		bool isWorld = rankScope == RankGroup.RANK_SCOPE.WORLD;
		bool isTerritory = rankType == RankingDataManager.RANK_TYPE.TERRITORY;
		this.toggleTerritoryRank.isOn = isTerritory;
		this.toggleAnswerRank.isOn = !isTerritory;
		this.toggleWorldSelfRank.isOn = isWorld;
	}

	private void onToggleTerritoryValueChanged(bool value)
	{
		// A false value is ignored, so only the newly selected type is shown, keeping the current
		// scope.
		if (value)
		{
			this.showRankingList(RankingDataManager.RANK_TYPE.TERRITORY, this._currentRankScope, false);
			Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.RankingEvents.ClickTerritoryRanking());
		}
	}

	private void onToggleAnswerValueChanged(bool value)
	{
		if (value)
		{
			this.showRankingList(RankingDataManager.RANK_TYPE.ANSWER, this._currentRankScope, false);
			Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.RankingEvents.ClickAnswerRanking());
		}
	}

	private void onToggleWorldSelfValueChanged(bool value)
	{
		if (value)
		{
			Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.RankingEvents.ClickTopPlayers());
		}
		else
		{
			Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.RankingEvents.ClickShowMyRank());
		}
		// Unlike the type toggles, this one acts on both states: on shows the world scope and off
		// shows the self scope, keeping the current type.
		RankGroup.RANK_SCOPE rankScope = ((!value) ? RankGroup.RANK_SCOPE.SELF : RankGroup.RANK_SCOPE.WORLD);
		this.showRankingList(this._currentRankType, rankScope, false);
	}

	private void initRankGroupDropDownList()
	{
		this.addRankGroupDropDownListListeners();
	}

	private void addRankGroupDropDownListListeners()
	{
		if (this.dropDownList != null)
		{
			this.dropDownList.SetOnSelectedChangeEvent(onDropDownListSelectedChanged);
			this.dropDownList.AddBtnOpenMenuListener(delegate
			{
				Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.RankingEvents.ClickClassDropDownTriangle());
			});
			this.dropDownList.AddBtnSelectedListener(delegate
			{
				Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.RankingEvents.ClickClassDropDown());
			});
			this.dropDownList.AddBtnConfirmListener(delegate
			{
				Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.RankingEvents.ClickClassMenuConfirm());
			});
			this.dropDownList.AddBtnBackListener(delegate
			{
				Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.RankingEvents.ClickClassMenuBack());
			});
		}
	}

	private void createRankGroupDropDownListItems()
	{
		if (this.dropDownList != null)
		{
			this.dropDownList.CreateDropDownList(Singleton<RankingDataManager>.Instance.GetRankGroupsNameList().Cast<object>().ToList(), Singleton<RankingDataManager>.Instance.currentRankGroupName, "Prefabs/GUI/DropDownList/DropDownMenuItem");
		}
	}

	private void onDropDownListSelectedChanged(object selectedObj)
	{
		Singleton<AnalyticsManager>.Instance.Log(Valderix.AnalyticsEvents.RankingEvents.ChangeClass());
		string rankGroupName = selectedObj as string;
		// After the group changes, every list is rebuilt from it and the current type and scope
		// stay shown.
		Singleton<RankingDataManager>.Instance.SelectRankGroup(rankGroupName);
		this.createRankingViews();
		this.showRanking(this._currentRankType, this._currentRankScope, false);
	}

	private void Start()
	{
		// initRankingPanel must run before any list is filled or any toggle fires, since both
		// index _blockRankingRectList and _listViewRankingList.
		this.init();
		this.initRankingPanel();
		this.addToggleListeners();
		this.initRankGroupDropDownList();
	}

	/// <summary>
	/// The scroll content stays hidden under a loading modal until onPanelSlidedIn has built the
	/// lists.
	/// </summary>
	protected override void beforePanelSlidedIn()
	{
		Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes, string.Empty);
		this.scrollContentFitter.gameObject.SetActive(false);
	}

	protected override void onPanelSlidedIn()
	{
		// The work is put into a resolved promise, so the loading modal is hidden only after the
		// lists are built; an exception thrown while building hides it and shows the error.
		RSG.Promise.Resolved().Then(delegate
		{
			this.createRankingViews();
			this.createRankGroupDropDownListItems();
			// Each slide-in returns to territory/world and resets the toggles, whatever was shown
			// before.
			this.showRanking(RankingDataManager.RANK_TYPE.TERRITORY, RankGroup.RANK_SCOPE.WORLD, true);
			this.scrollContentFitter.gameObject.SetActive(true);
		}).Then(delegate
		{
			Singleton<ModalFactory>.Instance.HideLoadingModal();
		}).Catch(delegate(Exception err)
		{
			Singleton<ModalFactory>.Instance.HideLoadingModal();
			Singleton<ModalFactory>.Instance.ShowMessage(err.Message);
		});
	}

	protected override void panelSlideOut()
	{
		base.panelSlideOut();
		if (this.dropDownList != null)
		{
			this.dropDownList.Hide();
		}
		// Emptying every list on slide-out means the next slide-in rebuilds the rows from the data
		// manager again.
		foreach (ListViewSimple listViewRanking in this._listViewRankingList)
		{
			listViewRanking.ClearList();
		}
	}
}
