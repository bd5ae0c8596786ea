/// <summary>
/// Kind of run; skin and online challenges change how GameController ends it.
/// </summary>
public enum GameType { Normal, Challenge, SkinChallenge, QuestChallenge, OnlineChallenge }
