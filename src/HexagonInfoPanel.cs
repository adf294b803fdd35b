/*
 * Drives the bottom info panel for a selected map hexagon. ShowHexagonInfo fills the bars, level,
 * owner, attack/train sprite and monster buttons, then slides the panel up. The attack button
 * shows a loading modal and refreshes the selection. It then trains on the player's own land or
 * attacks someone else's, and AttackManager's stored result picks the question screen or a
 * message. panelStatus is set by both slide methods, so a new slide is blocked while one runs.
 * Returning correctly from a question hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using RSG;
using Valderix.Exceptions;
using System;
using Valderix.AnalyticsEvents;
using I2.Loc;

public class HexagonInfoPanel : Singleton<HexagonInfoPanel>
{
	public Button btnAttack;
	public Button btnBackpack;
	public Button btnMessage;
	public ValueBar expBar;
	public ValueBar hpBar;
	public Text landLevel;
	public Text landOwner;
	public Button[] btnMonsters;

	public Sprite btnAttackSprite;
	public Sprite btnCannotAttackSprite;
	public Sprite btnTrainSprite;
	public Sprite btnCannotTrainSprite;

	public BackpackPanel backpackPanel;
	public GameObject hintModalTrain;

	public float panelSlideSecond = 0.2f;
	private PANEL_STATUS panelStatus;
	private RectTransform _panelRectTransform;
	/// <summary>
	/// The hexagon last passed to ShowHexagonInfo; button handlers read it when clicked, so they
	/// act on the most recently shown hexagon.
	/// </summary>
	private Hexagon _infoHexagon;

	public enum PANEL_STATUS
	{
		HIDDEN,
		SHOWN,
		SLIDING
	}

	/// <summary>
	/// Sets anchored y to minus the panel height, so a 300-unit panel starts at y = -300 and is
	/// HIDDEN. Both slide methods return early until this has set _panelRectTransform.
	/// </summary>
	private void initPanelPosition()
	{
		_panelRectTransform = (RectTransform)transform;
		Vector2 accurateLocalPosition = _panelRectTransform.anchoredPosition;
		accurateLocalPosition.y = -_panelRectTransform.rect.height;

		_panelRectTransform.anchoredPosition = accurateLocalPosition;
		panelStatus = PANEL_STATUS.HIDDEN;
	}

	private void addListeners()
	{
		addBackToMapListeners();
		addBtnAttackListener();
		addBtnMonsterListener();
		addBtnBackpackListener();
		addBtnMessageListener();
	}

	private void Start()
	{
		initPanelPosition();
		addListeners();
	}

	public void ShowHexagonInfo(Hexagon hexagon)
	{
		if (hexagon == null)
		{
			return;
		}

		_infoHexagon = hexagon;
		HexInfo hexInfo = _infoHexagon.hexInfo;
		HexData hexData = _infoHexagon.hexData;

		// Without HexInfo nothing on the panel changes, though _infoHexagon is already replaced.
		if (hexInfo != null)
		{
			// When foreign land cannot be fought, MapManager refreshes the map while the panel
			// still shows the current values.
			if (!hexData.isMine && hexInfo.canFight == false)
			{
				Singleton<MapManager>.Instance.RefreshMap();
			}

			if (expBar != null)
			{
				expBar.UpdateValueBar(hexInfo.currentExp, hexInfo.maxExp);
			}

			if (hpBar != null)
			{
				hpBar.UpdateValueBar(hexInfo.currentHp, hexInfo.maxHp);
			}

			if (landLevel != null)
			{
				landLevel.text = hexInfo.level.ToString();
			}

			if (landOwner != null)
			{
				landOwner.text = hexInfo.isWild ? I2.Loc.ScriptLocalization.Map.Wild : hexInfo.ownerNickname;
			}

			if (btnAttack != null)
			{
				// On the player's own land the button means train; the train hint stays up until
				// ConfirmKnowHowToTrain stores the preference.
				if (hexData.isMine)
				{
					hintModalTrain.SetActive(!PreferenceManager.IsKnowLandCanTrain);
					btnAttack.image.sprite = hexInfo.canTrain ? btnTrainSprite : btnCannotTrainSprite;
				}
				else
				{
					btnAttack.image.sprite = hexInfo.canFight ? btnAttackSprite : btnCannotAttackSprite;
				}
			}

			showMonsters(hexInfo.monsterIDs.Count);
			showHexagonInfoPanel();
		}
	}

	public void HideHexagonInfoPanel()
	{
		if (_panelRectTransform == null)
		{
			return;
		}
		if (panelStatus == PANEL_STATUS.HIDDEN || panelStatus == PANEL_STATUS.SLIDING)
		{
			return;
		}

		panelStatus = PANEL_STATUS.SLIDING;
		Singleton<EffectUtil>.Instance
			.SlideDisplacement(_panelRectTransform, _panelRectTransform.rect.height, panelSlideSecond)
			.Then(() =>
			{
				panelStatus = PANEL_STATUS.HIDDEN;
			});

		if (backpackPanel != null)
		{
			backpackPanel.Hide();
		}
	}

	public void HideHintModalTrain()
	{
		Singleton<TimerUtil>.Instance.WaitFor(0.1f).Then(() =>
		{
			hintModalTrain.SetActive(false);
		});
	}

	public void ConfirmKnowHowToTrain()
	{
		HideHintModalTrain();
		PreferenceManager.IsKnowLandCanTrain = true;
	}

	private void addBtnBackpackListener()
	{
		btnBackpack.onClick.AddListener(() =>
		{
			Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickBackpack());
			backpackPanel.backpackFrame.ShowItemFrame();
		});
	}

	private void addBtnMessageListener()
	{
		btnMessage.onClick.AddListener(() =>
		{
			Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickMessage());
		});
	}

	private void addBtnMonsterListener()
	{
		// Every monster button shares this handler, which shows the land-has-monster message when
		// the hexagon's isSelf is false.
		foreach (Button btn in btnMonsters)
		{
			btn.onClick.AddListener(() =>
			{
				if (_infoHexagon.isSelf == false)
				{
					Singleton<ModalFactory>.Instance.ShowMessage(I2.Loc.ScriptLocalization.Get("Map/Tip/LandHasMonster"));
				}
				Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickMonster());
			});
		}
	}

	private void addBtnAttackListener()
	{
		if (btnAttack != null)
		{
			btnAttack.onClick.AddListener(() =>
			{
				if (_infoHexagon == null) { return; }
				if (_infoHexagon.hexData.isFighting)
				{
					Singleton<ModalFactory>.Instance.ShowMessage(I2.Loc.ScriptLocalization.Get("Map/Tip/LandIsFighting"));
					return;
				}
				// Each path below hides this loading modal: the null checks, the train and attack
				// handlers, and the Catch.
				Singleton<ModalFactory>.Instance.ShowLoadingModal(ModalFactory.HasBackground.Yes, string.Empty);
				// The hexagon's info and data are read again after Refresh resolves, and the click
				// is dropped if any of them is null by then.
				Singleton<HexagonSelectManager>.Instance.Refresh().
				Then(() =>
				{
					if (_infoHexagon == null) { Singleton<ModalFactory>.Instance.HideLoadingModal(); return; }
					HexInfo hexInfo = _infoHexagon.hexInfo;
					HexData hexData = _infoHexagon.hexData;
					if (hexInfo == null || hexData == null)
					{
						Singleton<ModalFactory>.Instance.HideLoadingModal();
						return;
					}
					int hexagonX = Convert.ToInt32(_infoHexagon.hexCoord.hx);
					int hexagonY = Convert.ToInt32(_infoHexagon.hexCoord.hy);

					if (hexData.isMine)
					{
						handleLandTraing(hexagonX, hexagonY, hexInfo);
					}
					else
					{
						handleLandAttack(hexagonX, hexagonY, hexInfo);
					}
				})
				.Catch((Exception err) =>
				{
					Singleton<ModalFactory>.Instance.HideLoadingModal();
				});
			});
		}
	}

	/// <summary>
	/// When training is allowed, DoTrain runs and parseTryAttackResult decides what follows;
	/// otherwise cantTrainMessage is shown.
	/// </summary>
	private void handleLandTraing(int hexagonX, int hexagonY, HexInfo hexInfo)
	{
		Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickTrain());
		if (hexInfo.canTrain)
		{
			Singleton<AttackManager>.Instance.DoTrain(hexagonX, hexagonY)
				.Then(() =>
				{
					parseTryAttackResult();
				})
				.Catch ((Exception err) =>
				{
					showTryAttackFailedReason(err);
				});
		}
		else
		{
			showBattleFailReason(hexInfo.cantTrainMessage);
		}
	}

	/// <summary>
	/// An attack first requires PreferenceManager.HasDoingQset; without it a tip is shown whose
	/// callback switches to the content-choose screen.
	/// </summary>
	private void handleLandAttack(int hexagonX, int hexagonY, HexInfo hexInfo)
	{
		Singleton<AnalyticsManager>.Instance.Log(HexagonMapEvents.ClickAttack());
		if (PreferenceManager.HasDoingQset == false)
		{
			Singleton<ModalFactory>.Instance.HideLoadingModal();
			Singleton<ModalFactory>.Instance.ShowTip(I2.Loc.ScriptLocalization.Get("Map/Tip/ChooseContentFirst"), () =>
			{
				Singleton<ScenesController>.Instance.SwitchScreen("HexagonMap", "ContentChoose");
			});
			return;
		}
		if (hexInfo.canFight)
		{
			// Only the first listed monster ID is sent, or -1 when none is listed; IDs [7, 3] send
			// 7.
			int monsterId = hexInfo.monsterIDs.Count <= 0 ? -1 : hexInfo.monsterIDs[0];
			Singleton<AttackManager>.Instance.DoAttack(hexagonX, hexagonY, monsterId)
				.Then(() =>
				{
					parseTryAttackResult();
				})
				.Catch((Exception err) =>
				{
					showTryAttackFailedReason(err);
				});
		} else
		{
			showBattleFailReason(hexInfo.cantFightMessage);
		}
	}

	private void showBattleFailReason(string reason)
	{
		Singleton<ModalFactory>.Instance.HideLoadingModal();
		Singleton<ModalFactory>.Instance.ShowMessage(reason);
	}

	private void showTryAttackFailedReason(Exception err)
	{
		Singleton<ModalFactory>.Instance.HideLoadingModal();
		// A QTypeNotSupportedException also starts DoGiveUp and then a map refresh, but the error
		// message is shown at once without waiting for them.
		if (err is QTypeNotSupportedException)
		{
			Singleton<AttackManager>.Instance.DoGiveUp()
				.Then(() =>
				{
					return Singleton<MapManager>.Instance.RefreshMap();
				});
		}
		Singleton<ModalFactory>.Instance.ShowMessage(err.Message);
	}

	private void addBackToMapListeners()
	{
		QuestionView.BackToMapCorrect += onBackToMapCorrect;
	}

	private void onBackToMapCorrect()
	{
		HideHexagonInfoPanel();
	}

	/// <summary>
	/// Shows the first monsterCount buttons and hides the rest; two monsters and three buttons show
	/// buttons 0 and 1. With no buttons, or more monsters than buttons, the earlier visibility is
	/// left as it is.
	/// </summary>
	private void showMonsters(int monsterCount)
	{
		if (btnMonsters.Length <= 0 || monsterCount > btnMonsters.Length)
		{
			return;
		}

		foreach (Button btn in btnMonsters)
		{
			btn.gameObject.SetActive(false);
		}

		for (int i = 0; i < monsterCount; i ++)
		{
			btnMonsters[i].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Reads the result AttackManager stored from the last DoTrain or DoAttack. OK opens the
	/// question screen, the quota cases show messages, any other value shows nothing, and the
	/// loading modal is closed in every case.
	/// </summary>
	private void parseTryAttackResult()
	{
		TryAttackResult tryAttackResult = Singleton<AttackManager>.Instance.GetTryAttackResult();
		switch(tryAttackResult.Result)
		{
			case TryAttackResult.RESULT_OK:
				Singleton<ScenesController>.Instance.SwitchScreen("HexagonMap", "AnswerQuestion");
				break;
			case TryAttackResult.RESULT_NO_QUOTA:
				Singleton<ModalFactory>.Instance.ShowMessage(I2.Loc.ScriptLocalization.Get("Map/Tip/NoQuota"));
				break;
			case TryAttackResult.RESULT_NO_ENOUGH_Q:
				Singleton<ModalFactory>.Instance.ShowMessage(I2.Loc.ScriptLocalization.Get("Map/Tip/NoEnoughQ"));
				break;
		}
		Singleton<ModalFactory>.Instance.HideLoadingModal();
	}

	private void showHexagonInfoPanel()
	{
		if (_panelRectTransform == null)
		{
			return;
		}
		// This guard matches the one in HideHexagonInfoPanel, and the status becomes SHOWN only
		// when the slide promise resolves.
		if (panelStatus == PANEL_STATUS.SHOWN || panelStatus == PANEL_STATUS.SLIDING)
		{
			return;
		}

		panelStatus = PANEL_STATUS.SLIDING;
		Singleton<EffectUtil>.Instance
			.SlideDisplacement(_panelRectTransform, _panelRectTransform.rect.height, panelSlideSecond, false, true)
			.Then(() =>
			{
				panelStatus = PANEL_STATUS.SHOWN;
			});
	}
}
