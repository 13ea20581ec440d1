/*
 * Draws one booster spell button: its icon, the number the player owns or its ruby price, and a
 * panel that fades in while the spell can't be used. Live buttons are kept in the static
 * boosterButtons list, which the static helpers search by spell so other code can refresh one
 * button or all of them. A refresh runs SetSpell, which asks GlobalLogic whether the spell is
 * available and passes that to SetEnabled. DrawButton then redraws everything and starts a fade
 * only when the enabled state flipped. Clicking an enabled button opens the buy popup for its
 * spell.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BoosterButton : MonoBehaviour {
	public UISprite icon;
	public UILabel countLabel;
	public UISprite countPanel;
	public UILabel priceLabel;
	public GameObject pricePanel;
	public UIWidget timeoutPanel;
	public SpellKind spell;
	private TweenAlpha alphaTween;
	private UIButtonScale scaleTween;
	public GameObject plusPanel;
	/// <summary>
	/// Starts true, so a first refresh of an available spell counts as unchanged and plays no fade.
	/// </summary>
	bool enabledButton = true;
	public static float AlphaTweenDuration = 0.5f;

	public static List<BoosterButton> boosterButtons = new List<BoosterButton>();

	void Awake()
	{
		boosterButtons.Add(this);
		scaleTween = gameObject.GetComponent<UIButtonScale> ();
	}

	void Start()
	{
		// Extra-moves and extra-time buttons hide and leave the list when the level has no such
		// limit, so later refreshes skip them.
		if (spell == SpellKind.AddMoves && !The.level.IsMoveLimit)
		{
			NGUITools.SetActive(gameObject, false);
			boosterButtons.Remove(this);
			return;
		}
		if (spell == SpellKind.AddTime && !The.level.IsTimeLimit)
		{
			NGUITools.SetActive(gameObject, false);
			boosterButtons.Remove(this);
			return;
		}

		SetSpell();
	}

	void OnDestroy()
	{
		boosterButtons.Remove(this);
	}

    #region Methods

    /// <summary>
    /// Returns the first registered button for the spell, or null when none is registered.
    /// </summary>
    static internal BoosterButton GetBoosterButton(SpellKind spell)
	{
		foreach (var button in boosterButtons) 
		{
			if (button.spell == spell) 
			{
				return button;
			}
		}
		return null;
	}

	static internal void UpdateBoosterButton(SpellKind spell)
	{
		var button = BoosterButton.GetBoosterButton(spell);
		if(button != null)
			button.SetSpell();
	}

	static internal void UpdateAllBoosterButtons()
	{
		foreach (var button in boosterButtons) 
		{
			button.SetSpell();
		}
	}

	int GetSpellCount()
	{
		if(The.level == null)
		{
			Debug.LogWarning("Level not loaded yet!");
			// Returns 0 with a warning while level or progress data isn't loaded, which DrawButton
			// shows as the price panel.
			return 0;
		}
		if(The.progress == null)
		{
			Debug.LogWarning("Progress not loaded yet!");
			return 0;
		}

		return GlobalLogic.GetBoosterCount(spell);
	}

	public static int GetSpellCount(SpellKind spell)
	{
		return BoosterButton.GetBoosterButton(spell).GetSpellCount();
	}

	void SetSpell()
	{
		SetEnabled(IsSpellAvailable(spell));
    }

	bool IsSpellAvailable(SpellKind spellKind)
	{
		if (spellKind == SpellKind.None) return false;
		return GlobalLogic.IsSpellAvailable(spellKind);
	}

    void OnClick()
	{
	    if (!enabledButton) return;
		BuySpellPopup.ShowPopup(spell);
	}

	public void SetEnabled(bool value)
	{
		bool changed = !(enabledButton == value);
		if (changed)
		{
		    enabledButton = value;
			scaleTween.enabled = value;
		}
		DrawButton(changed);
	}

	void DrawButton(bool changed)
	{
		NGUITools.SetActive(icon.gameObject, true);
		if (enabledButton)
		{
		    // Sprite names come from the enum name, e.g. AddMoves gives BoosterAddMoves, or
		    // BoosterAddMoves0 when disabled.
		    icon.spriteName = "Booster" + this.spell;
		    HideTimeoutPanel(changed);
		}
		else
		{
			icon.spriteName = "Booster" + this.spell + "0";
			ShowTimeoutPanel(changed);
		}
		icon.MakePixelPerfect();
		int boosterCount = this.GetSpellCount();
		if (boosterCount > 0)
		{
			NGUITools.SetActive(pricePanel, false);
			NGUITools.SetActive(countPanel.gameObject, true);
		    NGUITools.SetActive(plusPanel, false);
			countPanel.spriteName = "button-round";
			if (countLabel)
			{
				countLabel.text = "x" + boosterCount;
			}
		}
		else
		{
			NGUITools.SetActive(plusPanel, true);
			NGUITools.SetActive(pricePanel, true);
			NGUITools.SetActive(countPanel.gameObject, false);
			priceLabel.text = The.rubySetup.GetBoosterPrice(this.spell) + " [ruby]";
		}
	}

	void HideTimeoutPanel(bool changed)
	{
		if (changed)
		{
			timeoutPanel.alpha = 1;
			alphaTween = TweenAlpha.Begin(timeoutPanel.gameObject, AlphaTweenDuration, 0);
			alphaTween.from = 1.0f;
		}
		else if (!AlphaTweenActive())
		{
			timeoutPanel.alpha = 0;
		}
	}

	void ShowTimeoutPanel(bool changed)
	{
		if (changed)
		{
			timeoutPanel.alpha = 0;
			alphaTween = TweenAlpha.Begin(timeoutPanel.gameObject, AlphaTweenDuration, 1);
			alphaTween.from = 0.0f;
		}
		else if (!AlphaTweenActive())
		{
			timeoutPanel.alpha = 1;
		}
		NGUITools.SetActive(timeoutPanel.gameObject, true);
	}

	bool AlphaTweenActive()
	{
		// With no tween yet this reports active, so the unchanged case leaves the panel alpha as
		// it is.
		if (alphaTween == null)
		{
			return true;
		}
		// Counts as running until the tween value comes within 0.001 of its target.
		return Math.Abs(alphaTween.value - alphaTween.to) > 0.001f;
	}
    #endregion
}
