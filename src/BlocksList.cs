/*
 * Lays out slots across a horizontal row of blocks, each one reference-resolution width wide.
 * CreateSlots clears the grid, works out how many blocks are needed, sizes the grid and creates
 * the blocks, then fills them in order with instantiated slot prefabs. Each slot prefab is paired
 * with a UniversalSlot<T> in slotsDict, and PressedSlot uses that dictionary to pass a press from
 * a slot component to its slot object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlocksList : MonoBehaviour, IUniversalList<UniversalSlotComponent>, IUniversalListSingleData {
	public GameObject blockPrefab;
	public int elementsPerBlock; 
	public GridLayoutGroup mainGridLayout;
	public CanvasScaler scaler;	
	public int blocksNum;
	public float blockStep;
	public Dictionary<UniversalSlotComponent, IUniversalSlotBase> slotsDict = new Dictionary<UniversalSlotComponent, IUniversalSlotBase>();

	void Start(){
		
	}

	#region IUniversalList<T> implementation

	public void CreateSlots<T>(List<T> storedVals, List<string> names, System.Action<T> _delegate, GameObject _slotPrefab){
		
	}

	#endregion

	public void CreateSlots<T>(ISlotsData<T> _slotsData){
		ClearChilds ();
		blocksNum = 0;
		// Rounds the block count up: 10 values with 4 per block leave remainder 2, giving 10/4+1 =
		// 3 blocks, while 8 values divide exactly into 2. elementsPerBlock must be nonzero, since
		// the integer modulo throws otherwise.
		float remainder = _slotsData.storedVals.Count % elementsPerBlock;
		if(Mathf.Abs(remainder) < 0.05f){
			blocksNum = _slotsData.storedVals.Count / elementsPerBlock;
		}else {
			blocksNum = (_slotsData.storedVals.Count / elementsPerBlock) + 1;
		}

		// The grid is blocksNum widths wide and one reference height tall, and blockStep keeps the
		// width of a single block.
		blockStep = scaler.referenceResolution.x;
		mainGridLayout.gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(scaler.referenceResolution.x*blocksNum, scaler.referenceResolution.y);
		Transform[] _blocks = CreateBlocks (blocksNum);
		GameObject _slotPrefab = _slotsData.slotPrefab;

		int elementsAdded = 0;
		int currBlock = 0;
		for(int i = 0; i < _slotsData.storedVals.Count; i++){
			if(currBlock < _blocks.Length){
				GameObject _slot = GameObject.Instantiate(_slotPrefab);
				_slot.transform.SetParent(_blocks[currBlock]);
				_slot.transform.localScale = Vector3.one;
				UniversalSlot<T> slot = new UniversalSlot<T>();
				slot.InitializeSlot(_slotsData.storedVals[i], _slotsData.names[i], _slotsData.delegateAction);
				_slot.GetComponent<UniversalSlotComponent>().InitializeSlotComponent(this, _slotsData.names[i]);
				// Slots whose access flag is false keep their text colour but at half opacity.
				if(!_slotsData.accessList[i]){
					Text textComp = _slot.GetComponentInChildren<Text>();
					if(textComp != null){
						Color c = textComp.color;
						textComp.color = new Color(c.r,c.g,c.b,0.5f);
					}
				}
				slotsDict.Add(_slot.GetComponent<UniversalSlotComponent>(), slot);
				Debug.Log("Slot value: " + _slotsData.names[i]);
				elementsAdded ++;
				// Once a block holds elementsPerBlock slots, filling moves on to the next block.
				if(elementsAdded >= elementsPerBlock){
					currBlock++;
					elementsAdded = 0;
				}
			}			
		}
	}
	
	public void PressedSlot(UniversalSlotComponent _pressedSlot){
		
		slotsDict[_pressedSlot].Pressed();
	}

	Transform[] CreateBlocks(int n){
		Transform[] _blocks = new Transform[n];
		for(int i = 0; i < n; i++){
			GameObject _block = GameObject.Instantiate(blockPrefab);
			_block.name = "Block " + i.ToString();
			_blocks[i] = _block.transform;
			_blocks[i].SetParent(mainGridLayout.transform);
			_blocks[i].localScale = Vector3.one;
		}
		return _blocks;
	}

	void ClearChilds(){
		// The array includes the grid's own transform at index 0, so only descendants from index 1
		// on are destroyed.
		Transform[] _childs = mainGridLayout.gameObject.GetComponentsInChildren<Transform>();
		for(int i = 1; i < _childs.Length; i++){
			GameObject _child = _childs[i].gameObject;
			GameObject.Destroy(_child);
		}
	}

	void Update(){}
}
