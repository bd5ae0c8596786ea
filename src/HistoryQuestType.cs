/// <summary>
/// What a quest counts; MissionsManager adds progress by type.
/// </summary>
public enum HistoryQuestType
{
    DISTANCE,
    JUMP_TRUNKS,
    PICK_UP,
    CREEPER,
    DESTROY,
    GAIN_COINS
}
