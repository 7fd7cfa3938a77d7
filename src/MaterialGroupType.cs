/// <summary>
/// Material group of an actor; group N uses MaterialManager._shaderSets[4N] to [4N+3].
/// </summary>
public enum MaterialGroupType
{
	MaterialGroupType_Hero,
	MaterialGroupType_Elite,
	MaterialGroupType_Monster,
}
