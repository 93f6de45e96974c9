using UnityEngine;

namespace Pelsara.Framework.ResourceAssets.Utils
{
    /// <inheritdoc />
    /// <summary>
    /// Automatically handles loading singleton scriptable objects.
    /// </summary>
    public abstract class SingletonScriptableObject<T> : ScriptableObject where T : SingletonScriptableObject<T>
    {
        /// <summary>
        /// SAVE_PATH and AutoCreateOnEditor are not used by the loading path shown here.
        /// </summary>
        private const string SAVE_PATH = "Assets/Resources";
        private static T instance;

        /// <summary>
        /// Returns the name of the file to use. The implementer of this class doesn't have to set this method.
        /// </summary>
        /// <inheritdoc />
        protected virtual string Filename
        {
            get { return typeof(T).Name; }
        }

        /// <summary>
        /// Whether the file may be auto-created in the editor.
        /// </summary>
        /// <inheritdoc />
        protected virtual bool AutoCreateOnEditor
        {
            get { return autoCreateOnEditor; }
        }

        /// <inheritdoc />
        /// <summary>
        /// The instance of this object.
        /// </summary>
        public static T Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed or unloaded asset as
                // missing, so it is loaded again.
                if (instance == null)
                {
                    // The lookup always uses the type name, not Filename, so the asset must sit
                    // directly under a Resources folder named after T.
                    T resource = Resources.Load<T>(typeof(T).Name);
                    if (resource == null)
                    {
                        // No fallback instance is created; a missing asset fails loudly on every
                        // access until it exists.
                        throw new UnityException($"Can't generate file of type {typeof(T).Name} on {Application.platform}");
                    }

                    instance = resource;
                }

                return instance;
            }
        }

        private bool autoCreateOnEditor = true;
    }
}
