/// <summary>
/// The kinds of pooled pick-up; a quest item counts toward the pick-up quest.
/// </summary>
public enum PickUpType { QUEST_ITEM }
