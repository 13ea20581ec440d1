using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Bears publish freeNeighbours and dependingBears for outside code to rank moves. Only bears fill
/// them, and the state is recomputed after every move.
/// </summary>
public class Bear : NormalItem
{
    // интерфейс для анализа ситуации
    // заполнять публично могут только сами медведи
    // анализировать снаружи
    internal int freeNeighbours;
    internal bool alreadyMoved;
    internal List<Bear> dependingBears = new List<Bear>();

    // интерфейс действий
    // поскольку в результате движения возможно изменение ситуации, каждый шаг пересчитывается ситуация
    public bool MoveTo(Cell targetCell)
    {
        // The cell is read before ClearCell so the vacated square can be refilled as empty.
        var oldCell = cell;

        ClearCell();
        oldCell.Fill(ItemKind.None, false, CreationSource.User, true);

        targetCell.item.Kill(); // кошка съела %)

        SetCell(targetCell, true);
        // Marked first, so the bears that recount below don't take this one as depending.
        alreadyMoved = true;

        // The vacated cell is now empty, so neighbouring bears must recount their free neighbours.
        foreach (var bear in dependingBears)
        {
            bear.CalculateState();
        }

        return dependingBears.Count > 0; // был ли вызван рекурсивный вызов MoveTo
    }

    public void CalculateState()
    {
        if (alreadyMoved)
            return;

        // Both values are reset first so repeated calls do not accumulate.
        freeNeighbours = 0;
        dependingBears.Clear();

        foreach (var neighbour in Neighbours())
        {
            var item = GetNeighbour(neighbour.x, neighbour.y);
            // A null neighbour lies off the board and is not counted.
            if (item == null)
                continue;
            if (item.kind == ItemKind.None)
                freeNeighbours++;
            else if (item.IsBear() && (!( (Bear)item).alreadyMoved)) // edit: Медведь не должен ссылаться на самого себя
                dependingBears.Add(item as Bear);
        }
    }

    protected override SortingLayer GetSortingOrder()
    {
        return SortingLayer.Bear;
    }

    public virtual void OnTrapped()
    {
        var cellTmp = cell; // необходимо из-за того что деструктор будет иметь доступ к полю cell
        Kill();
        cellTmp.Fill(ItemKind.Crystal, false, CreationSource.User, true);
    }

    public override bool IsBear()
    {
        return true;
    }

    public virtual GameLogic.XY[] Neighbours()
    {
        return GameLogic.Neighbours;
    }
}

/// <summary>
/// Bears with more free neighbours come first, and ties go to the one with more depending bears.
/// </summary>
internal class BearPriorityComparer : IComparer<Bear>
{
    // чем больше, тем приоритетнее
    public int Compare(Bear bear1, Bear bear2)
    {
        var result = bear2.freeNeighbours.CompareTo(bear1.freeNeighbours);
        if (result == 0)
            return bear2.dependingBears.Count.CompareTo(bear1.dependingBears.Count);
        // With 0 vs 2 free, the bear with 2 comes first. Between two nonzero counts the order
        // flips, so 1 comes before 3.
        if ((bear1.freeNeighbours == 0) || (bear2.freeNeighbours == 0))
            return result;
        return -result;
    }
}
