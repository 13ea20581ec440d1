/*
 * Objective panel for score targets: it feeds the current score in as the count and shows it as
 * "score/target" on both labels.
 */
using UnityEngine;

public class ScoresPanel : TargetItem {
	public UILabel score;

	public override void SetNewCount() {
		newCount = The.gameLogic.score;
	}

	public override void SyncLabels() {
		if (score != null) {
			ScorePanel.SetScore(score, The.gameLogic.score, "{0}/" + The.level.TargetScore);

			// Colours follow currentCount from the base class, not the score text just written.
			if (currentCount <= 0) {
				score.color = colorZero;
			} else {
				score.color = colorMany;
			}
		}

		if (count != null) {
			ScorePanel.SetScore(count, The.gameLogic.score, "{0}/" + The.level.TargetScore);

			if (currentCount <= 0) {
				count.color = colorZero;
			} else {
				count.color = colorMany;
			}
		}
	}
}
