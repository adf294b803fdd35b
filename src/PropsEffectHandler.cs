/*
 * Plays prop-use effects through the modal named ModalPropsEffect, which is found in
 * ModalFactory's modal list and cached. LoadUsingAnimation shows the effect, waits the number of
 * seconds the modal reports, then closes it. When no such modal exists, it resolves at once.
 * AfterUsingAnimation resolves after a 0.3 s wait.
 */
using UnityEngine;
using RSG;
using System;
using System.Linq;

public class PropsEffectHandler : Singleton<PropsEffectHandler> {
	
	private const string MODAL_NAME_PROPS_EFFECT = "ModalPropsEffect";

	private ModalPropsEffect modalEffect = null;
	private string[] MONSTER_NAMES = new string[]{"A", "B", "C"};
	private string[] ADD_AP_NAMES = new string[]{ "add_ap1", "add_ap2", "add_ap3" };
	private string[] FERTILIZER_NAMES = new string[]{ "fertilizer1", "fertilizer2", "fertilizer3" };

	public void ForceClose() {
		if (getEffectModal() != null) {
			getEffectModal().Close();
		}
	}

	public IPromise AfterUsingAnimation(Monster monster, Hexagon placeHexagon = null, Hexagon targetHexagon = null) {
		return Singleton<TimerUtil>.Instance.WaitFor(0.3f).Then(() => {
			string propsName = monster.name;
			if (MONSTER_NAMES.Any(n => propsName.Contains(n))) {
			} else if (ADD_AP_NAMES.Any(n => propsName.Contains(n))) {
			} else if (FERTILIZER_NAMES.Any(n => propsName.Contains(n))) {
			}
		});
	}

	public IPromise LoadUsingAnimation(Monster monster, Hexagon targetHexagon) {
		// Starting from a resolved promise moves the modal lookup into the chain, so an exception
		// from ShowEffect rejects the returned promise instead of throwing to the caller.
		return Promise.Resolved().Then(() => {
			if (getEffectModal() == null) {
				return Promise.Resolved();
			}
			return getEffectModal().ShowEffect(monster, targetHexagon)
				.Then ((int animationSeconds) => {
					return Singleton<TimerUtil>.Instance.WaitFor(animationSeconds).Then(() => {
						getEffectModal().Close();
					});
                });
		});
	}

	/// <summary>
	/// Blinks the hexagon by alternating unhighlight and highlight with 0.2 s waits and ends
	/// highlighted; the chain is not returned, so no caller can wait on it.
	/// </summary>
	private void moveUpAndDown(Hexagon hexagon) {
		Promise.Resolved().Then(() => {
			return hexagon.UnhighlightHexagon();
		}).Then (() => {
			return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
		}).Then (() => {
			return hexagon.HighlightHexagon();
		}).Then (() => {
			return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
		}).Then (() => {
			return hexagon.UnhighlightHexagon();
		}).Then (() => {
			return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
		}).Then (() => {
			return hexagon.HighlightHexagon();
		}).Then (() => {
			return hexagon.UnhighlightHexagon();
		}).Then (() => {
			return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
		}).Then (() => {
			return hexagon.HighlightHexagon();
		}).Then (() => {
			return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
		}).Then (() => {
			return hexagon.UnhighlightHexagon();
		}).Then (() => {
			return Singleton<TimerUtil>.Instance.WaitFor(0.2f);
		}).Then (() => {
			return hexagon.HighlightHexagon();
		});
	}

	/// <summary>
	/// Returns the cached modal or searches by GameObject name. Any exception, such as a same-named
	/// modal that is not a ModalPropsEffect, is logged and yields null. A miss is not cached, so
	/// the next call searches again.
	/// </summary>
	private ModalPropsEffect getEffectModal() {
		try {
			if (modalEffect != null) {
				return modalEffect;
			}
			foreach (Modal modal in Singleton<ModalFactory>.Instance.modals) {
				if (modal.name == MODAL_NAME_PROPS_EFFECT) {
					modalEffect = (ModalPropsEffect)modal;
					return modalEffect;
				}
			}
		} catch (Exception err) {
			Debug.LogError ("getPropsEffectModal:" + err.Message);
		}
		return null;
	}
}
