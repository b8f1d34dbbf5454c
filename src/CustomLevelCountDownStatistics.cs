/*
 * Countdown statistics for custom puzzles: Start loads the time and points per element from the
 * config of the selected custom tier, and a finished level is reported with totalPoints 1 and
 * usedTime 0 whatever the progress.
 */
using UnityEngine;

public class CustomLevelCountDownStatistics : LevelCountDownStatistics {

	void Start () {		
		int config = MainGameManager.inst.selectedCustomTier;
		secondsPerNode = HubUserInfoManager.inst.puzzleConfigs [config].timePerElement;
		pointsPerNode = HubUserInfoManager.inst.puzzleConfigs [config].pointsPerElement;
		pointsPerLeftTime = HubUserInfoManager.inst.puzzleConfigs [config].pointPerLeftTime;
	}

	protected override void FinishLevel (bool _success)
	{
		Debug.Log ("STAT FINISH WITH RESULT " + _success);
		active = false;				
		if(finishLevel != null){
			Debug.Log ("STAT FINISH END EVENT " + _success);
			finishLevel (new FinishLevelResults(_success, 1, 0));
		}
	}

	void Update () {
	
	}
}
