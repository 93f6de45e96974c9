/*
 * Classifies a character while splitting comma-separated text: normal, separator or encapsulation.
 */
namespace Pelsara.Framework.Helpers.CommaSeperatedValues
{
	public enum CharType
	{
		Normal,
		Seperator,
		Encapsulation
	}
}
