/// <summary>
/// Room occupancy figures: current player count and the room's capacity.
/// </summary>
public class LevelRoomUpdateParams
{
	public int currentPlayersCount;
	public int maxPlayers;
}
