/// <summary>
/// Combat constants. The damage, defence and scale sets are parallel: entry i is damage type i,
/// enabled by bit i+1 of a damage set (Attacker.CountHit) and picked by
/// EW_HIT_DAMAGE_TYPE_INDEX_TABLE i (BulletBase).
/// </summary>
public static class EW_CONST
{
	public static readonly EW_HIT_DAMAGE_TYPE[] EW_HIT_DAMAGE_SET = {
		EW_HIT_DAMAGE_TYPE.PHYSICAL,
		EW_HIT_DAMAGE_TYPE.FIRE,
		EW_HIT_DAMAGE_TYPE.ICE,
		EW_HIT_DAMAGE_TYPE.THUNDER,
		EW_HIT_DAMAGE_TYPE.POISON,
	};

	/// <summary>
	/// The Hit_Params slot of the resist against each damage type.
	/// </summary>
	public static readonly ATTRIBUTE_INDEX[] EW_HIT_DEFENCE_SET = {
		ATTRIBUTE_INDEX.DEFENSE,
		ATTRIBUTE_INDEX.T4_RESIST,
		ATTRIBUTE_INDEX.T3_RESIST,
		ATTRIBUTE_INDEX.T2_RESIST,
		ATTRIBUTE_INDEX.T1_RESIST,
	};

	public static readonly float[] DAMAGE_SCALE = { 1f, 1f, 1f, 1f, 1f };

	public static readonly EW_HIT_DOT_TYPE_SET[] EW_HIT_DOT_SET = { EW_HIT_DOT_TYPE_SET.FREEZE };

	/// <summary>
	/// The Hit_Params slot of each DoT's value, parallel to EW_HIT_DOT_SET.
	/// </summary>
	public static readonly int[] EW_HIT_DOT_VALUE_SET = { 25 };

	/// <summary>
	/// HIT_DamageDirectly compares the hash of its ID with this; string hashes differ from run to
	/// run, so it is taken at start-up. A base-damage core has the ID "BASE_DAMAGE".
	/// </summary>
	public static readonly int BASE_DAMAGE_CODE = "BASE_DAMAGE".GetHashCode();

	/// <summary>
	/// The last attack id handed out; a new attack raises it and takes the new value.
	/// </summary>
	public static int ATTACK_ID = 0;

	public const int LAYER_PLAYER_WEAPON = 8;
	public const int LAYER_ENEMY_WEAPON = 9;
	public const int LAYER_NONE = 10;

	/// <summary>
	/// Skill and route names; SkillUpgradeController joins them with "_" into keys such as
	/// "dash_damage".
	/// </summary>
	public const string SKILL_UPGRADE_TYPE_DASH = "dash";
	public const string SKILL_UPGRADE_TYPE_DEFENSE = "defense";
	public const string SKILL_UPGRADE_TYPE_CHARGE = "charge";
	public const string SKILL_UPGRADE_ROUTE_DAMAGE = "damage";
	public const string SKILL_UPGRADE_ROUTE_RAGE = "rage";
	public const string SKILL_UPGRADE_ROUTE_SPECIAL = "special";
}
