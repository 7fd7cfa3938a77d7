/// <summary>
/// Shader preset; the value indexes EWShaderSet.shaderLib.
/// </summary>
public enum EWShaderType
{
	EWShaderType_Default = 0,
}
