/*
 * Serializable enum of resource kinds, whose only member is Coins.
 */
namespace Bank
{
	[System.Serializable]
	public enum ResourceType
	{
		Coins
	}
}
