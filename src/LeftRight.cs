/// <summary>
/// Left and right directions, numbered from 1 rather than 0.
/// </summary>
public enum LeftRight {
	LEFT = 1,
	RIGHT = 2
}
