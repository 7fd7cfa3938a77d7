namespace EW
{
	/// <summary>
	/// Equipment type of an EquipList; no code names a member yet.
	/// </summary>
	public enum EW_EQUIP_TYPE
	{
	}
}
