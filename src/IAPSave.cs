/*
 * Holds one purchase record: an id, a money type and amount, two integer counts, a level, an
 * unlock marker and a calendar date. Save writes each field under a fixed key and Load reads the
 * same keys back with casts, so a key renamed in one method must be renamed in the other.
 */
using LitJson;

public class IAPSave
{
    public string _id;
    public string _moneyType;
    public float _moneyNumber;
    public int _hc;
    public int _sc;
    public int _level;
    public string _maxUnlockLevel;
    public int _year;
    public int _month;
    public int _day;

    public void Save(SaveObject saveObject, SaveDocument document)
    {
        saveObject["ID"] = _id;
        saveObject["type"] = _moneyType;
        saveObject["number"] = _moneyNumber;
        saveObject["hc"] = _hc;
        saveObject["sc"] = _sc;
        saveObject["level"] = _level;
        saveObject["maxUnlock"] = _maxUnlockLevel;
        saveObject["year"] = _year;
        saveObject["month"] = _month;
        saveObject["day"] = _day;
    }

    /// <summary>
    /// Stored keys differ from field names; for example _maxUnlockLevel is read from maxUnlock and
    /// _moneyNumber from number.
    /// </summary>
    public void Load(SaveObject saveObject, SaveDocument document)
    {
        _id = (string)saveObject["ID"];
        _moneyType = (string)saveObject["type"];
        _moneyNumber = (float)saveObject["number"];
        _hc = (int)saveObject["hc"];
        _sc = (int)saveObject["sc"];
        _level = (int)saveObject["level"];
        _maxUnlockLevel = (string)saveObject["maxUnlock"];
        _year = (int)saveObject["year"];
        _month = (int)saveObject["month"];
        _day = (int)saveObject["day"];

    }
}
