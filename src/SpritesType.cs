/// <summary>
/// An enum with two sprite kinds, Normal and Edited, and nothing more.
/// </summary>
public enum SpritesType { Normal, Edited }
