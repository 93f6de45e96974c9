using System;

namespace Pelsara.Framework.TweakPanel {

    /// <summary>
    /// The tasks concerning tweak panel system.
    /// </summary>
    public interface ITweakPanelService {

        /// <summary>
        /// Registers an instance to be tweakable.
        /// </summary>
        /// <param name="instance">The tweakable instance.</param>
        void RegisterTweakableObject(object instance);

        /// <summary>
        /// Un-registers the given tweakable instance.
        /// </summary>
        /// <param name="instance">The tweakable instance.</param>
        void UnregisterTweakableObject(object instance);

        /// <summary>
        /// Adds a named action for the given target.
        /// </summary>
        /// <param name="target">The target the action belongs to.</param>
        /// <param name="action">The action to be invoked.</param>
        /// <param name="name">The name of the action.</param>
        void AddTweakAction(object target, Action action, string name);

        /// <summary>
        /// Returns true if panel is currently open.
        /// </summary>
        /// <returns>True if open. False otherwise.</returns>
        bool IsOpen();
    }
}
