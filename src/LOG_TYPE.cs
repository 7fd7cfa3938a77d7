/// <summary>
/// Channel a Logger line belongs to.
/// </summary>
public enum LOG_TYPE
{
	Normal,
	AllInput,
	AttributeForge,
	GameManager,
	ItemCardController,
}
