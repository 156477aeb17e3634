/*
 * Contract for objects reacting to an interaction at a world point.
 */
using UnityEngine;

public interface Interactable
{
	void interact (Vector3 point);
}
