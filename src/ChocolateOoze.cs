/*
 * A chocolate with lives shown on a label: each neighbouring combo costs one life and reports a
 * kill, and the cell is emptied when lives reach zero. It is counted in oozeCount rather than
 * chocolateCount, and a clone starts with one life less.
 */
using UnityEngine;
public class ChocolateOoze : Chocolate
{
    public int lives;
    public TextLabel livesLabel;

    public override void ManualStart(Cell newCell, ItemKind kind, int lives, CreationSource source = CreationSource.User)
    {
        // Goes through the bool overload, which only registers the kind, so chocolateCount is not
        // raised for an ooze.
        ManualStart(newCell, kind, false, source);
        this.lives = lives;
        livesLabel.SetText(lives.ToString());
        The.gameLogic.oozeCount++;
    }

    public override void OnNeighbourCombo()
    {
        lives--;

        livesLabel.SetText(lives.ToString());
        if (lives == 0)
        {
            var cell = this.cell;
            Kill();
            cell.Fill(ItemKind.None);

            The.gameLogic.oozeCount--;
        }
        The.gameLogic.OnChocolateKilled(kind);
    }

    public override bool OnClick()
    {
        if(!The.gameLogic.nextItem.HasItem ())
            return true;
        if (The.gameLogic.nextItem.GetKind() != ItemKind.Removal) 
			return true;

        The.gameLogic.OnChocolateKilled(kind);
		The.gameLogic.oozeCount--;
		// Chocolate.OnClick lowers chocolateCount, which never counted this ooze, so it is given back.
		The.gameLogic.chocolateCount++;
		return base.OnClick();
    }

    public override int GetCloneLives()
    {
        return lives - 1;
    }

    public override int GetLives()
    {
        return lives;
    }

    /// <summary>
    /// An ooze on its last life cannot expand, since its clone would start with zero lives.
    /// </summary>
    public override bool CanExpand()
    {
        return lives > 1;
    }
}
