/// <summary>
/// Marks an asset field that is resolved late, by the id kept beside it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class LateAttribute : System.Attribute
{
}
