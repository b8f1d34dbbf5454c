/*
 * Tracks puzzle progress against a per-second countdown. Initialize counts the dead-end elements
 * and how many of them are charged, then starts TimeCounterRoutine, which allows totalNodesNum ×
 * secondsPerNode seconds and reports the remaining time each second. PuzzleChangeState recounts
 * charged dead ends after each change and ends the level as a success when all are charged. Once
 * time reaches zero, NearZeroTimeLeft fires each tick until ContinueCountDown ends the level as a
 * failure. FinishLevel clears active, which also stops the timer loop.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Outcome passed to finishLevel; the constructor takes victory first, then points, then time.
/// </summary>
public struct FinishLevelResults{
	public int totalPoints;
	public int usedTime;
	public bool victory;

	public FinishLevelResults(bool _victory, int _totalPoints, int _usedTime){
		victory = _victory;
		usedTime = _usedTime;
		totalPoints = _totalPoints;
	}
}

public class LevelCountDownStatistics : MonoBehaviour, ILevelStatistics<IPuzzleElement>, ICountDownStatMod {	
	public int totalNodesNum;
	public int currentNodesNum;
	public int _leftTime;
	public float startTime;
	public float levelTime;
	private IPuzzleElement[] puzzleElements;

	protected Action<StatisticsUpdateData> _statisticsUpdateAction;	
	protected Action<FinishLevelResults> _finishLevel;
	protected bool active;
	protected bool finalFinish;

//	METHODS FOR COUNTDOWN INTERFACE
	public int _maxProlong;
	public int _prolongCount;
	public int pointsPerNode;
	public int pointsPerLeftTime;
	public int secondsPerNode;
	protected bool countTime = true;
	public Action _NearZeroTimeLeft;



	#region ILevelStatistics implementation

	public Action<StatisticsUpdateData> statisticsUpdateAction {
		get {
			return _statisticsUpdateAction;
		}
		set {
			_statisticsUpdateAction = value;
		}
	}

	public Action<FinishLevelResults> finishLevel{
		get {
			return _finishLevel;
		}
		set {
			_finishLevel = value;
		}
	}

	#endregion

	/// <summary>
	/// Looks up per-element time and points from the config indexed by the player's achieved level.
	/// This must run before Initialize, whose routine reads secondsPerNode at once.
	/// </summary>
	void Start () {	
		secondsPerNode = HubUserInfoManager.inst.puzzleConfigs [HubUserInfoManager.inst.userData._levelAchieved].timePerElement;
		pointsPerNode = HubUserInfoManager.inst.puzzleConfigs [HubUserInfoManager.inst.userData._levelAchieved].pointsPerElement;
		pointsPerLeftTime = HubUserInfoManager.inst.puzzleConfigs [HubUserInfoManager.inst.userData._levelAchieved].pointPerLeftTime;

	}

	#region ILevelStatistics implementation

	public void Initialize(IPuzzleElement[] _puzzleElements){
		active = true;
		puzzleElements = _puzzleElements;
		totalNodesNum = 0;
		if(_puzzleElements != null){
			for(int i = 0; i < puzzleElements.Length; i++){
				if(puzzleElements[i].elementType.Contains(PuzzleElementType.DeadEnd_type)){
					totalNodesNum++;
				}
			}
			currentNodesNum = 0;
			for(int i = 0; i < puzzleElements.Length; i++){
				if(puzzleElements[i].charged && puzzleElements[i].elementType.Contains(PuzzleElementType.DeadEnd_type)){
					currentNodesNum++;
				}
			}
		}
		StartCoroutine (TimeCounterRoutine ());
	}

	public void PuzzleChangeState(){
		// A zero total, as left by a null array in Initialize, is recounted here. A puzzle without
		// any dead ends gives 0 == 0 below and finishes at once.
		if(totalNodesNum == 0){
			for (int i = 0; i < puzzleElements.Length; i++) {
				if (puzzleElements[i].elementType.Contains(PuzzleElementType.DeadEnd_type)) {
					totalNodesNum++;
				}					
			}
		} 
		currentNodesNum = 0;
		for(int i = 0; i < puzzleElements.Length; i++){
			if(puzzleElements[i].charged && puzzleElements[i].elementType.Contains(PuzzleElementType.DeadEnd_type)){
				currentNodesNum++;
			}
		}

		if (statisticsUpdateAction != null) {
			statisticsUpdateAction.Invoke (new StatisticsUpdateData (0, 0, Convert.ToInt32 (leftTime)));
		}
		if (currentNodesNum == totalNodesNum) {
			FinishLevel(true);
		}
	}

	protected virtual void FinishLevel(bool _success){
		Debug.Log ("STAT FINISH WITH RESULT " + _success);
		active = false;		
		if(finishLevel != null){
			Debug.Log ("STAT FINISH END EVENT " + _success);
			// totalNodesNum fills totalPoints and the remaining seconds fill usedTime.
			finishLevel (new FinishLevelResults(_success, totalNodesNum, Convert.ToInt32(leftTime)));
		}
	}

	public IEnumerator TimeCounterRoutine(){		
		startTime = Time.time;
		levelTime = Time.time - startTime;
		// This first part of the routine runs inside Initialize's StartCoroutine call: 5 dead ends
		// at 8 seconds each start the clock at 40.
		_leftTime = totalNodesNum * secondsPerNode;
		while (active) {
			yield return new WaitForSeconds(1f);	
			levelTime = Time.time - startTime;
			if(countTime){
				_leftTime--;
				// The counter keeps going below zero, and the callback repeats every second until
				// ContinueCountDown sets finalFinish.
				if (leftTime <= 0) {					
					if(!finalFinish && NearZeroTimeLeft != null){
						NearZeroTimeLeft();
					}					
				}
			}


			if (statisticsUpdateAction != null) {
				statisticsUpdateAction.Invoke (new StatisticsUpdateData (0, 0, Convert.ToInt32 (_leftTime)));
			}
		} 
	}
	#endregion	

	public void PauseGame(){		
		countTime = !countTime;
	}

	/// <summary>
	/// The argument is stored as countTime, so true keeps the clock running and false stops it.
	/// </summary>
	public void PauseGame(bool _pause){		
		countTime = _pause;
	}

	void Update(){}


	#region ICountDownStatMod methods
	public void ContinueCountDown(){
		// Does nothing while time remains; otherwise it blocks further near-zero callbacks and
		// reports failure.
		if(leftTime <= 0){
			finalFinish = true;
			FinishLevel (false);
		}		
	}

	public int leftTime{
		get{
			return this._leftTime;
		}
		set{
			this._leftTime = value;
		}
	}

	public int maxPlolong{
		get{
			return this._maxProlong;
		}
		set{
			this._maxProlong = value;
		}
	}

	public int prolongCount{
		get{
			return this._prolongCount;
		}
		set{
			this._prolongCount = value;
		}
	}

	public Action NearZeroTimeLeft{
		get{
			return this._NearZeroTimeLeft;
		}
		set{
			this._NearZeroTimeLeft = value;
		}
	}	

	public void UpdateCountdownAction (){

	}

	#endregion
}
