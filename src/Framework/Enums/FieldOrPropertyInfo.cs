/*
 * Wraps either a reflected property or a reflected field behind one type, so callers can read a
 * member's value and label without caring which kind it is. Each constructor sets exactly one of
 * the two infos, and the implicit conversions let either kind be passed where this type is
 * expected. Equality and hashing use only the lowercased member name, so a field and a property
 * whose names differ only by case count as equal.
 */
using System.Reflection;
using Pelsara.Framework.Utilities;

namespace Pelsara.Framework.Enums
{
   public class FieldOrPropertyInfo
   {
      private readonly PropertyInfo propertyInfo;
      private readonly FieldInfo    fieldInfo;
      private readonly string       name;

      public FieldOrPropertyInfo(PropertyInfo propertyInfo)
      {
         this.propertyInfo = propertyInfo;
         fieldInfo         = null;
         // Lowercased once here so Equals and GetHashCode compare case-insensitively, e.g. "Speed"
         // and "speed" match.
         name              = propertyInfo.Name.ToLowerInvariant();
      }

      public FieldOrPropertyInfo(FieldInfo fieldInfo)
      {
         propertyInfo   = null;
         this.fieldInfo = fieldInfo;
         name           = fieldInfo.Name.ToLowerInvariant();
      }

      public string DisplayName
      {
         get { return propertyInfo != null ? StringUtility.GetHumanReadableText(propertyInfo.Name) : StringUtility.GetHumanReadableText(fieldInfo.Name); }
      }

      /// <summary>
      /// Properties are read with a null index argument list, as for an ordinary non-indexed
      /// property.
      /// </summary>
      public object GetValue(object target)
      {
         if (propertyInfo != null)
         {
            return propertyInfo.GetValue(target, null);
         }
         else
         {
            return fieldInfo.GetValue(target);
         }
      }

      public static implicit operator FieldOrPropertyInfo(PropertyInfo propertyInfo)
      {
         return new FieldOrPropertyInfo(propertyInfo);
      }

      public static implicit operator FieldOrPropertyInfo(FieldInfo fieldInfo)
      {
         return new FieldOrPropertyInfo(fieldInfo);
      }

      /// <summary>
      /// Compares names only; the declaring type and the member kind are ignored.
      /// </summary>
      protected bool Equals(FieldOrPropertyInfo other)
      {
         return string.Equals(this.name, other.name);
      }

      public override bool Equals(object obj)
      {
         if (ReferenceEquals(null, obj))
         {
            return false;
         }

         if (ReferenceEquals(this, obj))
         {
            return true;
         }

         if (obj.GetType() != this.GetType())
         {
            return false;
         }

         return this.Equals((FieldOrPropertyInfo) obj);
      }

      public override int GetHashCode()
      {
         return name != null ? this.name.GetHashCode() : 0;
      }
   }
}
