/// <summary>
/// Names the two item slots, item1 and item2.
/// </summary>
public enum ItemSlot
{
	item1,
	item2
}
