/*
 * Lets FullSerializer store an EnumItem reference as a dictionary of the root enum's GUID, the
 * item's GUID and its name, and resolve it back through EnumRegistry when reading. CreateInstance
 * returns null, so deserialization never builds a new item; it only looks up an existing one by
 * GUID. Inheritance support is requested, so subclasses of EnumItem are handled by this converter
 * as well.
 */
using FullSerializer;
using UnityEngine;

namespace Pelsara.Framework.Enums
{
   public class fsEnumItemConverter : fsConverter
   {
      public override bool CanProcess(System.Type type)
      {
         return typeof(EnumItem).IsAssignableFrom(type);
      }

      public override bool RequestCycleSupport(System.Type storageType)
      {
         return false;
      }

      public override bool RequestInheritanceSupport(System.Type storageType)
      {
         return true;
      }

      public override object CreateInstance(fsData data, System.Type storageType)
      {
         return null;
      }

      public override fsResult TrySerialize(object instance, out fsData serialized, System.Type storageType)
      {
         var       item = instance as EnumItem;
         serialized = fsData.CreateDictionary();
         // A null item serializes to an empty dictionary and still counts as success.
         if (item == null)
         {
            return fsResult.Success;
         }

         if (item.ParentEnum == null)
         {
            return fsResult.Fail("No parent enum found");
         }

         // The root enum's GUID is stored rather than the direct parent's, and reading looks it up
         // again through EnumRegistry.GetEnum.
         serialized.AsDictionary.Add("ParentEnum", new fsData(item.ParentEnum.RootEnum.EnumGuid));
         serialized.AsDictionary.Add("ItemGuid", new fsData(item.EnumItemGuid));
         serialized.AsDictionary.Add("EnumItemName", new fsData(item.Name));
         return fsResult.Success;
      }

      public override fsResult TryDeserialize(fsData data, ref object instance, System.Type storageType)
      {
         if (!data.IsDictionary)
         {
            return fsResult.Fail("Data is not a dictionary");
         }

         // Both GUIDs must be non-empty before any lookup is attempted; an empty one fails the
         // whole read.
         var parentEnumGuid = data.AsDictionary["ParentEnum"].AsString;
         if (string.IsNullOrEmpty(parentEnumGuid))
         {
            return fsResult.Fail("Parent enum guid is null or empty");
         }

         var enumItemGuid = data.AsDictionary["ItemGuid"].AsString;
         if (string.IsNullOrEmpty(enumItemGuid))
         {
            return fsResult.Fail("enum item guid is null or empty");
         }

         var parentEnum = EnumRegistry.GetEnum(parentEnumGuid);
         if (parentEnum == null)
         {
            return fsResult.Fail("Cannot find parent enum with guid " + parentEnumGuid);
         }

         // An item missing from a found enum is not a failure: the error is logged with the stored
         // name, which is read only for this message, and the instance becomes null while the
         // result is still Success.
         var item = parentEnum.GetEnumItem(enumItemGuid);
         if (item == null)
         {
            var enumItemName = data.AsDictionary["EnumItemName"].AsString;
            Debug.LogErrorFormat("Cannot find enum item '{0}' with guid '{1}', its value is assigned null", enumItemName,
               enumItemGuid);
         }

         instance = item;
         return fsResult.Success;
      }
   }
}
