/*
 * Holds one six-sided puzzle piece's state and turns its visible part to match its connection
 * data. InitializeElement takes id, connections, charges and neighbour IDs from a
 * PuzzleElementData, asks it for the neighbour-side dictionary, then calls AdjustRotation.
 * AdjustRotation uses the first type, in its fixed order, that elementType contains. It looks for
 * that piece's base pattern of sides shifted k places around the six sides and sets movableparts
 * to -60·k degrees about Z. The public fields back the IPuzzleElement properties one to one, so
 * they can also be set in the Unity inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode;

public class SextaPuzzleElement : MonoBehaviour, IPuzzleElement
{
	public PuzzleElementData _elData;
	public List<PuzzleElementType> _elementType;
	public string _elementSpec;

	public IntID _id;
	public IntID[] _nearIds;
	public Transform _cTransform;
	/// <summary>
	/// InitializeElement does not fill this array; only nearId gets neighbour IDs there, and
	/// neighbours is set only through its property.
	/// </summary>
	public IPuzzleElement[] _neighbours;
	public ChargeType[] _charges;
	public ConnectionType[] _connections;
	public bool _defined;
	public bool _charged;
	/// <summary>
	/// Filled during InitializeElement from elData.GetNeighbSideDict(), keyed by neighbour IntID.
	/// </summary>
	public Dictionary<IntID, int> _neighSideDict;
	/// <summary>
	/// Child transform that AdjustRotation turns. Only its local Euler angles are written, and each
	/// assignment sets X and Y to 0, replacing any earlier tilt on those axes.
	/// </summary>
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
	/// Each branch tests shifts k = 0 to 5 in an else-if chain, so the first matching k wins and
	/// later ones are skipped. Shifting a pattern by k turns each side index i into (i + k) mod 6,
	/// and the result is -60·k degrees. Indices 0 to 5 are read, so connections needs at least six
	/// entries. If no pattern matches, the angle is left as it was.
	/// </summary>
	public void AdjustRotation () {
		if (elementType.Contains(PuzzleElementType.s1_0)) {
			// One-sided piece: the lowest Connected side k gives -60·k. For example, only side 3
			// Connected gives -180°; with sides 1 and 4 Connected, side 1 is found first and gives
			// -60°.
			if (connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [4] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [5] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}
		} else if (elementType.Contains(PuzzleElementType.s2_01)) {
			// Two adjacent sides with {0,1} as the base. Sides 2 and 3 Connected match k = 2 and
			// give -120°. The last check wraps round to {5,0}, which is the base shifted by 5.
			if (connections [0] == ConnectionType.Connected && connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [1] == ConnectionType.Connected && connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [2] == ConnectionType.Connected && connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [3] == ConnectionType.Connected && connections [4] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [4] == ConnectionType.Connected && connections [5] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [5] == ConnectionType.Connected && connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}
		} else if (elementType.Contains(PuzzleElementType.s2_02)) {
			// Two sides one apart with {0,2} as the base. {4,0} is the shift by 4 and gives -240°.
			// A piece with sides 0, 2 and 4 all Connected matches the very first pair and stops at
			// 0°.
			if (connections [0] == ConnectionType.Connected && connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [1] == ConnectionType.Connected && connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [2] == ConnectionType.Connected && connections [4] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [3] == ConnectionType.Connected && connections [5] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [4] == ConnectionType.Connected && connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [5] == ConnectionType.Connected && connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}
		} else if (elementType.Contains(PuzzleElementType.s2_03)) {
			// Opposite sides with {0,3} as the base. Shifting by 3 gives the same pair, so k = 3
			// to 5 repeat the tests of k = 0 to 2. Because of the else-if chain only 0°, -60° or
			// -120° can result; sides 1 and 4 Connected give -60°.
			if (connections [0] == ConnectionType.Connected && connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [1] == ConnectionType.Connected && connections [4] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [2] == ConnectionType.Connected && connections [5] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [3] == ConnectionType.Connected && connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [4] == ConnectionType.Connected && connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [5] == ConnectionType.Connected && connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}
		} else if (elementType.Contains(PuzzleElementType.s3_012)) {
			// Three adjacent sides with {0,1,2} as the base. For example, {4,5,0} is the shift by
			// 4 and gives -240°.
			if (connections [0] == ConnectionType.Connected && connections [1] == ConnectionType.Connected && connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [1] == ConnectionType.Connected && connections [2] == ConnectionType.Connected && connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [2] == ConnectionType.Connected && connections [3] == ConnectionType.Connected && connections [4] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [3] == ConnectionType.Connected && connections [4] == ConnectionType.Connected && connections [5] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [4] == ConnectionType.Connected && connections [5] == ConnectionType.Connected && connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [5] == ConnectionType.Connected && connections [0] == ConnectionType.Connected && connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}
		} else if (elementType.Contains(PuzzleElementType.s3_023)) {
			// Base {0,2,3}. Each check adds k to all three indices: k = 1 gives {1,3,4} and -60°,
			// and k = 3 gives {3,5,0} and -180°.
			if (connections [0] == ConnectionType.Connected && connections [2] == ConnectionType.Connected && connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [1] == ConnectionType.Connected && connections [3] == ConnectionType.Connected && connections [4] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [2] == ConnectionType.Connected && connections [4] == ConnectionType.Connected && connections [5] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [3] == ConnectionType.Connected && connections [5] == ConnectionType.Connected && connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [4] == ConnectionType.Connected && connections [0] == ConnectionType.Connected && connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [5] == ConnectionType.Connected && connections [1] == ConnectionType.Connected && connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}		
		} else if (elementType.Contains(PuzzleElementType.s3_013)) {
			// Base {0,1,3}. For k = 3 the indices become 3, 4 and 6 mod 6 = 0, which is the
			// {3,4,0} test and gives -180°.
			if (connections [0] == ConnectionType.Connected && connections [1] == ConnectionType.Connected && connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [1] == ConnectionType.Connected && connections [2] == ConnectionType.Connected && connections [4] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [2] == ConnectionType.Connected && connections [3] == ConnectionType.Connected && connections [5] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [3] == ConnectionType.Connected && connections [4] == ConnectionType.Connected && connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [4] == ConnectionType.Connected && connections [5] == ConnectionType.Connected && connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [5] == ConnectionType.Connected && connections [0] == ConnectionType.Connected && connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}		
		} else if (elementType.Contains(PuzzleElementType.s3_024)) {
			// Alternate sides with {0,2,4} as the base. Shifts by 2 and 4 give the same set, as do
			// shifts by 1, 3 and 5. So only k = 0 (0°) or k = 1 (-60°) can be reached; the later
			// checks repeat these sets.
			if (connections [0] == ConnectionType.Connected && connections [2] == ConnectionType.Connected && connections [4] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [1] == ConnectionType.Connected && connections [3] == ConnectionType.Connected && connections [5] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [2] == ConnectionType.Connected && connections [4] == ConnectionType.Connected && connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [3] == ConnectionType.Connected && connections [5] == ConnectionType.Connected && connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [4] == ConnectionType.Connected && connections [0] == ConnectionType.Connected && connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [5] == ConnectionType.Connected && connections [1] == ConnectionType.Connected && connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}	
		} else if (elementType.Contains(PuzzleElementType.s3_034)) {
			// Base {0,3,4}. k = 2 gives {2,5,0} and -120°; k = 4 gives {4,1,2} and -240°.
			if (connections [0] == ConnectionType.Connected && connections [3] == ConnectionType.Connected && connections [4] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [1] == ConnectionType.Connected && connections [4] == ConnectionType.Connected && connections [5] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [2] == ConnectionType.Connected && connections [5] == ConnectionType.Connected && connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [3] == ConnectionType.Connected && connections [0] == ConnectionType.Connected && connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [4] == ConnectionType.Connected && connections [1] == ConnectionType.Connected && connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [5] == ConnectionType.Connected && connections [2] == ConnectionType.Connected && connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}	
		} else if (elementType.Contains(PuzzleElementType.s3_035)) {
			// Base {0,3,5}. k = 1 gives {1,4,0} and -60°, and k = 5 gives {5,2,4} and -300°.
			if (connections [0] == ConnectionType.Connected && connections [3] == ConnectionType.Connected && connections [5] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [1] == ConnectionType.Connected && connections [4] == ConnectionType.Connected && connections [0] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [2] == ConnectionType.Connected && connections [5] == ConnectionType.Connected && connections [1] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [3] == ConnectionType.Connected && connections [0] == ConnectionType.Connected && connections [2] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [4] == ConnectionType.Connected && connections [1] == ConnectionType.Connected && connections [3] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [5] == ConnectionType.Connected && connections [2] == ConnectionType.Connected && connections [4] == ConnectionType.Connected) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}	
		} else if (elementType.Contains(PuzzleElementType.s4_0123)) {
			// Four-sided pieces are keyed on their two None sides instead of the Connected ones.
			// The base has sides 4 and 5 None. With sides 0 and 1 None the shift is k = 2, which
			// gives -120°.
			if (connections [4] == ConnectionType.None && connections [5] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [5] == ConnectionType.None && connections [0] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [0] == ConnectionType.None && connections [1] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [1] == ConnectionType.None && connections [2] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [2] == ConnectionType.None && connections [3] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [3] == ConnectionType.None && connections [4] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}	
		} else if (elementType.Contains(PuzzleElementType.s4_0134)) {
			// The base has sides 5 and 2 None, and only four shifts are listed. A piece with 2 and
			// 5 None already matches the first check, so it gets 0° and not -180°. Sides 1 and 4
			// None give -120°.
			if (connections [5] == ConnectionType.None && connections [2] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [0] == ConnectionType.None && connections [3] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [1] == ConnectionType.None && connections [4] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [2] == ConnectionType.None && connections [5] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			}	
		} else if (elementType.Contains(PuzzleElementType.s4_0234)) {
			// The base has sides 5 and 1 None. k = 2 tests sides 1 and 3 and gives -120°; k = 5
			// wraps to sides 4 and 0 and gives -300°.
			if (connections [5] == ConnectionType.None && connections [1] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [0] == ConnectionType.None && connections [2] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [1] == ConnectionType.None && connections [3] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [2] == ConnectionType.None && connections [4] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [3] == ConnectionType.None && connections [5] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [4] == ConnectionType.None && connections [0] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}	
		} else if (elementType.Contains(PuzzleElementType.s5_01234)) {
			// Five-sided piece: the single None side s selects k = (s + 1) mod 6. Side 5 None
			// gives 0°, and side 2 None gives k = 3 and -180°.
			if (connections [5] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, 0);
			} else if (connections [0] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -60);
			} else if (connections [1] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -120);
			} else if (connections [2] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -180);
			} else if (connections [3] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -240);
			} else if (connections [4] == ConnectionType.None) {
				movableparts.localEulerAngles = new Vector3 (0, 0, -300);
			}	
		}
	}
}
