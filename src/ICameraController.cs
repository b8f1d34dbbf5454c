/*
 * Contract for setting up a camera from the board's width and height.
 */
using UnityEngine;

public interface ICameraController
{
	void Initialize(int boardWidth, int boardHeight);
}
