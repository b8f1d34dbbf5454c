/*
 * Base contract for a slot that responds to being pressed.
 */
using UnityEngine;

public interface IUniversalSlotBase
{
	void Pressed ();
}
