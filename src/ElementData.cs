/// <summary>
/// A forging element; its _level is the forge level it serves.
/// </summary>
public class ElementData : ItemData
{
}
