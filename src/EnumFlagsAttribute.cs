/// <summary>
/// Unity property attribute that holds no data and only marks fields.
/// </summary>
public class EnumFlagsAttribute : UnityEngine.PropertyAttribute
{
	public EnumFlagsAttribute() { }
}
