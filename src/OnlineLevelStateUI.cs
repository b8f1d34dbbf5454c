using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Online level state user interface.
/// </summary>
public class OnlineLevelStateUI : MonoBehaviour {

	public Image playerPointLine;  // Line of player's progress
	public Image opponentPointLine;  // Line of opponent's progress

	int totNods;  // Total amount of nodes in level

	// Use this for initialization
	void Start () {

		// The adapter and statistics are looked up two levels up, so this UI must sit at that
		// depth under the level object.
		INetworkAdapter _networkAdapter = transform.parent.parent.gameObject.GetComponentInChildren<INetworkAdapter>();  // Get network adapter

		_networkAdapter.OnGameStateUpdate += OnOpponentUpdate;  // Subscribe on network updating
		
		ILevelStatistics<IPuzzleElement> _levelStatistics = transform.parent.parent.gameObject.GetComponentInChildren<ILevelStatistics<IPuzzleElement>>();  // Get level statistics

		// The total node count arrives only through player updates.
		_levelStatistics.statisticsUpdateAction += OnPlayerUpdate;  // Subscribe on this function


		playerPointLine.fillAmount = 0;  // Start point line for player is empty
		opponentPointLine.fillAmount = 0;  // Start point line for opponent is empty

	}





	/// <summary>
	/// Raises the player update event.
	/// </summary>
	/// <param name="_updateData">Statistics update data.</param>
	public void OnPlayerUpdate( StatisticsUpdateData _updateData){

		totNods = _updateData.totalNodesNum;

		if (totNods > 0) {
			// Fill is connected nodes over total nodes, 30 of 120 giving 0.25.
			playerPointLine.fillAmount = Convert.ToSingle( _updateData.currentNodesNum)/ Convert.ToSingle ( totNods );
		}


	}

	/// <summary>
	/// Raises the opponent update event.
	/// </summary>
	/// <param name="_updateData">Game state update on oponent side.</param>
	public void OnOpponentUpdate( GameStateUpdate _updateData){
		
		// Opponent updates are ignored until the first player update has supplied the total,
		// avoiding division by zero.
		if (totNods > 0) {
			opponentPointLine.fillAmount = Convert.ToSingle( _updateData.ConnectedNodes)/ Convert.ToSingle ( totNods );
		}
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
