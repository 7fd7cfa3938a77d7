using System.Collections.Generic;

public partial class GameManager
{
    /// <summary>
    /// The inverse of SaveList: appends the strings saved under name, if any.
    /// </summary>
    public void LoadList(SaveObject saveObject, List<string> list, string name) {
        SaveArray array = saveObject[name] as SaveArray;
        if (array == null) {
            return;
        }
        foreach (string value in array) {
            list.Add(value);
        }
    }
}
