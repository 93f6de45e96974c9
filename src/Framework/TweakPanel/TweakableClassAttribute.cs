using System;
using UnityEngine.Scripting;

namespace Pelsara.Framework.TweakPanel
{
    /// <summary>
    /// Using this attribute makes the members from the flagged class appear on the tweak panel.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TweakableClassAttribute : PreserveAttribute
    {
        /// <summary>
        /// Used as the constructor default, so a class flagged without a category name lands in
        /// this category.
        /// </summary>
        public const string DEFAULT_CATEGORY_NAME = "General";

        /// <summary>
        /// Name of the tweak category for this field.
        /// </summary>
        private string categoryName;

        /// <summary>
        /// Name of a property to use to decide item names
        /// </summary>
        private string titleProperty;
        /// <summary>
        /// Only settable as a named argument on the attribute, since the constructor takes just the
        /// category name.
        /// </summary>
        public string TitleProperty { get => titleProperty; set => titleProperty = value; }

        /// <summary>
        /// Name of the tweak category for this field.
        /// </summary>
        public string CategoryName { get => categoryName; }

        /// <summary>
        /// Defines a class that has the CategoryField attribute as a category
        /// </summary>
        /// <param name="categoryName">name of the category</param>
        public TweakableClassAttribute(string categoryName = DEFAULT_CATEGORY_NAME)
        {

            // Stored as passed, so an explicit null or empty name is kept rather than replaced by
            // the default.
            this.categoryName = categoryName;

        }
    }
}
