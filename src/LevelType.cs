/// <summary>
/// The two kinds of level, named like the aptitude and personality APIs and their upload folders.
/// </summary>
public enum LevelType {
	APTITUDE,
	PERSONALITY
}
