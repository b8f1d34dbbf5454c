/*
 * Online play contract with settable events for level load, room updates, received puzzle bytes,
 * game state, service messages and level finish. It also has calls to distribute level data, game
 * state and service messages, and to deserialize bytes into a requested type.
 */
using System;

public interface INetworkAdapter {
    Action<OnlineLevelUserStatus> OnOnlineLevelLoaded { get; set; }
    Action<LevelRoomUpdateParams> OnRoomStateUpdate { get; set; }
    Action<byte[]> OnOnlineLevelPuzzleReceived { get; set; }
    Action<GameStateUpdate> OnGameStateUpdate { get; set; }
    Action<string> OnServiceMessageReceived { get; set; }
    Action OnOnlineLevelFinished { get; set; }


    void DistributeLevelData<T>(T _levelData);
    void DistribureGameState(StatisticsUpdateData _ganeStateUpdate);
    void DistributeServiceMessage(string _serviceMessage);

    T DeserializeObject<T>(byte[] serilizedBytes);
}
