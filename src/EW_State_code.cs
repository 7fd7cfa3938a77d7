/// <summary>
/// The animation codes of one actor state, one per clip of that state.
/// </summary>
[System.Serializable]
public class EW_State_code
{
	public int[] code = new int[0];
}
