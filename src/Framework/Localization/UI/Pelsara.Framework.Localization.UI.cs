/*
 * Delegate that returns a parameter value, typed as object, when it is invoked for localization
 * UI.
 */
namespace Pelsara.Framework.Localization.UI
{
	public delegate object LocalizationParameterDelegate();
}
