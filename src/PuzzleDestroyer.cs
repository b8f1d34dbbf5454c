/*
 * Plays the removal of a puzzle. Initialize stores the elements, and Destroy then gives each
 * element's BubbleAppear the shared size curve and starts it, so Initialize must run first.
 */
using UnityEngine;

public class PuzzleDestroyer : MonoBehaviour, IPuzzleDestroyer {

    IPuzzleElement[] puzzleElements;
    public AnimationCurve sizeDynamics;

    public void Initialize(IPuzzleElement[] _puzzleElements) {
        puzzleElements = _puzzleElements;
    }

    public void Destroy() {
        for (int i = 0; i < puzzleElements.Length; i++) {
            BubbleAppear _bubbleAppear = puzzleElements[i].cTransform.gameObject.GetComponent<BubbleAppear>();
            _bubbleAppear.sizeDynamics = sizeDynamics;
            _bubbleAppear.LaunchComponent();
        }
    }
}
