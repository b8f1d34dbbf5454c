/*
 * Builds and repairs a square tile's flow links in a grid puzzle, then tags the tile with a shape
 * (X, T, I, L, dead end or none) from how many of its four sides are linked. Each side index in
 * charges and connections points at the neighbour found through neighSideDict, and GetOtherSide
 * gives the matching side index on that neighbour. SetupTiers, CutTierIfNotNeeded and
 * TransformToNoneIfUncharged change both this tile's side and the neighbour's facing side. After
 * each such change they call DefinePlateType on whichever tile changed, so its shape tag follows
 * its connections.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class NonMonoSquarePuzzleElement : IPuzzleElement{

	public int sidesNum = 4;
	public PuzzleElementData _elData;
	public PuzzleElementData elData{
		get{
			return _elData;
		}
		set{
			_elData = value;
		}
	}
	public List<PuzzleElementType> _elementType;
	public List<PuzzleElementType> elementType {
		get {
			return _elementType;
		}
		set {
			_elementType = value;
		}
	}

	public string _elementSpec;
	public string elementSpec {
		get {
			return _elementSpec;
		}
		set {
			_elementSpec = value;
		}
	}

	public Transform _cTransform;
	public Transform cTransform{
		get{
			return _cTransform;
		}
		set{
			_cTransform = value;
		}
	}

	public IntID _id;
	public IntID id{
		get{
			return _id;
		}
		set{
			_id = value;
		}
	}

	public IntID[] _nearIds;
	public IntID[] nearId{
		get{
			return _nearIds;
		}
		set{
			_nearIds = value;
		}
	}

	public IPuzzleElement[] _neighbours;
	public IPuzzleElement[] neighbours{
		get{
			return _neighbours;
		}
		set{
			_neighbours = value;
		}
	}

	/// <summary>
	/// Indexed by side 0 to 3. Out means this side feeds the neighbour there, and In means this
	/// side is fed by it. A proper link pairs an Out here with an In on the neighbour's facing
	/// side.
	/// </summary>
	public ChargeType[] _charges;
	public ChargeType[] charges{
		get{
			return _charges;
		}
		set{
			_charges = value;
		}
	}
	public ConnectionType[] _connections;
	public ConnectionType[] connections{
		get{
			return _connections;
		}
		set{
			_connections = value;
		}
	}
		
	public bool _defined;
	public bool defined{
		get{
			return _defined;
		}
		set{
			_defined = value;
		}
	}

	public bool _charged;
	public bool charged{
		get{
			return _charged;
		}
		set{
			_charged = value;
		}
	}
		
	/// <summary>
	/// Maps a neighbour's id to the side index of this tile that faces it. Every loop gets s from
	/// this map and f from GetOtherSide(s).
	/// </summary>
	public Dictionary<IntID, int> _neighSideDict;
	public Dictionary<IntID, int> neighSideDict{
		get{
			return _neighSideDict;
		}
		set{
			_neighSideDict = value;
		}
	}

	public void InitializeElement(PuzzleElementData _elData){
	}

	public void InteractWithElement(){
	}

	/// <summary>
	/// Sets up links in five passes. It takes in one input, drops any other inputs, gives up to n
	/// outputs to free neighbours, removes Out-to-Out pairs, and then makes connections match
	/// charges on this tile's sides.
	/// </summary>
	public void SetupTiers(int n) {
		int setPoint = 1;
		int starter = -1;
		// Gives a random offset so that different neighbours get the kept input and the outputs.
		// With four neighbours and randstart 2, the visit order is 2, 3, 0, 1.
		int randstart = UnityEngine.Random.Range(0, neighbours.Length-1);

		for (int i = 0; i < neighbours.Length; i++) {
			int curr = i + randstart;
			if (curr >= neighbours.Length) {
				curr -= neighbours.Length;
			}

			int s = neighSideDict[neighbours[curr].id];
			int f = GetOtherSide(s);
			// Every neighbour that pushes Out toward this tile is taken as an input. starter ends
			// up as the last one visited.
			if (neighbours[curr].charges[f] == ChargeType.Out) {
				starter = s;
				charges[s] = ChargeType.In;
				connections[s] = ConnectionType.Connected;
			}
		}

		// Deletching IN repetitions.
		for (int i = 0; i < neighbours.Length; i++) {
			int curr = i + randstart;
			if (curr >= neighbours.Length) {
				curr -= neighbours.Length;
			}

			int s = neighSideDict[neighbours[curr].id];
			int f = GetOtherSide(s);
			// Only the starter side keeps its In. Each other input is cut on both tiles, and that
			// neighbour's shape is tagged again.
			if (charges[s] == ChargeType.In && starter != s) {
				connections[s] = ConnectionType.None;
				charges[s] = ChargeType.None;
				neighbours[curr].connections[f] = ConnectionType.None;
				neighbours[curr].charges[f] = ChargeType.None;
				NonMonoSquarePuzzleElement nmspe = neighbours[curr] as NonMonoSquarePuzzleElement;
				nmspe.DefinePlateType();
			}
		}

		// Setting positives:
		for (int i = 0; i < neighbours.Length; i++) {
			int curr = i + randstart;
			if (curr >= neighbours.Length) {
				curr -= neighbours.Length;
			}

			int s = neighSideDict[neighbours[curr].id];
			int f = GetOtherSide(s);

			if (neighbours[curr] != null) {
				// setPoint counts the outputs given so far. With n = 2, the first two free facing
				// sides become Out here and In there, and any later free ones are cleared.
				if (neighbours[curr].charges[f] == ChargeType.None && setPoint <= n) {
					charges[s] = ChargeType.Out;
					neighbours[curr].charges[f] = ChargeType.In;
					connections[s] = ConnectionType.Connected;
					neighbours[curr].connections[f] = ConnectionType.Connected;

					setPoint++;
				} else if (neighbours[curr].charges[f] == ChargeType.None && setPoint > n) {
					charges[s] = ChargeType.None;
					neighbours[curr].charges[f] = ChargeType.None;
					connections[s] = ConnectionType.None;
					neighbours[curr].connections[f] = ConnectionType.None;
				}

				// A neighbour that still pushes Out into a side that is not this tile's input is
				// cut off. This tile's connection on that side is later reset from its None
				// charge.
				if (neighbours[curr].charges[f] == ChargeType.Out && charges[s] != ChargeType.In) {
					charges[s] = ChargeType.None;
					neighbours[curr].charges[f] = ChargeType.None;
					neighbours[curr].connections[f] = ConnectionType.None;

					NonMonoSquarePuzzleElement nmspe = neighbours[curr] as NonMonoSquarePuzzleElement;
					nmspe.DefinePlateType();
				}
			}
		}

		// Fixing Positives.
		for (int i = 0; i < neighbours.Length; i++) {
			int s = neighSideDict[neighbours[i].id];
			int f = GetOtherSide(s);
			if (neighbours[i] != null) {
				// Two tiles that both push Out at each other make no valid link, so both charges
				// are cleared.
				if (neighbours[i].charges[f] == ChargeType.Out && charges[s] == ChargeType.Out) {
					charges[s] = ChargeType.None;
					neighbours[i].charges[f] = ChargeType.None;

					NonMonoSquarePuzzleElement nmspe = neighbours[i] as NonMonoSquarePuzzleElement;
					nmspe.DefinePlateType();
				}
			}
		}

		// Setting Connections:
		for (int i = 0; i < neighbours.Length; i++) {
			int s = neighSideDict[neighbours[i].id];
			if (neighbours[i] != null) {
				if (charges[s] == ChargeType.Out || charges[s] == ChargeType.In) {	// New connections
					connections[s] = ConnectionType.Connected;
				}

				if (charges[s] == ChargeType.None) {	// Leftover connections
					connections[s] = ConnectionType.None;
				}
			}
		}

		// Runs last, so the shape tag reflects the final connections.
		DefinePlateType();
	}

	public void SetupPortal(){
	}

	/// <summary>
	/// Turns Underfined connections into None and counts the None sides. It uses indices 0 to 3, so
	/// connections needs four entries. Tiles tagged OutPort_type keep their tags.
	/// </summary>
	public void DefinePlateType(string spec = ""){
		
		int noneCount = 0;
		bool defining = true;

		for (int i = 0; i < connections.Length; i++) {
			if (connections[i] == ConnectionType.Underfined) {
				connections[i] = ConnectionType.None;
			}

			if (connections[i] == ConnectionType.None) {
				noneCount++;
			}

			if (charges[i] == ChargeType.Out) {
				defining = true;
			}
		}

		if (defining && !elementType.Contains(PuzzleElementType.OutPort_type)) {
			if (noneCount == 0) {
				AppendTagArray(PuzzleElementType.X_type);
			} else if (noneCount == 1) {
				AppendTagArray(PuzzleElementType.T_type);
			} else if (noneCount == 2) {
				// Two empty sides that face each other (0 and 2, or 1 and 3) leave a straight
				// piece. For example, [Connected, None, Connected, None] becomes I_type, while
				// [None, None, Connected, Connected] becomes L_type.
				if (connections[0] == ConnectionType.None && connections[2] == ConnectionType.None || connections[1] == ConnectionType.None && connections[3] == ConnectionType.None) {
					AppendTagArray(PuzzleElementType.I_type);
				} else {
					AppendTagArray(PuzzleElementType.L_type);
				}
			} else if (noneCount == 3) {
				AppendTagArray(PuzzleElementType.DeadEnd_type);
			} else if (noneCount == 4) {
				AppendTagArray(PuzzleElementType.None);
			}
		}
	}

	/// <summary>
	/// None replaces every tag. A shape tag first removes any earlier shape, None or OutPort_type
	/// tag, so the tile holds one shape tag alongside its other tags. Any other tag value is
	/// ignored.
	/// </summary>
	private void AppendTagArray(PuzzleElementType _newTag){
		if (_newTag == PuzzleElementType.None){
			elementType.Clear();
			elementType.Add(_newTag);
		}
		else if (_newTag == PuzzleElementType.X_type || _newTag == PuzzleElementType.T_type || _newTag == PuzzleElementType.L_type || _newTag == PuzzleElementType.I_type || _newTag == PuzzleElementType.DeadEnd_type){
			for (int i = 0; i < elementType.Count; i++) {
				if (elementType[i] == PuzzleElementType.X_type || elementType[i] == PuzzleElementType.T_type || elementType[i] == PuzzleElementType.L_type
						 || elementType[i] == PuzzleElementType.I_type || elementType[i] == PuzzleElementType.DeadEnd_type || elementType[i] == PuzzleElementType.None
						 || elementType[i] == PuzzleElementType.OutPort_type){
					elementType.Remove(elementType[i]);
					// Steps back after Remove, because the next item has moved into index i.
					i--;
				}
			}

			elementType.Add(_newTag);
		}
	}

	/// <summary>
	/// Runs only on tiles that are not None. It cuts links that exist on one side only. If this
	/// tile then feeds no neighbour, it reruns SetupTiers with one output and tags all neighbours
	/// again.
	/// </summary>
	public void CutTierIfNotNeeded(){
		if (!elementType.Contains(PuzzleElementType.None)) {
			for (int i = 0; i < neighbours.Length; i++) {
				int s = neighSideDict[neighbours[i].id];
				int f = GetOtherSide(s);
				NonMonoSquarePuzzleElement nmspe = neighbours[i] as NonMonoSquarePuzzleElement;
				// This tile says Connected but the neighbour does not, so this side is cleared.
				// The next block does the same when the neighbour is tagged None.
				if (neighbours[i] != null &&
					!neighbours[i].elementType.Contains(PuzzleElementType.None) &&
					connections[s] == ConnectionType.Connected && 
					neighbours[i].connections[f] != ConnectionType.Connected){

					connections[s] = ConnectionType.None;
					charges[s] = ChargeType.None;
					DefinePlateType();
				}

				if (neighbours[i] != null &&
					neighbours[i].elementType.Contains(PuzzleElementType.None) &&
					connections[s] == ConnectionType.Connected && 
					neighbours[i].connections[f] != ConnectionType.Connected){

					connections[s] = ConnectionType.None;
					charges[s] = ChargeType.None;
					DefinePlateType();
				}

				// The reverse case: the neighbour says Connected toward a side that is None here,
				// so the neighbour's side is cleared instead.
				if (neighbours[i] != null &&
					!neighbours[i].elementType.Contains(PuzzleElementType.None) &&
					connections[s] == ConnectionType.None &&
					neighbours[i].connections[f] == ConnectionType.Connected){

					neighbours[i].connections[f] = ConnectionType.None;
					neighbours[i].charges[f] = ChargeType.None;
					nmspe.DefinePlateType();
				}
			}

			// This stays true unless some side is Out here and In on the neighbour, meaning this
			// tile feeds nobody.
			bool areAllNeighsIn = true;

			for (int i = 0; i < _neighbours.Length; i++) {
				int s = neighSideDict[neighbours[i].id];
				int f = GetOtherSide(s);

				if (charges[s] == ChargeType.Out && neighbours[i].charges[f] == ChargeType.In) {
					areAllNeighsIn = false;
				}
			}

			if (areAllNeighsIn) {
				SetupTiers(1);
				for (int i = 0; i < neighbours.Length; i++) {
					NonMonoSquarePuzzleElement nmspe = neighbours[i] as NonMonoSquarePuzzleElement;
					nmspe.DefinePlateType();
				}
			}
		}
	}

	/// <summary>
	/// Gives the facing side on a four-sided tile: 0↔2 and 1↔3. For example, 3 becomes 5, which
	/// wraps to 1.
	/// </summary>
	private int GetOtherSide(int i){
		i = i + 2;
		i = i >= 4 ? i - 4 : i;
		return i;
	}

	public void AdjustRotation(){
	}

	/// <summary>
	/// When no neighbour pushes Out into this tile, all four sides are reset to None and the tile
	/// is tagged None.
	/// </summary>
	public void TransformToNoneIfUncharged() {
		bool possible = true;

		for (int i = 0; i < neighbours.Length; i++) {
			int s = neighSideDict[neighbours[i].id];
			int f = GetOtherSide(s);
			if (neighbours[i].charges[f] == ChargeType.Out) {
				possible = false;
			}
		}

		if (possible) {
			connections = new ConnectionType[]{ConnectionType.None, ConnectionType.None, ConnectionType.None, ConnectionType.None};
			charges = new ChargeType[]{ChargeType.None, ChargeType.None, ChargeType.None, ChargeType.None};
			AppendTagArray(PuzzleElementType.None);
			Debug.Log("Transform to void: " + id.x + "" + id.y);

			// Neighbours that this tile used to feed still show In toward it, so each of them runs
			// the same check. Once this tile is None it no longer feeds them, so a chain that has
			// lost its source empties step by step.
			for (int i = 0; i < neighbours.Length; i++) {
				int s = neighSideDict[neighbours[i].id];
				int f = GetOtherSide(s);
				if (neighbours[i].charges[f] == ChargeType.In) {
					NonMonoSquarePuzzleElement nmspe = neighbours[i] as NonMonoSquarePuzzleElement;
					nmspe.TransformToNoneIfUncharged();
				}
			}
		}
	}
}
