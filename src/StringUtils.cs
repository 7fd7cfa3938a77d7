using System.Text;

public class StringUtils
{
	/// <summary>
	/// Groups the digits by thousands, e.g. 1234567 gives "1,234,567".
	/// </summary>
	public static string GetSplitNumberString(int number)
	{
		return number.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// How often the equipment was forged out of the most it can be (its level plus 2), e.g. "1/3".
	/// </summary>
	public static string GetEquipmentForgeStr(int level, EquipAttList attList)
	{
		int forged = 0;
		foreach (EquipAttributes attribute in attList._equipAttributes)
		{
			if (!attribute.IsNature)
			{
				forged++;
			}
		}
		return forged + "/" + (level + 2);
	}

	public static string GetEquipmentForgeStr(ItemData itemData, EquipAttList attList)
	{
		return GetEquipmentForgeStr(itemData._level, attList);
	}

	/// <summary>
	/// One line for each armour attribute after the base value, from its localized name format.
	/// </summary>
	public static string GetArmorAttributeStr(EquipAttList attList)
	{
		StringBuilder text = new StringBuilder();
		for (int i = 1; i < attList._equipAttributes.Length; i++)
		{
			EquipAttributes attribute = attList._equipAttributes[i];
			string name = CraftManager.GetArmorAttName(CraftManager.ReverseParseAttribute(attribute.HitParames));
			if (text.Length > 0)
			{
				text.Append("\n");
			}
			text.Append(string.Format(LanguageTextManager.GetString(name), (int)attribute.HitValues));
		}
		return text.ToString();
	}
}
