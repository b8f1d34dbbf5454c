/// <summary>
/// Stages at which processing runs: none, prior, post or update.
/// </summary>
public enum ProcessTimeType
{
    None,
    Prior,
    Post,
    Update
}
