/// <summary>
/// Material slot 0 to 3 of a MaterialGroup: body, equipment, "_alpha" equipment, "_linen".
/// </summary>
public enum MaterialType
{
	MaterialType_Armor_Transparent = 2,     // MaterialAnimUtil puts "_alpha" materials in slot 2
}
