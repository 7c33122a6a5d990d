//The game names no effect yet.
public enum EffectType
{
}
