/// <summary>
/// Marks a tunable field: how far one change may move it, the values it stays between, and
/// optionally a chance and a value.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field)]
public class CorruptableAttribute : System.Attribute
{
	public float minChange;
	public float maxChange;
	public float minValue;
	public float maxValue;
	public float chance;
	public float value;

	public CorruptableAttribute(float minChange, float maxChange, float minValue, float maxValue)
	{
		this.minChange = minChange;
		this.maxChange = maxChange;
		this.minValue = minValue;
		this.maxValue = maxValue;
	}

	public CorruptableAttribute(float minChange, float maxChange, float minValue, float maxValue,
		float chance, float value) : this(minChange, maxChange, minValue, maxValue)
	{
		this.chance = chance;
		this.value = value;
	}
}
