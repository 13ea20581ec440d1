/// <summary>
/// Int-backed order values: Cell and Item below zero, Bear, OnPlate and Next from one.
/// </summary>
public enum SortingLayer : int
{
	Cell = -2, 
	Item = -1,
    Bear = 1,
    OnPlate = 2,
    Next = 3,
}
