using System;

namespace Pelsara.Framework.TweakPanel
{
    /// <summary>
    /// Defines a clickable button within the tweak panel.
    /// </summary>
    public class TweakAction
    {
        /// <summary>
        /// The instance that has this method.
        /// </summary>
        public readonly object Target;

        /// <summary>
        /// Method that is invoked when this button is pressed.
        /// </summary>
        public readonly Action Action;

        /// <summary>
        /// Name that appears on the button.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Arguments are stored without checks, so a null action or name is accepted here.
        /// </summary>
        public TweakAction(object target, Action action, string name)
        {
            Target = target;
            Action = action;
            Name = name;
        }
    }
}
