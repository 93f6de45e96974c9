/*
 * Choices for how enum values are drawn, and whether items are identified by a field or a
 * property.
 */
namespace Pelsara.Framework.Enums
{
	public enum EnumDrawType
	{
		Dropdown,
		AsReference,
		MultiDropDown
	}

	public enum EnumItemIdentifierType
	{
		Field,
		Property
	}
}
