/*
 * Holds a Fit check that returns false for every ItemCount.
 */
using UnityEngine;

public class CandyObject
{
	public bool Fit(ItemCount itemCount){
		return false;
	}
}
