/// <summary>
/// A serializable value that pairs a spin reward item kind with an integer amount and a float
/// chance.
/// </summary>
[System.Serializable]
public struct SpinRewardItemValue
{
	public SpinRewardItemType itemType;

	public int itemValue;

	public float chance;
}
