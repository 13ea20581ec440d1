/*
 * One board row of a tutorial step, with its cells in column order.
 */
using System.Collections.Generic;

[System.Serializable]
public class TutorialRow
{
    public List<TutorialCell> cells = new List<TutorialCell>();
}
