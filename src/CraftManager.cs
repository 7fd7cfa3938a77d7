/*
 * Builds static lookup tables when the component starts, then serves forging data to static
 * callers. It provides weighted random rolls of weapon or armor attributes, conversion between
 * attribute strings and hit parameters, per-level attribute worth, and forge cost, success cost
 * and effect lookups. Start fills both parse tables, then the two craft dictionaries keyed by
 * attribute id, then takes the three forge arrays from their assets. Every static method reads
 * these static fields, so none of them works until a CraftManager has run Start. Each roll also
 * writes _attStr, so readers see the display name id of the most recent roll.
 */
using UnityEngine;
using System.Collections.Generic;
public class CraftManager : MonoBehaviour
{
	//武器锻造
	public ForgeAttributeDataBase _weaponCraftDic;
	/// <summary>
	/// Filled from _weaponCraftDic in LoadCraftFile and keyed by each row's _attributeId. It is
	/// static so the static roll and lookup methods can reach it.
	/// </summary>
	private static Dictionary < string, ForgeAttributeData> _weaponCraftData;//武器属性Roll点字典
	
	//防具锻造
	public ForgeAttributeDataBase _armorCraftDic;
	private static Dictionary < string, ForgeAttributeData> _armorCraftData;//防具属性Roll点字典
	
	//字符串对应的属性
	private static Dictionary <string, EW_HIT_PARAMS> _attributeParseData;
	
	//属性对应的字符串
	private static Dictionary <EW_HIT_PARAMS, string> _attReverseParseData;
	
	//锻造花费
	public ForgeCostDataBase _forgeCostDataBase;
	/// <summary>
	/// These arrays are set in GenerateForgeList and indexed by level or forge count minus one.
	/// </summary>
	private static ForgeCostData[] _forgeCostDataList;
	
	//锻造成功额外花费
	public ForgeSuccessAddCostDataBase _forgeSuccessAddCostDataBase;
	private static ForgeSuccessAddCostData[] _forgeSuccessAddCostDataList;
	
	//锻造效果
	public ForgeEffectDataBase _forgeEffectDataBase;
	private static ForgeEffectData[] _forgeEffectDataList;

    /// <summary>
    /// Each GenerateWeaponCraft or GenerateArmorCraft call overwrites this with the rolled row's
    /// display name id, and every caller shares the one value.
    /// </summary>
    public static string _attStr = string.Empty;// 词条显示中缀内容

	private void GenerateForgeList()
	{
		_forgeCostDataList = _forgeCostDataBase._dataTable;
		_forgeSuccessAddCostDataList = _forgeSuccessAddCostDataBase._dataTable;
		_forgeEffectDataList = _forgeEffectDataBase._dataTable;
	}

	private void LoadCraftFile()
	{
		//1.装载武器表
		_weaponCraftData = new Dictionary<string, ForgeAttributeData>();
		
		
		// Add throws on a repeated key, so each _attributeId may appear only once per table. The
		// weapon and armor dictionaries are separate, so the same id may appear in both.
		foreach (ForgeAttributeData data in _weaponCraftDic.dataTable)
		{
			_weaponCraftData.Add(data._attributeId,data);

		}
		//2.装载防具锻造列表
		_armorCraftData = new  Dictionary<string, ForgeAttributeData>();
		
		foreach (ForgeAttributeData data in _armorCraftDic.dataTable)
		{
			_armorCraftData.Add(data._attributeId,data);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// All four steps must finish before any static method is called. The parse tables and the
		// craft tables do not read each other, so their relative order does not matter.
		GenerateAttributeParseData();
		GenerateReverseAttributeParseData();
		LoadCraftFile();

		GenerateForgeList();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	/// <summary>
	/// Maps the attribute strings used in item and craft data to hit parameter slots. Because this
	/// uses indexer assignment, a repeated key would overwrite the earlier entry instead of
	/// throwing.
	/// </summary>
	private void GenerateAttributeParseData()
	{
		_attributeParseData = new Dictionary<string, EW_HIT_PARAMS>();
		_attributeParseData["attack"]              =  EW_HIT_PARAMS.PHYSICAL_DAMAGE;
		_attributeParseData["fire_att"]            =  EW_HIT_PARAMS.FIRE_DAMAGE;
		_attributeParseData["posion_att"]          =  EW_HIT_PARAMS.POISON_DAMAGE;
		_attributeParseData["thunder_att"]         =  EW_HIT_PARAMS.THUNDER_DAMAGE;
		_attributeParseData["ice_att"]             =  EW_HIT_PARAMS.ICE_DAMAGE;
		_attributeParseData["crit_rate"]           =  EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE;
		_attributeParseData["crit_damage"]         =  EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE;
		_attributeParseData["exp_add"]             =  EW_HIT_PARAMS.EXP_ADD;
		_attributeParseData["rage_restore"]        =  EW_HIT_PARAMS.RAGE_RESTORE;
		_attributeParseData["mana_restore"]        =  EW_HIT_PARAMS.MANA_RESTORE;
		_attributeParseData["hp_restore"]          =  EW_HIT_PARAMS.HP_RESTORE;
		_attributeParseData["run_speed_p"]         =  EW_HIT_PARAMS.RUN_SPEED_PERCENT;
		_attributeParseData["hp"]                  =  EW_HIT_PARAMS.HITPOINT;
		_attributeParseData["mana"]                =  EW_HIT_PARAMS.MANAPOINT;
		_attributeParseData["fire_resist"]         =  EW_HIT_PARAMS.FIRE_RESIST;
		_attributeParseData["posion_resist"]       =  EW_HIT_PARAMS.POISON_RESIST;
		_attributeParseData["thunder_resist"]      =  EW_HIT_PARAMS.THUNDER_RESIST;
		_attributeParseData["ice_resist"]          =  EW_HIT_PARAMS.ICE_RESIST;
		_attributeParseData["def"]                 =  EW_HIT_PARAMS.PHYSICAL_RESIST;
	}
	/// <summary>
	/// This table is the exact inverse of the one above, entry for entry, so
	/// ReverseParseAttribute(ParseAttribute(s)) returns s for each of the 19 strings.
	/// </summary>
	private void GenerateReverseAttributeParseData()
	{
		_attReverseParseData = new Dictionary<EW_HIT_PARAMS,string>();
		_attReverseParseData[EW_HIT_PARAMS.PHYSICAL_DAMAGE]            = "attack";
		_attReverseParseData[EW_HIT_PARAMS.FIRE_DAMAGE]                = "fire_att";
		_attReverseParseData[EW_HIT_PARAMS.POISON_DAMAGE]              = "posion_att";
		_attReverseParseData[EW_HIT_PARAMS.THUNDER_DAMAGE]             = "thunder_att";
		_attReverseParseData[EW_HIT_PARAMS.ICE_DAMAGE]                 = "ice_att";
		_attReverseParseData[EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE]     = "crit_rate";
		_attReverseParseData[EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE]     = "crit_damage";
		_attReverseParseData[EW_HIT_PARAMS.EXP_ADD]                    = "exp_add";
		_attReverseParseData[EW_HIT_PARAMS.RAGE_RESTORE]               = "rage_restore";
		_attReverseParseData[EW_HIT_PARAMS.MANA_RESTORE]               = "mana_restore";
		_attReverseParseData[EW_HIT_PARAMS.HP_RESTORE]                 = "hp_restore";
		_attReverseParseData[EW_HIT_PARAMS.RUN_SPEED_PERCENT]          = "run_speed_p";
		_attReverseParseData[EW_HIT_PARAMS.HITPOINT]                   = "hp";
		_attReverseParseData[EW_HIT_PARAMS.MANAPOINT]                  = "mana";
		_attReverseParseData[EW_HIT_PARAMS.FIRE_RESIST]                = "fire_resist";
		_attReverseParseData[EW_HIT_PARAMS.POISON_RESIST]              = "posion_resist";
		_attReverseParseData[EW_HIT_PARAMS.THUNDER_RESIST]             = "thunder_resist";
		_attReverseParseData[EW_HIT_PARAMS.ICE_RESIST]                 = "ice_resist";
		_attReverseParseData[EW_HIT_PARAMS.PHYSICAL_RESIST]            = "def";
	}
	
	/// <summary>
	/// Rolls one random attribute for a weapon of star level itemStar, skipping any row whose id is
	/// in obviateList; a null list skips none. itemStar is 1-based, so itemStar 3 reads
	/// _contentList[2] for the value's min and max.
	/// </summary>
	public static EquipAttributes GenerateWeaponCraft(int itemStar, List<string> obviateList) 
	{
		EquipAttributes attribute = new EquipAttributes();
		int rollCount = _weaponCraftData.Count;
		// The array is sized for every row, then trimmed below to the number of rows actually
		// kept.
		RollData[] arrayRoll = new RollData [rollCount];
		Dictionary <string, ForgeAttributeData> .KeyCollection keyCol =  _weaponCraftData.Keys;
		int index = 0;
		foreach(string tmp in keyCol)
		{
			if (obviateList == null || !obviateList.Contains(tmp))
			{
				arrayRoll[index] = new RollData();
				arrayRoll[index]._value = _weaponCraftData[tmp]._attributeId;
				arrayRoll[index]._weight = _weaponCraftData[tmp]._weight;
				index++;
			}
		}
		// Drops the unfilled tail of the array. For example, 10 rows with 2 excluded leave index
		// at 8 and an 8-element array, so no empty slot reaches the roll.
		System.Array.Resize(ref arrayRoll, index);
		// Rows with a larger _weight are picked more often. _value carries the attribute id, which
		// is also the dictionary key used for the lookups below.
		RollData rollResult = RollUtility.GetRollResult(arrayRoll);

        _attStr = _weaponCraftData[rollResult._value]._displayNameId;

		attribute.HitParames = ParseAttribute(rollResult._value);
		ForgeAttributeData wData = _weaponCraftData[rollResult._value];
		attribute.HitValues = Random.Range(wData._contentList[itemStar -1]._min,wData._contentList[itemStar -1]._max);
		
		return attribute;
	}
	
	/// <summary>
	/// Follows the same steps as GenerateWeaponCraft but draws from the armor table.
	/// </summary>
	public static EquipAttributes GenerateArmorCraft(int itemStar, List<string> obviateList) 
	{
		EquipAttributes attribute = new EquipAttributes();
		int rollCount = _armorCraftData.Count;
		RollData[] arrayRoll = new RollData [rollCount];
		Dictionary <string, ForgeAttributeData> .KeyCollection keyCol =  _armorCraftData.Keys;
		int index = 0;
		foreach(string tmp in keyCol)
		{
			if (obviateList == null || !obviateList.Contains(tmp))
			{
				arrayRoll[index] = new RollData();
				arrayRoll[index]._value = _armorCraftData[tmp]._attributeId;
				arrayRoll[index]._weight = _armorCraftData[tmp]._weight;
				index++;
			}
		}
		System.Array.Resize(ref arrayRoll, index);
		RollData rollResult = RollUtility.GetRollResult(arrayRoll);
		_attStr = _armorCraftData[rollResult._value]._displayNameId;
		attribute.HitParames = ParseAttribute(rollResult._value);
		ForgeAttributeData aData = _armorCraftData[rollResult._value];
		attribute.HitValues = Random.Range(aData._contentList[itemStar -1]._min,aData._contentList[itemStar -1]._max);
		
		return attribute;
	}
	
	// 字符串转换为属性
	public static EW_HIT_PARAMS ParseAttribute(string attribute)
	{
		if (attribute == null)
		{
			Logger.logError(LOG_TYPE.AttributeForge,"null name attribute");
		}
		// An unknown string makes the indexer throw KeyNotFoundException, so callers must pass ids
		// that are keys of the parse table.
		return _attributeParseData[attribute];
	}
	
	// 属性转换为字符串
	public static string ReverseParseAttribute(EW_HIT_PARAMS param)
	{	
		return _attReverseParseData[param];
	}
	
	//嵌入属性列表获取武器属性值
	public static float GetWeaponAttValue(EW_HIT_PARAMS param, int level)
	{
		string attStr = ReverseParseAttribute(param);
		return _weaponCraftData[attStr]._contentList[level-1]._worth;
	}
	//嵌入属性列表获取防具属性值
	public static float GetArmorAttValue(EW_HIT_PARAMS param, int level)
	{
		string attStr = ReverseParseAttribute(param);
		return _armorCraftData[attStr]._contentList[level-1]._worth;
	}

	#region 锻造花费
	/// <summary>
	/// forgeTime is 1-based. For example, with 5 rows, values 1 to 5 map to indexes 0 to 4, while
	/// 0, negative values or 6 and above return null.
	/// </summary>
	public static ForgeCostData GetForgeCost(int forgeTime)
	{
		if (forgeTime -1 < _forgeCostDataList.Length && forgeTime > 0)
		{
			return _forgeCostDataList[forgeTime-1];
		}
		return null;
	}
	#endregion
	
	#region 额外的成功花费
	/// <summary>
	/// Uses the same 1-based range check as GetForgeCost, so level 1 reads the first row and an
	/// out-of-range level returns null.
	/// </summary>
	public static ForgeSuccessAddCostData GetForgeAddSuccessCost(int level)
	{
		if (level -1 < _forgeSuccessAddCostDataList.Length && level > 0)
		{
			return _forgeSuccessAddCostDataList[level-1];
		}
		return null;
	}
	#endregion
	
	#region 锻造效果
	/// <summary>
	/// Uses the same 1-based range check as the cost lookups and returns 0 when level is out of
	/// range.
	/// </summary>
	public static float GetForgeEffect(int level)
	{
		if (level -1 < _forgeEffectDataList.Length && level > 0)
		{
			return _forgeEffectDataList[level-1]._basicEffect;
		}
		return 0;
	}
	
	public static float GetForgeExtraAttack(int level)
	{
		if (level -1 < _forgeEffectDataList.Length && level > 0)
		{
			return _forgeEffectDataList[level-1]._extraAttack;
		}
		return 0;
	}
	
	/// <summary>
	/// An out-of-range level reports false, meaning no new attribute.
	/// </summary>
	public static bool GetForgeHasNewAttribute(int level)
	{
		if (level -1 < _forgeEffectDataList.Length && level > 0)
		{
			return _forgeEffectDataList[level-1]._hasNewAttribute;
		}
		return false;
	}
	#endregion
	
	#region 属性名查询
	/// <summary>
	/// Uses an indexer lookup, so an id missing from the weapon table throws instead of returning
	/// null.
	/// </summary>
	public static string GetWeaponAttName(string id)
	{
		return _weaponCraftData[id]._displayNameId;
	}	
	public static string GetArmorAttName(string id)
	{
		return _armorCraftData[id]._displayNameId;
	}
	#endregion
}
