/*
 * Shows one ranking row and lets a tap on it switch between the player's nickname and their
 * number. SetRank fills the texts and starts in nickname mode. The click handler wired in Start
 * flips the mode through Show, and it does nothing until a mode has been set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
	public const int MODE_UNKNOWN = -1;

	public const int MODE_NICKNAME = 0;

	public const int MODE_NUMBER = 1;

	public Text textOrder;

	public Text textNickname;

	public Text textNumber;

	public Button btnRankItem;

	public float fadeSeconds = 0.2f;

	private int _currentMode = MODE_UNKNOWN;

	public void SetRank(Rank rank)
	{
		// A null rank leaves the row unchanged, and any text field left unassigned is skipped.
		if (rank == null)
		{
			return;
		}
		if (this.textOrder != null)
		{
			this.textOrder.text = rank.rank.ToString();
		}
		if (this.textNickname != null)
		{
			this.textNickname.text = rank.nickname;
		}
		if (this.textNumber != null)
		{
			this.textNumber.text = rank.number.ToString();
		}
		this.Show(MODE_NICKNAME);
	}

	/// <summary>
	/// Modes other than MODE_NUMBER and MODE_NICKNAME change no visibility but are still stored as
	/// the current mode.
	/// </summary>
	public void Show(int mode)
	{
		if (mode == MODE_NUMBER)
		{
			this.textNickname.gameObject.SetActive(false);
			this.textNumber.gameObject.SetActive(true);
		}
		else if (mode == MODE_NICKNAME)
		{
			this.textNickname.gameObject.SetActive(true);
			this.textNumber.gameObject.SetActive(false);
		}
		this._currentMode = mode;
	}

	public void AddRankItemClickedListener(UnityAction callback)
	{
		if (this.btnRankItem != null)
		{
			this.btnRankItem.onClick.AddListener(callback);
		}
	}

	private void onRankItemClicked()
	{
		if (this._currentMode == MODE_UNKNOWN)
		{
			return;
		}
		int mode = ((this._currentMode != MODE_NICKNAME) ? MODE_NICKNAME : MODE_NUMBER);
		this.Show(mode);
	}

	private void Start()
	{
		this.AddRankItemClickedListener(onRankItemClicked);
	}
}
