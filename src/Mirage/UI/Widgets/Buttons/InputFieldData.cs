/*
 * Carries the placeholder text that InputField.SetData applies; a null value ends up as an empty
 * placeholder.
 */
namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class InputFieldData
    {
        public string PlaceholderText { get; private set; }
        public bool Localize { get; internal set; }
        public InputFieldData(string placeholderText = null, bool localize = true)
        {
            PlaceholderText = placeholderText;
        }
    }
}
