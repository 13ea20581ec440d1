/*
 * Drives the in-level HUD, registering itself as The.ui on Awake so game logic can push score,
 * moves, timer and legend updates into it. SetWinCondition shows exactly one objective panel and
 * Sync refreshes it. ResizeScreen scales the board to fit the camera. A one-way tutorial flag
 * gates the legend tutorial: once ShowTutorial clears the tutorial UI, FinishTutorial and
 * ToggleUiForLegendTutorial no longer change anything.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class LevelUI : MonoBehaviour {
	public ScorePanel scorePanel;
	public UILabel levelLabel;
	public UISprite timer;
	public UILabel timerLabel;
	public TimePanel TimePanel;
	public UISprite moves;
	public UILabel movesLabel;
	public MovesPanel MovesPanel;
	public Legend legend;
	public GameObject legendTutorialHole;

	public List<PrefabConfig> prefabConfig;

	public ScoresPanel scoresPanel;
	public DestroyAllJellyPanel destroyAllJellyPanel;
	public DestroyAllChocolatePanel destroyAllChocolatePanel;
	public DestroyAllOozePanel destroyAllOozePanel;
	public TargetItemsPanel targetItemsPanel;
	public TargetItem targetItemPrefab;
	public GameObject winEffect;

	public List<GameObject> tutorialLabels;

	public UIButton taskBar;

	private WinCondition winCondition;

	/// <summary>
	/// Extra height added to the 720-unit board when fitting it to the screen, leaving room for the
	/// HUD.
	/// </summary>
	private int MapVerticalOffset = 340;
	private int MapHorizontalOffset = 0;

	private float boardScale = 1f;
	private int lastTime;

	/// <summary>
	/// Set only when the tutorial UI is dismissed. It blocks later tutorial label and lock changes
	/// for the rest of this level.
	/// </summary>
	private bool tutorialFinished;

	void Awake() {
		Utils.SetTimeScale(GlobalSetup.GetTimeScale());
		GlobalSetup.CheckProjectSettings();

		PrefabLibrary.Add(prefabConfig);

		Music.Play(MusicTrackKind.InGame, false);

		The.ui = this;

		// Only the limit this level uses gets a visible panel.
		MovesPanel.gameObject.SetActive(The.level.IsMoveLimit);
		TimePanel.gameObject.SetActive(The.level.IsTimeLimit);

		moves.fillAmount = 0f;
		timer.fillAmount = 0f;

		SetMoves(0);
		SetTimer(0);
		SetLevelIndex(CampaignLevelIndex.GetLevelNumber(The.level.Campaign, The.level.Index));

		HideLegend();
	}

	public void ShowLegend() {
		NGUITools.SetActive(legend.gameObject, true);
	}

	public void ShowLegend(ItemKind kind) {
		legend.Set3x(kind);
		ShowLegend();
	}

	public void ShowLegend(List<ItemKind> combo, ItemKind result, bool super) {
		legend.SetCombo(combo, result, super);
		ShowLegend();
	}

	/// <summary>
	/// Hiding falls back to showing the 3x legend for the queued next item when there is one, so
	/// the legend stays up while a next item exists.
	/// </summary>
	public void HideLegend() {
		if (!The.gameLogic.nextItem.HasItem()) {
			NGUITools.SetActive(legend.gameObject, false);
			return;
		}

		legend.Set3x(The.gameLogic.nextItem.GetKind());
		ShowLegend();
	}

	public void ShowObjectives() {
		MissionPopup.ShowPopup(The.level, null);
	}

	public void SyncScore() {
		scorePanel.Sync();
	}

	public void ShowTutorial() {
		TutorialPopup.ShowPopup(null);
		// Passing false marks the tutorial finished and re-enables the options, moves and task bar
		// buttons and unlocks input.
		ToggleUiForLegendTutorial(false);
	}

	public void Sync() {
		SyncScore();
		SyncWinCondition();
	}

	public void SetWinCondition(WinCondition newWinCondition) {
		winCondition = newWinCondition;

		// Everything is hidden first, so a None condition logs an error and leaves no objective
		// panel showing.
		NGUITools.SetActive(scoresPanel.gameObject, false);
		NGUITools.SetActive(destroyAllJellyPanel.gameObject, false);
		NGUITools.SetActive(destroyAllChocolatePanel.gameObject, false);
		NGUITools.SetActive(destroyAllOozePanel.gameObject, false);
		NGUITools.SetActive(targetItemsPanel.gameObject, false);

		switch (winCondition) {
			case WinCondition.None:
				Debug.LogError("No winCondition!");
				break;
			case WinCondition.Scores:
				NGUITools.SetActive(scoresPanel.gameObject, true);
				break;
			case WinCondition.DestroyAllJelly:
				NGUITools.SetActive(destroyAllJellyPanel.gameObject, true);
				break;
			case WinCondition.DestroyAllChocolate:
				NGUITools.SetActive(destroyAllChocolatePanel.gameObject, true);
				break;
			case WinCondition.DestroyAllOoze:
				NGUITools.SetActive(destroyAllOozePanel.gameObject, true);
				break;
			case WinCondition.BuildTargetItems:
			case WinCondition.DestroyTargetItemsSomewhere:
			case WinCondition.BuildTargetItemsSomewhere:
			case WinCondition.DestroyTargetItems:
				NGUITools.SetActive(targetItemsPanel.gameObject, true);
				break;
		}

		// Refreshes score and the newly chosen panel straight away.
		Sync();
	}

	/// <summary>
	/// Win conditions not listed here, such as None, refresh no panel.
	/// </summary>
	public void SyncWinCondition() {
		switch (winCondition) {
			case WinCondition.Scores:
				scoresPanel.Sync();
				break;
			case WinCondition.DestroyAllJelly:
				destroyAllJellyPanel.Sync();
				break;
			case WinCondition.DestroyAllChocolate:
				destroyAllChocolatePanel.Sync();
				break;
			case WinCondition.DestroyAllOoze:
				destroyAllOozePanel.Sync();
				break;
			case WinCondition.BuildTargetItems:
			case WinCondition.DestroyTargetItemsSomewhere:
			case WinCondition.BuildTargetItemsSomewhere:
			case WinCondition.DestroyTargetItems:
				targetItemsPanel.Sync();
				break;
		}
	}

	public void SetMoves(int moves) {
		movesLabel.text = moves.ToString();
		MovesPanel.Sync();
	}

	public void SetTimer(int time) {
		// lastTime starts at 0, so a call with 0 before any other value leaves the label as it
		// was. Example: 125 becomes "2:05", because integer division gives 2 minutes and 125 % 60
		// gives 5.
		if (lastTime != time) {
			timerLabel.text = string.Format("{0:0}:{1:00}", Mathf.Floor(time / 60), time % 60);
			TimePanel.Sync();
			lastTime = time;
		}
	}

	public void ShowMenu() {
		LevelPausePopup.ShowPopup(The.level, null);
	}

	public void SetLevelIndex(int index) {
		levelLabel.text = index.ToString();
	}

	public void ResizeScreen() {
		GuiBase.UpdateResizeKoef();

		if (The.gameLogic != null && The.gameLogic.board != null) {
			// The board is scaled by the smaller ratio so that both dimensions fit. Example:
			// cameraHeight 10 against 1060/80 = 13.25 gives 0.755; cameraWidth 18 against 720/80 =
			// 9 gives 2; the scale is 0.755.
			float mapHeight = 720f + MapVerticalOffset;
			float mapWidth  = 720f + MapHorizontalOffset;
			float cameraHeight = UIUtils.GetCameraHeight();
			float cameraWidth = UIUtils.GetCameraWidth();
			float boardScaleMapH = cameraHeight / (mapHeight / 80f);
			float boardScaleMapW = cameraWidth / (mapWidth / 80f);
			boardScale = Math.Min(boardScaleMapW, boardScaleMapH);
			The.gameLogic.board.localScale = Vector3.one * boardScale;
		}
	}

	public void Unpause() {
	}

	public void Pause() {
	}

	public void OpenSpellPopup() {
		SpellShopPopup.ShowPopup(SpellKind.AddMoves, null);
	}

	public void ProceedTutorial(int index) {
		if (tutorialFinished) {
			return;
		}

		if (tutorialLabels == null || tutorialLabels.Count == 0) {
			return;
		}

		// Labels change only on the level that FirstLevel reports.
		if (!The.gameLogic.FirstLevel()) {
			return;
		}

		// Only the label at index is shown. An index outside the list hides them all.
		for (int i = 0; i < tutorialLabels.Count; ++i) {
			NGUITools.SetActive(tutorialLabels[i], i == index);
		}
	}

	public void FinishTutorial() {
		if (!The.gameLogic.FirstLevel()) {
			return;
		}

		if(tutorialFinished) {
			return;
		}

		for (int i = 0; i < tutorialLabels.Count; ++i) {
			NGUITools.SetActive(tutorialLabels[i], false);
		}

		// Passing true locks input, disables the buttons and shows the tutorial hole, unless the
		// tutorial was already finished.
		ToggleUiForLegendTutorial(true);
	}

	void ToggleUiForLegendTutorial(bool show) {
		if (tutorialFinished) {
			return;
		}

		if (!show) {
			tutorialFinished = true;
		}

		// Buttons are disabled while the tutorial hole is shown.
		ConfigPanel.instance.optionsButton.GetComponent<UIButton>().isEnabled = !show;
		MovesPanel.GetComponent<UIButton>().isEnabled = !show;
		taskBar.isEnabled = !show;

		legendTutorialHole.SetActive(show);

		The.gameLogic.InputLocked = show;
	}
}
