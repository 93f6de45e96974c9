/*
 * Holds the settings for one button: label text with optional format arguments, label and image
 * colours, icon and background sprites, a click action, and flags for localizing the label and
 * closing the window. Unity serializes the fields marked with SerializeField. The format arguments
 * carry no such attribute and the callback is marked NonSerialized, so both exist only at runtime.
 * The colour getters treat default(Color) as "not set" and return null for it. Copy builds a new
 * instance that carries every field across.
 */
using System;
using UnityEngine;
using Pelsara.Mirage.UI.Windows;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    [Serializable]
    public class ButtonData
    {
        [SerializeField]
        string label;

        /// <summary>
        /// Read through LabelFormatArguments, which returns a fresh empty array instead of null.
        /// </summary>
        object[] labelFormatParameters;

        [SerializeField]
        Color labelColor;

        [SerializeField]
        Sprite image;

        [SerializeField]
        Color imageColor;

        [SerializeField]
        Sprite background;

        [NonSerialized]
        Action callback;

        /// <summary>
        /// Defaults to true both here and in the constructor.
        /// </summary>
        [SerializeField]
        bool localize = true;

        [SerializeField]
        bool closeWindow = true;

        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        public object[] LabelFormatArguments
        {
            get { return labelFormatParameters ?? new object[0]; }
            set { labelFormatParameters = value; }
        }

        public Color? LabelColor
        {
            // A colour equal to default(Color), with all channels zero, reads back as null, so
            // that colour cannot be stored as a real value. The setter reads value.Value, so
            // assigning null throws; assigning default(Color) is how to clear it.
            get { return labelColor == default(Color) ? null : labelColor; }
            set { labelColor = value.Value; }
        }

        public Sprite Image
        {
            get { return image; }
            set { image = value; }
        }

        public Color? ImageColor
        {
            // Same rule as LabelColor: default(Color) reads as null, and assigning null throws.
            get { return imageColor == default(Color) ? null : imageColor; }
            set { imageColor = value.Value; }
        }

        public Sprite Background
        {
            get { return background; }
            set { background = value; }
        }

        public Action Callback
        {
            get { return callback; }
            set { callback = value; }
        }

        public bool Localize
        {
            get { return localize; }
            set { localize = value; }
        }

        public bool CloseWindow
        {
            get { return closeWindow; }
            set { closeWindow = value; }
        }

        public ButtonData(string label, Sprite image = null, Action callback = null, bool closeWindow = true, bool localize = true)
        {
            this.label = label;
            this.image = image;
            this.callback = callback;
            this.closeWindow = closeWindow;
            this.localize = localize;
        }

        /// <summary>
        /// The constructor sets only five fields, so the initializer copies the others, such as
        /// background, both colours and the format arguments. The arguments array is shared by
        /// reference, not cloned.
        /// </summary>
        public ButtonData Copy()
        {
            return new ButtonData(label, image, callback, closeWindow, localize)
            {
                background = background, callback = callback, closeWindow = closeWindow, image = image, imageColor = imageColor, label = label, labelColor = labelColor,
                labelFormatParameters = labelFormatParameters, localize = localize
            };
        }
    }
}
