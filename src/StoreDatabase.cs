/// <summary>
/// The store's side of the item database.
/// </summary>
public class StoreDatabase
{
}
