/*
 * A wildcard item whose Suits accepts every kind, so it matches any neighbour.
 */
using UnityEngine;
public class Crystal : NormalItem
{
    public override bool Suits(ItemKind kind)
    {
        // crystal matches any
        return true;
    }
}
