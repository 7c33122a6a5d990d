/// <summary>
/// Names three curve kinds: kLinear, kQuadratic and KPow.
/// </summary>
public enum GraphType
{
	kLinear,
	kQuadratic,
	KPow,
}
