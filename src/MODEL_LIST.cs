namespace EW
{
	/// <summary>
	/// Model entry of an EquipList; no code names a member yet.
	/// </summary>
	public enum MODEL_LIST
	{
	}
}
