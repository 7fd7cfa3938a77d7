using System.Collections.Generic;

public partial class GameManager
{
    /// <summary>
    /// The inverse of SaveList: appends the strings saved under name, if any.
    /// </summary>
    public void LoadList(SaveObject saveObject, List<string> list, string name) {
        SaveArray ray = saveObject[name] as SaveArray;
        if (ray == null) {
            return;
        }
        foreach (string value in ray) {
            list.Add(value);
        }
    }
}
