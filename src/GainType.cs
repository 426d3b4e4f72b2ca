/// <summary>
/// Kinds of benefit: none, healing, extra defence, or hypnosis.
/// </summary>
public enum GainType
{
	None,
	Heal,
	Defence,
	Hypnosis
}
