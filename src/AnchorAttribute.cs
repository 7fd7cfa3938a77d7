/// <summary>
/// Marks a field as an anchor point on the model.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class AnchorAttribute : System.Attribute
{
}
