/// <summary>
/// A serializable pair of a SpecialElementType and a float amount for it.
/// </summary>
[System.Serializable]
public class TowerSpecialValue
{
    public SpecialElementType type;
    public float value;
}
