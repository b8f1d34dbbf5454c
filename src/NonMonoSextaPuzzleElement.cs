/*
 * Six-sided puzzle tile that settles a charge (In, Out, None or Underfined) and a connection for
 * each side, then tags itself with a shape chosen from how many sides are closed and where they
 * sit around the ring. SetupTiers is the main pass. It keeps at most one incoming charge and
 * pushes Out into up to n undecided neighbours. It then closes the remaining and clashing sides,
 * syncs connections to charges, and ends in DefinePlateType, which passes the 2-, 3- and 4-closed
 * cases to the ExactDefine helpers. Tiles write straight into their neighbours' charge and
 * connection arrays and rerun a neighbour's DefinePlateType when a shared side changes.
 * CutTierIfNotNeeded drops one-sided links, and TransformToNoneIfUncharged resets a tile with no
 * incoming Out and spreads that reset to the tiles it fed.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NonMonoSextaPuzzleElement : IPuzzleElement
{
	//-------characteristics
	public string name;
	public PuzzleElementData _elData;

	/// <summary>
	/// Tag list; AppendTagArray keeps at most one core shape (or s0) in it beside other tags, or
	/// None alone.
	/// </summary>
	public List <PuzzleElementType>_elementType;

	public string _elementSpec;
	

    public IntID _id;

    public IntID[] _nearIds;
	public int[] _nearIdsSides;

	public Transform _cTransform;
	/// <summary>
	/// May hold fewer than six tiles; CutTierIfNotNeeded closes the sides that have no neighbour.
	/// </summary>
	public IPuzzleElement[] _neighbours;
	/// <summary>
	/// Indexed by this tile's side number, as is connections.
	/// </summary>
	public ChargeType[] _charges;
	public ConnectionType[] _connections;
	/// <summary>
	/// Maps a neighbour's id to the side of this tile that faces it; the neighbour's own facing
	/// side is GetOtherSide of that value.
	/// </summary>
	public Dictionary< IntID, int> _neighSideDict;
	public bool _defined;

	public bool _charged;

	public PuzzleElementData elData {get {return _elData; } set { _elData = value; } }
		public List <PuzzleElementType> elementType {get {return _elementType; } set { _elementType = value; } }
		public string elementSpec {get {return _elementSpec; } set { _elementSpec = value; } }
	public Transform cTransform {get {return _cTransform; } set { _cTransform = value; } }

	public IntID id { get {return _id; } set { _id = value; } }

	public IntID[] nearId { get {return _nearIds; } set { _nearIds = value; } }

	public IPuzzleElement[] neighbours { get {return _neighbours; } set { _neighbours = value; } }

	public ChargeType[] charges { get {return _charges; } set { _charges = value; } }

	public ConnectionType[] connections { get {return _connections; } set { _connections = value; } }
	

	public bool defined { get {return _defined; } set { _defined = value; } }

	public bool charged { get {return _charged; } set { _charged = value; } }

	public Dictionary<IntID, int> neighSideDict { get {return _neighSideDict; } set { _neighSideDict = value; } }

	
		/// <summary>
		/// Read only by CutTierIfNotNeeded; the other methods size their loops by
		/// connections.Length.
		/// </summary>
		public int sidesNum = 6;
		/// <summary>
		/// The fifteen shape tags that AppendTagArray treats as replacing one another; s0 and None
		/// are handled beside this list.
		/// </summary>
		List<PuzzleElementType> coreForms = new List<PuzzleElementType>(){PuzzleElementType.s1_0, PuzzleElementType.s2_01, PuzzleElementType.s2_02,
		PuzzleElementType.s2_03, PuzzleElementType.s3_012, PuzzleElementType.s3_023, PuzzleElementType.s3_024,
		PuzzleElementType.s3_013, PuzzleElementType.s3_034, PuzzleElementType.s3_035, PuzzleElementType.s4_0123, 
		PuzzleElementType.s4_0134, PuzzleElementType.s4_0234, PuzzleElementType.s5_01234, PuzzleElementType.s6};

	public void InitializeElement (PuzzleElementData _elData){
	
	}

	public void InteractWithElement (){
	}

	/// <summary>
	/// n is the most sides this tile may charge Out: charge_count starts at 1, so the test
	/// charge_count&lt;=n lets through exactly n undecided neighbours.
	/// </summary>
	public void SetupTiers (int n){
	int charge_count = 1;
	// -1 stands for no incoming charge chosen yet.
	int chargeIndex = -1;
		//neighbours
	int sIndex = UnityEngine.Random.Range(0, neighbours.Length-1);
	for (int iM = 0; iM < neighbours.Length; iM++) {
		// Example: four neighbours and sIndex 2 give the order 2, 3, 0, 1.
		int i = iM+ sIndex;
		if (i>=neighbours.Length){
			i-=neighbours.Length;
		}
				
		// s is this tile's side toward the neighbour, os the neighbour's side facing back.
		int s = neighSideDict[neighbours[i].id];
		int os = GetOtherSide(s);
	
		// Each neighbour pushing Out turns the facing side In, and chargeIndex keeps the last one
		// met in the rotated order.
		if (neighbours[i].charges[os] == ChargeType.Out) {		
			chargeIndex = s;
			charges[s] = ChargeType.In;				
		}
	}

	for (int iM = 0; iM < neighbours.Length; iM++) {
		int i = iM+ sIndex;
		if (i>=neighbours.Length){
			i-=neighbours.Length;
		}
				
		int s = neighSideDict[neighbours[i].id];
		int os = GetOtherSide(s);
	
		// Only the chosen incoming side stays In; any other In side is closed on both tiles, and a
		// defined neighbour reshapes at once because its side changed.
		if (charges[s] == ChargeType.In && chargeIndex!=s) {						
			connections[s] = ConnectionType.None;
			charges[s] =  ChargeType.None;

			neighbours[i].connections[os] = ConnectionType.None;
			neighbours[i].charges[os] =  ChargeType.None;

			NonMonoSextaPuzzleElement nmspe = neighbours[i] as NonMonoSextaPuzzleElement;
			if (nmspe.defined){
				Debug.Log("element "+id.x+" "+id.y +" redefines element "+nmspe.id.x+" "+nmspe.id.y);
				nmspe.DefinePlateType(); 
			}
		}
	}


		// Hands Out to undecided neighbours until n are charged: with n = 2 the first two get
		// Out/In and Connected, charge_count reaches 3, and later undecided neighbours are closed
		// on both sides.
		for (int iM = 0; iM < neighbours.Length; iM++) {
		int i = iM+ sIndex;
		if (i>=neighbours.Length){
			i-=neighbours.Length;
		}
		int s = neighSideDict[neighbours[i].id];
		int os = GetOtherSide(s);

				if (neighbours[i] != null ){
				if (neighbours[i].charges[os] == ChargeType.Underfined && charge_count<=n) {		
					charges[s] = ChargeType.Out;
					neighbours[i].charges[os] = ChargeType.In;
			
					connections[s] = ConnectionType.Connected;
					neighbours[i].connections[os] = ConnectionType.Connected;
					charge_count++;
				}

				// Evaluated after the first branch, which has already turned a just-charged
				// neighbour's side In, so that neighbour is not closed again.
				if (neighbours[i].charges[os]== ChargeType.Underfined && charge_count>n ) {		
					charges[s] = ChargeType.None;
					neighbours[i].charges[os] = ChargeType.None;
			
					connections[s] = ConnectionType.None;
					neighbours[i].connections[os] = ConnectionType.None;
				}

				// A neighbour still pushing Out into a side that was not kept as the In side is
				// refused: both charges drop to None and the neighbour closes and reshapes; this
				// side's connection is set by the sync loop below.
				if (neighbours[i].charges[os]== ChargeType.Out && charges[s] != ChargeType.In) {
					charges[s] = ChargeType.None;
					neighbours[i].charges[os] = ChargeType.None;
					
					neighbours[i].connections[os] = ConnectionType.None;
					NonMonoSextaPuzzleElement nmspe =  neighbours[i] as NonMonoSextaPuzzleElement;
					nmspe.DefinePlateType();
					
				}
			}
		}

		for (int i = 0; i < neighbours.Length; i++) {
		int s = neighSideDict[neighbours[i].id];
		int os = GetOtherSide(s);
		if (neighbours[i] != null ){

			// Two tiles pushing Out at each other cancel, and both facing charges drop to None.
			// The neighbour's side is closed before it is redefined; this tile's follows below.
			if (neighbours[i].charges[os]== ChargeType.Out && charges[s] == ChargeType.Out){
				charges[s] = ChargeType.None;
				neighbours[i].charges[os] = ChargeType.None;
				neighbours[i].connections[os] = ConnectionType.None;

				NonMonoSextaPuzzleElement nmspe =  neighbours[i] as NonMonoSextaPuzzleElement;
				nmspe.DefinePlateType();

			}
		}
		}

		// Connections now follow the charges: In or Out means Connected, None means None. Underfined
		// is left alone, and DefinePlateType counts it as closed.
		for (int i = 0; i < neighbours.Length; i++) {
			int s = neighSideDict[neighbours[i].id];
			if (neighbours[i] != null ){
				if (charges[s] == ChargeType.Out || charges[s] == ChargeType.In) {	
					connections[s] = ConnectionType.Connected;				
				}
				if (charges[s] == ChargeType.None) {	
					connections[s] = ConnectionType.None;				
				}
			}
		}

		DefinePlateType ();
	
	}


	/// <summary>
	/// Picks the tag from the number of closed sides: 0 gives s6, 1 s5_01234, 5 s1_0, 6 s0, and 2,
	/// 3 or 4 go to ExactDefine_s4, _s3 or _s2 to tell where the closed sides sit. Example: C, C,
	/// N, C, N, Underfined becomes three None, so ExactDefine_s3 runs. A count above 6, from a
	/// longer array, appends nothing.
	/// </summary>
	public void DefinePlateType(string spec =""){
		int none_counter = 0;
		bool isCharged = true;
		for (int i = 0; i < connections.Length; i++) {

			// Undecided (Underfined) sides are turned into None before counting, so they count as
			// closed.
			if (connections[i] == ConnectionType.Underfined){
				connections[i] = ConnectionType.None;
			}


			if (connections[i] == ConnectionType.None ) {				
				none_counter ++;
			}

			if (charges[i] == ChargeType.Out){
				isCharged = true; 
			}
		}
		if (isCharged) {
			if (none_counter==0) {
				AppendTagArray(PuzzleElementType.s6);	
			}
			if (none_counter==1) {
				AppendTagArray(PuzzleElementType.s5_01234);	
			}
			if (none_counter==2) {
				ExactDefine_s4();	
			}
			if (none_counter==3) {
				ExactDefine_s3();	
			}
			if (none_counter==4) {
				ExactDefine_s2();	
			}
			if (none_counter==5) {
				AppendTagArray(PuzzleElementType.s1_0);	
			}
			if (none_counter==6) {
				AppendTagArray(PuzzleElementType.s0);	
			}
	

		} 


	}

	/// <summary>
	/// Runs with two sides closed and four open. The longest run of adjacent Connected sides around
	/// the ring is 4 when the closed sides touch, 3 when one open side lies between them and 2 when
	/// they face each other.
	/// </summary>
	void ExactDefine_s4(){
		bool connected = false;
		int connectedInlineLength = 0;
		int maxConnectedInlineLength = 0;
		for (int i = 0; i < connections.Length; i++) {		
			if (connections[i] == ConnectionType.Connected && !connected){
				connected = true;
				connectedInlineLength ++;
				if (connectedInlineLength> maxConnectedInlineLength){
					maxConnectedInlineLength = connectedInlineLength;
				}
			} else if (connections[i] == ConnectionType.Connected && connected){
				connectedInlineLength ++;
				if (connectedInlineLength> maxConnectedInlineLength){
					maxConnectedInlineLength = connectedInlineLength;
				}
			} else if (connections[i] == ConnectionType.None){
				connected = false;
				connectedInlineLength = 0;
			}
		}
		// When the last side is Connected the run may wrap past the end, so a second pass carries
		// it on from index 0. Example: C, C, N, N, C, C gives runs of 2 in the first pass; the
		// tail run then grows to 3 and 4 over indices 0 and 1, so the max is 4.
		if (connected){
			for (int i = 0; i < connections.Length; i++) {		
				if (connections[i] == ConnectionType.Connected && !connected){
					connected = true;
					connectedInlineLength ++;
					if (connectedInlineLength> maxConnectedInlineLength){
						maxConnectedInlineLength = connectedInlineLength;
					}
				} else if (connections[i] == ConnectionType.Connected && connected){
					connectedInlineLength ++;
					if (connectedInlineLength> maxConnectedInlineLength){
						maxConnectedInlineLength = connectedInlineLength;
					}
				} else if (connections[i] == ConnectionType.None){
					connected = false;
					connectedInlineLength = 0;
				}
			}
		}

		if (maxConnectedInlineLength == 4){
			AppendTagArray(PuzzleElementType.s4_0123);
		
		} else  if (maxConnectedInlineLength == 3){
			AppendTagArray(PuzzleElementType.s4_0234);
		
		} else  if (maxConnectedInlineLength == 2){
			AppendTagArray(PuzzleElementType.s4_0134);	
		}


	}

	/// <summary>
	/// Runs with three closed and three open sides. The longest wrapping run of None decides: 3
	/// means the closed sides are adjacent, 1 means they alternate, and 2 goes to the pattern tests
	/// below.
	/// </summary>
	void ExactDefine_s3(){
		bool none = false;
		int noneInlineLength = 0;
		int maxNoneInlineLength = 0;
		for (int i = 0; i < connections.Length; i++) {		
			if (connections[i] == ConnectionType.None && !none){
				none = true;
				noneInlineLength ++;
				if (noneInlineLength> maxNoneInlineLength){
					maxNoneInlineLength = noneInlineLength;
				}
			} else if (connections[i] == ConnectionType.None && none){
				noneInlineLength ++;
				if (noneInlineLength> maxNoneInlineLength){
					maxNoneInlineLength = noneInlineLength;
				}
			} else if (connections[i] == ConnectionType.Connected){
				none = false;
				noneInlineLength = 0;
			}
		}
		// Same wrap-around second pass as in ExactDefine_s4, here for a None run that reaches the
		// last side.
		if (none){
			for (int i = 0; i < connections.Length; i++) {		
				if (connections[i] == ConnectionType.None && !none){
					none = true;
					noneInlineLength ++;
					if (noneInlineLength> maxNoneInlineLength){
						maxNoneInlineLength = noneInlineLength;
					}
				} else if (connections[i] == ConnectionType.None && none){
					noneInlineLength ++;
					if (noneInlineLength> maxNoneInlineLength){
						maxNoneInlineLength = noneInlineLength;
					}
				} else if (connections[i] == ConnectionType.Connected){
					none = false;
					noneInlineLength = 0;
				}
			}
		}

		// Logs the run length with the tile's coordinates.
		Debug.Log("Max inline "+maxNoneInlineLength+" of the element "+id.x+" "+id.y);
		if (maxNoneInlineLength == 3){
			AppendTagArray(PuzzleElementType.s3_012);
		
		} else  if (maxNoneInlineLength == 1){
			AppendTagArray(PuzzleElementType.s3_024);
		
		} else  if (maxNoneInlineLength == 2 ){
			// Each test checks one open-side pattern under all six rotations, with offsets 0,2,3
			// here, then 0,1,3, 0,3,4 and 0,3,5. Every case with a longest closed run of 2 matches
			// at least one; when several match, each AppendTagArray replaces the prior core tag,
			// so the last match is kept.
			if ((connections[0] == ConnectionType.Connected && connections[2] == ConnectionType.Connected 
				&& connections[3] == ConnectionType.Connected)||(connections[1] == ConnectionType.Connected 
				&& connections[3] == ConnectionType.Connected && connections[4] == ConnectionType.Connected)||
				(connections[2] == ConnectionType.Connected && connections[4] == ConnectionType.Connected 
				&& connections[5] == ConnectionType.Connected)||(connections[3] == ConnectionType.Connected 
				&& connections[5] == ConnectionType.Connected && connections[0] == ConnectionType.Connected)||
				(connections[4] == ConnectionType.Connected && connections[0] == ConnectionType.Connected 
				&& connections[1] == ConnectionType.Connected) || (connections[5] == ConnectionType.Connected 
				&& connections[1] == ConnectionType.Connected && connections[2] == ConnectionType.Connected)){	

			AppendTagArray(PuzzleElementType.s3_023);	
			}

			if ((connections[0] == ConnectionType.Connected && connections[1] == ConnectionType.Connected 
				&& connections[3] == ConnectionType.Connected)||(connections[1] == ConnectionType.Connected 
				&& connections[2] == ConnectionType.Connected && connections[4] == ConnectionType.Connected)||
				(connections[2] == ConnectionType.Connected && connections[3] == ConnectionType.Connected 
				&& connections[5] == ConnectionType.Connected)||(connections[3] == ConnectionType.Connected 
				&& connections[4] == ConnectionType.Connected && connections[0] == ConnectionType.Connected)||
				(connections[4] == ConnectionType.Connected && connections[5] == ConnectionType.Connected 
				&& connections[1] == ConnectionType.Connected)||(connections[5] == ConnectionType.Connected 
				&& connections[0] == ConnectionType.Connected && connections[2] == ConnectionType.Connected)){	

			AppendTagArray(PuzzleElementType.s3_013);	
			}

			if ((connections[0] == ConnectionType.Connected && connections[3] == ConnectionType.Connected 
				&& connections[4] == ConnectionType.Connected)||(connections[1] == ConnectionType.Connected 
				&& connections[4] == ConnectionType.Connected && connections[5] == ConnectionType.Connected)||
				(connections[2] == ConnectionType.Connected && connections[5] == ConnectionType.Connected 
				&& connections[0] == ConnectionType.Connected)||(connections[3] == ConnectionType.Connected 
				&& connections[0] == ConnectionType.Connected && connections[1] == ConnectionType.Connected)||
				(connections[4] == ConnectionType.Connected && connections[1] == ConnectionType.Connected 
				&& connections[2] == ConnectionType.Connected) || (connections[5] == ConnectionType.Connected 
				&& connections[2] == ConnectionType.Connected && connections[3] == ConnectionType.Connected)){	

			AppendTagArray(PuzzleElementType.s3_034);	
			}

			if ((connections[0] == ConnectionType.Connected && connections[3] == ConnectionType.Connected 
				&& connections[5] == ConnectionType.Connected)||(connections[1] == ConnectionType.Connected 
				&& connections[4] == ConnectionType.Connected && connections[0] == ConnectionType.Connected)||
				(connections[2] == ConnectionType.Connected && connections[5] == ConnectionType.Connected 
				&& connections[1] == ConnectionType.Connected)||(connections[3] == ConnectionType.Connected 
				&& connections[0] == ConnectionType.Connected && connections[2] == ConnectionType.Connected)||
				(connections[4] == ConnectionType.Connected && connections[1] == ConnectionType.Connected 
				&& connections[3] == ConnectionType.Connected) || (connections[5] == ConnectionType.Connected 
				&& connections[2] == ConnectionType.Connected && connections[4] == ConnectionType.Connected)){	

			AppendTagArray(PuzzleElementType.s3_035);	
			}

		}
	}

	/// <summary>
	/// Runs with two open and four closed sides. The longest wrapping None run is 4 when the open
	/// sides touch, 3 with one closed side between them and 2 when they face each other. Example:
	/// C, N, N, C, N, N gives runs of 2 and 2 even across the wrap, so s2_03.
	/// </summary>
	void ExactDefine_s2(){
		bool none = false;
		int noneInlineLength = 0;
		int maxNoneInlineLength = 0;
		for (int i = 0; i < connections.Length; i++) {		
			if (connections[i] == ConnectionType.None && !none){
				none = true;
				noneInlineLength ++;
				if (noneInlineLength> maxNoneInlineLength){
					maxNoneInlineLength = noneInlineLength;
				}
			} else if (connections[i] == ConnectionType.None && none){
				noneInlineLength ++;
				if (noneInlineLength> maxNoneInlineLength){
					maxNoneInlineLength = noneInlineLength;
				}
			} else if (connections[i] == ConnectionType.Connected){
				none = false;
				noneInlineLength = 0;
			}
		}
		if (none){
			for (int i = 0; i < connections.Length; i++) {		
				if (connections[i] == ConnectionType.None && !none){
					none = true;
					noneInlineLength ++;
					if (noneInlineLength> maxNoneInlineLength){
						maxNoneInlineLength = noneInlineLength;
					}
				} else if (connections[i] == ConnectionType.None && none){
					noneInlineLength ++;
					if (noneInlineLength> maxNoneInlineLength){
						maxNoneInlineLength = noneInlineLength;
					}
				} else if (connections[i] == ConnectionType.Connected){
					none = false;
					noneInlineLength = 0;
				}
			}
		}

		if (maxNoneInlineLength == 4){
			AppendTagArray(PuzzleElementType.s2_01);
		
		} else  if (maxNoneInlineLength == 3){
			AppendTagArray(PuzzleElementType.s2_02);
		
		} else  if (maxNoneInlineLength == 2){
			AppendTagArray(PuzzleElementType.s2_03);	
		}

	}

	/// <summary>
	/// The list keeps at most one core shape, or s0, next to any other tags. None clears it all. A
	/// tag that is neither None, s0 nor in coreForms leaves the list unchanged.
	/// </summary>
	void AppendTagArray(PuzzleElementType _newTag){
		// None is neither in coreForms nor s0, so the next branch is skipped and the list holds
		// None alone.
		if (_newTag == PuzzleElementType.None){
			elementType.Clear();
			elementType.Add(_newTag);
		}
		if (coreForms.Contains(_newTag) || _newTag == PuzzleElementType.s0){
			// After each Remove, i steps back so the item shifted into slot i is checked too.
			for (int i = 0; i < elementType.Count; i++) {
				if (coreForms.Contains(elementType[i]) || elementType[i] == PuzzleElementType.None || elementType[i] == PuzzleElementType.s0){
					elementType.Remove(elementType[i]);
					i--;
				}
			}
			elementType.Add(_newTag);
		}
	}

	/// <summary>
	/// Closes each side this tile marks Connected whose neighbour's facing side is not Connected,
	/// reshaping after each change; both branches make the same change, whether or not the
	/// neighbour is tagged None.
	/// </summary>
	public void CutTierIfNotNeeded(){
		for (int i = 0; i < neighbours.Length; i++) {
			int s1 = neighSideDict[neighbours[i].id];
			int s2 = GetOtherSide(s1);

			if (neighbours[i] != null && !neighbours[i].elementType.Contains(PuzzleElementType.None)){				
				if (connections[s1] == ConnectionType.Connected && neighbours[i].connections[s2] != ConnectionType.Connected){

					connections[s1] = ConnectionType.None;
					charges[s1] =  ChargeType.None;
					DefinePlateType();

				}
			}
		
			if (neighbours[i] != null && neighbours[i].elementType.Contains(PuzzleElementType.None)){				
				if (connections[s1] == ConnectionType.Connected && neighbours[i].connections[s2] != ConnectionType.Connected){
				

					connections[s1] = ConnectionType.None;
					charges[s1] =  ChargeType.None;
					DefinePlateType();
				

				}
			}
		}

		// For a tile not tagged None with fewer than sidesNum neighbours, every side that no
		// neighbour maps to in neighSideDict is closed, and the shape is defined once afterwards.
		if (!elementType.Contains(PuzzleElementType.None) && neighbours.Length<sidesNum){
				for (int s1 = 0; s1 < sidesNum; s1++) {		
					if (!neighSideDict.ContainsValue(s1)){
					charges[s1] = ChargeType.None;
					connections[s1] = ConnectionType.None;}
				}
		DefinePlateType();
		}

	}

	

	/// <summary>
	/// Opposite side on the ring: adds half the side count and wraps. With six sides, 1 becomes 4
	/// and 4 becomes 7, wrapped to 1.
	/// </summary>
	int GetOtherSide (int i) {
		i+=connections.Length/2;
		if (i>=connections.Length){
				i-=connections.Length;		
		}
		return i;
	}

	public void AdjustRotation(){
		
	}


	/// <summary>
	/// Resets the tile when no neighbour pushes Out into it: every side goes to None, the tag
	/// becomes None alone, and each neighbour whose facing side is In, meaning a tile this one
	/// charged, gets the same check. A reset tile has no In side left, so no neighbour's call comes
	/// back to it.
	/// </summary>
	public void TransformToNoneIfUncharged(){
		bool allRegular = true;
		for (int i = 0; i < neighbours.Length; i++) {
						int s = neighSideDict[neighbours[i].id];
						int os = GetOtherSide(s);
					
							if (neighbours[i].charges[os] == ChargeType.Out) {
								allRegular = false;
							}
						
		
		}
		if (allRegular){
			// Fresh six-entry arrays replace the old ones instead of editing them in place.
			connections = new ConnectionType[]{ConnectionType.None, ConnectionType.None, ConnectionType.None,ConnectionType.None,ConnectionType.None,ConnectionType.None};
			charges = new ChargeType [] {ChargeType.None, ChargeType.None, ChargeType.None, ChargeType.None, ChargeType.None, ChargeType.None};
			AppendTagArray(PuzzleElementType.None);
			for (int i = 0; i < neighbours.Length; i++) {
						int s = neighSideDict[neighbours[i].id];
						int os = GetOtherSide(s);
					
							// Runs after this tile's reset, so a called neighbour now sees this
							// side as None rather than Out when it makes its own check.
							if (neighbours[i].charges[os] == ChargeType.In) {
								NonMonoSextaPuzzleElement nmspe = neighbours[i] as NonMonoSextaPuzzleElement;
								nmspe.TransformToNoneIfUncharged();
							}
						
		
			}
		}
	}



}
