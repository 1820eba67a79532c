/// <summary>
/// Ball kinds; REGUALR is the only one defined.
/// </summary>
public enum BalssItemType
{
	REGUALR
}
