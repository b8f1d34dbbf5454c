/// <summary>
/// Generic manager holding user data of type T and hub puzzle configs, with load and save.
/// </summary>
public interface IUserInfoManager<T> 
{
    T userData { get; set; }

    HubPuzzleConfig[] puzzleConfigs { get; set; }

    void LoadUserData ();

    void SaveUserData ();
}
