/// <summary>
/// Room name and whether this user is its master.
/// </summary>
public class OnlineLevelUserStatus
{
	public string roomName;
	public bool isMaster;
}
