/*
 * Describes one informational popup and hands itself to InfoPopupWindow.Show: title and message
 * text with their format arguments and localization flags, colours, an optional graphic prefab, up
 * to two buttons and a close button. Instances set up in the inspector act as templates. Every
 * Override, Append and Prepend method first checks whether this instance is a copy; if not, it
 * clones it, changes only the clone and returns it. Because a clone marks itself as a copy,
 * chaining several calls on the returned value edits that one clone in place instead of cloning
 * again.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using System;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Popups
{
    // ======================================================================== //


    [Serializable]
    public class InfoPopupData
    {
        public string Title => title;
        /// <summary>
        /// Falls back to a new empty array when no arguments were set, so formatting code never
        /// receives null.
        /// </summary>
        public object[] TitleFormatArguments => titleFormatArguments ?? new object[0];
        public bool LocalizeTitle => localizeTitle;
        public Color TitleColor => titleColor;
        public Color HeaderColor => headerColor;

        public GameObject PopupGraphicPrefab => popupGraphicPrefab;

        public string Message => message;
        public string MessageAppendage => messageAppendage;
        public object[] MessageFormatArguments => messageFormatArguments ?? new object[0];
        public bool LocalizeMessage => localizeMessage;

        public GameObject AdditionalContent => additionalContent;

        public bool Button1Enabled => enableButton1;
        public ButtonData Button1 => button1;
        public bool Button2Enabled => enableButton2;
        public ButtonData Button2 => button2;

        public bool ShowCloseButton => showCloseButton;
        /// <summary>
        /// Unlike the Override and Append methods, this setter writes to the instance it is called
        /// on, even a template that is not a copy.
        /// </summary>
        public Action CloseCallback
        {
            get => closeCallback;
            set => closeCallback = value;
        }


        // ---------------------------------------------------------------------------- //


        private bool isCopy;

        [SerializeField]
        private string title;

        /// <summary>
        /// Not serialized, so it starts null on inspector-made instances and is set only through
        /// OverrideTitleFormatArguments or carried over by Copy.
        /// </summary>
        private object[] titleFormatArguments;

        [SerializeField]
        private bool localizeTitle = true;

        [SerializeField]
        private Color titleColor = Color.white;

        [SerializeField]
        private Color headerColor = Color.white;

        [SerializeField]
        private GameObject popupGraphicPrefab;


        [SerializeField]
        private string message;

        /// <summary>
        /// Not serialized and not carried by Copy, so every fresh clone starts with an empty
        /// appendage that AppendMessage then extends.
        /// </summary>
        private string messageAppendage = "";

        private object[] messageFormatArguments;

        [SerializeField]
        private bool localizeMessage = true;


        private GameObject additionalContent;


        [SerializeField]
        private bool enableButton1 = true;

        [SerializeField]
        [HideIf(nameof(enableButton1), false)]
        private ButtonData button1;


        [SerializeField]
        private bool enableButton2 = false;

        [SerializeField]
        [HideIf(nameof(enableButton2), false)]
        private ButtonData button2;


        [SerializeField]
        private bool showCloseButton = true;

        private Action closeCallback;


	    // ------------------------------------------------------------------------ //


	    public InfoPopupData(string title, string message, ButtonData button1 = null, ButtonData button2 = null, bool showCloseButton = false)
        {
            this.title = title;
            this.message = message;

            this.button1 = button1;
            // This is true only when button1 is supplied, so passing a ButtonData turns the button on
            // and passing none turns it off. Callers should set the flag explicitly with
            // OverrideButton1Enabled if they depend on it.
            this.enableButton1 = button1 != null;

            this.button2 = button2;
            // Same rule as button1: a supplied button2 sets enableButton2 true.
            this.enableButton2 = button2 != null;

            this.showCloseButton = showCloseButton;
        }


        // ------------------------------------------------------------------------ //


        private InfoPopupData Copy()
        {
            // The constructor is given null buttons, which would set both enable flags false; the
            // object initializer runs after it and restores the original flags and the button
            // copies. Copy does not carry messageAppendage, additionalContent or closeCallback,
            // and the format argument arrays are assigned by reference, so clones share them with
            // the template.
            return new InfoPopupData(title, message, null, null)
            {
                isCopy = true,

                button1 = button1?.Copy(),
                button2 = button2?.Copy(),

                enableButton1 = enableButton1,
                enableButton2 = enableButton2,

                headerColor = headerColor,

                localizeMessage = localizeMessage,
                localizeTitle = localizeTitle,

                message = message,

                messageFormatArguments = messageFormatArguments,

                popupGraphicPrefab = popupGraphicPrefab,

                showCloseButton = showCloseButton,

                title = title,
                titleColor = titleColor,

                titleFormatArguments = titleFormatArguments
            };
        }


	    // ------------------------------------------------------------------------ //

        
        public InfoPopupData OverrideTitle(string title)
        {
            // Example: template.OverrideTitle(a).OverrideMessage(b) clones once, since the second
            // call sees isCopy true, while calling template.OverrideTitle(a) and then
            // template.OverrideMessage(b) gives two separate clones, each with only one change.
            var copy = isCopy ? this : Copy();
            copy.title = title;

            return copy;
        }

        public InfoPopupData OverrideTitleFormatArguments(params object[] args)
        {
            var copy = isCopy ? this : Copy();
            copy.titleFormatArguments = args;

            return copy;
        }


        public InfoPopupData OverrideMessage(string message)
        {
            var copy = isCopy ? this : Copy();
            copy.message = message;

            return copy;
        }

        public InfoPopupData OverrideMessageFormatArguments(params object[] args)
        {
            var copy = isCopy ? this : Copy();
            copy.messageFormatArguments = args;

            return copy;
        }

        public InfoPopupData AppendMessage(string messageAppendage)
        {
            var copy = isCopy ? this : Copy();
            // Appends rather than replaces: AppendMessage("x").AppendMessage("y") leaves the
            // clone's appendage as "xy".
            copy.messageAppendage += messageAppendage;

            return copy;
        }


        public InfoPopupData OverrideButton1Enabled(bool enabled)
        {
            var copy = isCopy ? this : Copy();
            copy.enableButton1 = enabled;

            return copy;
        }

        /// <summary>
        /// When button1 is null the label is left unset, but a clone is still made and returned,
        /// keeping the chain usable.
        /// </summary>
        public InfoPopupData OverrideButton1Label(string label, bool localize = true)
        {
            var copy = isCopy ? this : Copy();
            if(copy.button1 != null)
            {
                copy.button1.Label = label;
                copy.button1.Localize = localize;
            }

            return copy;
        }

        public InfoPopupData OverrideButton1LabelFormatArguments(params object[] args)
        {
            var copy = isCopy ? this : Copy();
            if(copy.button1 != null)
            {
                copy.button1.LabelFormatArguments = args;
            }

            return copy;
        }

        public InfoPopupData OverrideButton1Callback(Action callback)
        {
            var copy = isCopy ? this : Copy();
            if(copy.button1 != null)
            {
                copy.button1.Callback = callback;
            }

            return copy;
        }

        /// <summary>
        /// The previous callback is captured now, so the wrapper runs callback and then whatever
        /// button1 held at this moment; a later OverrideButton1Callback replaces the whole chain.
        /// </summary>
        public InfoPopupData PrependButton1Callback(Action callback)
        {
            var copy = isCopy ? this : Copy();
            if(copy.button1 != null)
            {
                var previousCallback = copy.button1.Callback;
                copy.button1.Callback = () =>
                {
                    callback.Dispatch();
                    previousCallback.Dispatch();
                };
            }

            return copy;
        }

        /// <summary>
        /// Mirror of PrependButton1Callback: runs the earlier callback first and the new one after
        /// it.
        /// </summary>
        public InfoPopupData AppendButton1Callback(Action callback)
        {
            var copy = isCopy ? this : Copy();
            if(copy.button1 != null)
            {
                var previousCallback = copy.button1.Callback;
                copy.button1.Callback = () =>
                {
                    previousCallback.Dispatch();
                    callback.Dispatch();
                };
            }

            return copy;
        }


        public InfoPopupData OverrideButton2Label(string label, bool localize = true)
        {
            var copy = isCopy ? this : Copy();
            if(copy.button2 != null)
            {
                copy.button2.Label = label;
                copy.button2.Localize = localize;
            }

            return copy;
        }

        /// <summary>
        /// Takes a plain array rather than params, so callers must build the array themselves.
        /// </summary>
        public InfoPopupData OverrideButton2LabelFormatArguments(object[] args)
        {
            var copy = isCopy ? this : Copy();
            if(copy.button2 != null)
            {
                copy.button2.LabelFormatArguments = args;
            }

            return copy;
        }

        public InfoPopupData OverrideButton2Callback(Action callback)
        {
            var copy = isCopy ? this : Copy();
            if(copy.button2 != null)
            {
                copy.button2.Callback = callback;
            }

            return copy;
        }

        /// <summary>
        /// Works like PrependButton1Callback on button2, leaving a null button2 untouched.
        /// </summary>
        public InfoPopupData PrependButton2Callback(Action callback)
        {
            var copy = isCopy ? this : Copy();
            if(copy.button2 != null)
            {
                var previousCallback = copy.button2.Callback;
                copy.button2.Callback = () =>
                {
                    callback.Dispatch();
                    previousCallback.Dispatch();
                };
            }

            return copy;
        }

        public InfoPopupData AppendButton2Callback(Action callback)
        {
            var copy = isCopy ? this : Copy();
            if(copy.button2 != null)
            {
                var previousCallback = copy.button2.Callback;
                copy.button2.Callback = () =>
                {
                    previousCallback.Dispatch();
                    callback.Dispatch();
                };
            }

            return copy;
        }


        /// <summary>
        /// On a fresh clone the captured previous value is null, because Copy does not carry
        /// closeCallback; on a clone already being chained it is the callback built so far.
        /// </summary>
        public InfoPopupData PrependCloseButtonCallback(Action callback)
        {
            var copy = isCopy ? this : Copy();

            var previous = copy.closeCallback;
            copy.closeCallback = () =>
            {
                callback.Dispatch();
                previous.Dispatch();
            };

            return copy;
        }

        public InfoPopupData AppendCloseButtonCallback(Action callback)
        {
            var copy = isCopy ? this : Copy();

            var previous = copy.closeCallback;
            copy.closeCallback = () =>
            {
                previous.Dispatch();
                callback.Dispatch();
            };

            return copy;
        }


        /// <summary>
        /// Shows this exact instance; when overrides were used, call Show on the returned clone,
        /// since a template is left unchanged by them.
        /// </summary>
        public void Show()
        {
            InfoPopupWindow.Show(this);
        }
    }


    // ======================================================================== //
}
