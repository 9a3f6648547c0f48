/*
 * Holds an array of integer event values and has no behaviour of its own.
 */
using UnityEngine;

public class TFrameEvents
{
	public int[] iEvents;
}
