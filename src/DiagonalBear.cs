/*
 * A bear that checks only its four diagonal neighbours when counting free cells and depending
 * bears.
 */
using UnityEngine;

public class DiagonalBear : Bear
{
    public static GameLogic.XY[] DiagonalNeighbours = new GameLogic.XY[]
    {
        new GameLogic.XY { x = -1, y = -1 }, new GameLogic.XY { x = -1, y = 1 }, new GameLogic.XY { x = 1, y = -1}, new GameLogic.XY { x = 1, y = 1}
    };

    public override GameLogic.XY[] Neighbours()
    {
        return DiagonalNeighbours;
    }
}
