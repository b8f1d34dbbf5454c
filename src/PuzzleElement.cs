/*
 * Holds one square puzzle piece's state and turns its visible part to match its connection data.
 * InitializeElement takes the id, connections, charges and neighbour IDs from a PuzzleElementData
 * and asks it for the neighbour-side dictionary. It then calls AdjustRotation, which reads
 * elementType and the connection entries to set the Z rotation of movableparts in 90° steps. The
 * public fields back the IPuzzleElement properties one to one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode;

public class PuzzleElement : MonoBehaviour, IPuzzleElement
{
	public PuzzleElementData _elData;
	public List<PuzzleElementType> _elementType;
	public string _elementSpec;

	public IntID _id;
	public IntID[] _nearIds;
	public Transform _cTransform;
	public IPuzzleElement[] _neighbours;
	public ChargeType[] _charges;
	public ConnectionType[] _connections;
	public bool _defined;
	public bool _charged;
	public Dictionary<IntID, int> _neighSideDict;
	public Transform movableparts;

	public PuzzleElementData elData{
		get{ return _elData; }
		set{ _elData = value; }
	}

	public List<PuzzleElementType> elementType{
		get{ return _elementType; }
		set{ _elementType = value; }
	}
	public string elementSpec{
		get{ return _elementSpec; }
		set{ _elementSpec = value; }
	}

	public Transform cTransform{
		get{ return _cTransform; }
		set{ _cTransform = value; }
	}
	public IntID id{
		get{ return _id; }
		set{ _id = value; }
	}
	public IntID[] nearId{
		get{ return _nearIds; }
		set{ _nearIds = value; }
	}
	public IPuzzleElement[] neighbours{
		get{ return _neighbours; }
		set{ _neighbours = value; }
	}

	public ChargeType[] charges{
		get{ return _charges; }
		set{ _charges = value; }
	}

	public ConnectionType[] connections{
		get{ return _connections; }
		set{ _connections = value; }
	}

	public bool defined{
		get{ return _defined; }
		set{ _defined = value; }
	}
	public bool charged{
		get{ return _charged; }
		set{ _charged = value; }
	}
	public Dictionary<IntID, int> neighSideDict{
		get{ return _neighSideDict; }
		set{ _neighSideDict = value; }
	}


	/// <summary>
	/// Inside this method _elData names the argument, not the field of the same name, so the field
	/// is not set here. AdjustRotation runs last because it reads the connections just assigned.
	/// </summary>
	public void InitializeElement ( PuzzleElementData _elData ) {
		id = _elData.id;
		connections = _elData.connections;
		charges = _elData.charges;
		nearId = _elData.neighbourIDs;
		neighSideDict = _elData.GetNeighbSideDict();
		AdjustRotation();
	}

	public void InteractWithElement(){
	}

	/// <summary>
	/// The first type in this order that elementType contains picks the branch. T, L and dead-end
	/// pieces read indices 0 to 3, so connections needs four entries. If no check matches, the
	/// earlier rotation stays.
	/// </summary>
	public void AdjustRotation () {
		if (elementType.Contains(PuzzleElementType.I_type)) {
			if (connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			}
			if (connections [0] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -90);
			}
		} else if (elementType.Contains(PuzzleElementType.T_type)) {
			// These are separate ifs, not else-ifs, so when several sides are None the last one
			// wins: sides 1 and 3 both None end at -270°.
			if (connections [0] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			}
			if (connections [1] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -90);
			}
			if (connections [2] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			}
			if (connections [3] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -270);
			}
		} else if (elementType.Contains(PuzzleElementType.L_type)) {
			// Keyed on which adjacent pair of sides is None: sides 2 and 3 give 0°, sides 0 and 1
			// give -180°; a later matching pair overrides an earlier one.
			if (connections [0] == ConnectionType.None && connections [1] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			}
			if (connections [1] == ConnectionType.None && connections [2] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -270);
			}
			if (connections [2] == ConnectionType.None && connections [3] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			}
			if (connections [3] == ConnectionType.None && connections [0] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -90);
			}
		} else if (elementType.Contains(PuzzleElementType.I_type)) {
			if (connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			}
			if (connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -90);
			}
			if (connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			}
			if (connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -270);
			}
		} else if ((elementType.Contains(PuzzleElementType.DeadEnd_type))) {
			// The Connected side k gives -90·k degrees, e.g. side 2 gives -180°; a later Connected
			// side overrides an earlier one.
			if (connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			}
			if (connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -90);
			}
			if (connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			}
			if (connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -270);
			}
		}
	}
}
