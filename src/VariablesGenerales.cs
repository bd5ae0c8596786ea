/// <summary>
/// Three static fields that any code can read or write; they hold no logic.
/// </summary>
public static class VariablesGenerales {

	public static GameType gameType;
	public static int skinChallengeID;
	public static int watchedVideos;

}
