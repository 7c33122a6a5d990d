/// <summary>
/// Contract for anything that turns an input float x into a float value.
/// </summary>
public interface IGraphParameterData
{
	float GetValue(float x);
}
