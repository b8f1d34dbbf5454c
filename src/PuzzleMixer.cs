/*
 * Shuffles a solved puzzle by turning each element a random number of steps. A turn shifts the
 * element's connection array cyclically by one slot. The live-element overload also updates the
 * element's visual rotation. The data overload first records the unturned connections as the
 * correct position.
 */
using UnityEngine;

public class PuzzleMixer : MonoBehaviour, IPuzzleMixer {
    public void MixPlates(IPuzzleElement[] _elements) {

        for (int i = 0; i < _elements.Length; i++) {
            // The int overload of Range excludes its maximum, so each element turns 0 to 3 steps,
            // even when it has six sides.
            int rotateTimes = Random.Range(0, 4);
            RotateElement(_elements[i], rotateTimes);
        }
    }

    private void RotateElement(IPuzzleElement _element, int _turns) {
        for (int i = 0; i < _turns; i++) {
            // One step moves the last connection to the front and shifts the rest right: [A,B,C,D]
            // becomes [D,A,B,C].
            ConnectionType tempVal = _element.connections[_element.connections.Length - 1];
            for (int j = _element.connections.Length - 1; j > 0; j--) {
                _element.connections[j] = _element.connections[j - 1];
            }
            _element.connections[0] = tempVal;
            foreach (IntID _key in _element.neighSideDict.Keys) {
                int transit = _element.neighSideDict[_key];
                transit++;
                if (transit >= _element.connections.Length) {
                    transit -= _element.connections.Length;
                }
            }
        }
        // The visual rotation is adjusted once, after all steps are applied.
        _element.AdjustRotation();
    }

    public void MixPlates(PuzzleElementData[] _elements) {

        for (int i = 0; i < _elements.Length; i++) {
            int rotateTimes = Random.Range(0, 4);
            // The solved layout is stored before shuffling, so the correct orientation stays
            // known.
            _elements[i].SaveCorrectPosition(_elements[i].connections);
            RotateElement( _elements[i], rotateTimes);
        }
    }

    private void RotateElement(PuzzleElementData _element, int _turns) {
        for (int i = 0; i < _turns; i++) {
            ConnectionType tempVal = _element.connections[_element.connections.Length - 1];
            for (int j = _element.connections.Length - 1; j > 0; j--) {
                _element.connections[j] = _element.connections[j - 1];
            }
            _element.connections[0] = tempVal;
        }
    }
}
