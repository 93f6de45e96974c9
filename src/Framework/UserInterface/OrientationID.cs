/*
 * Enum item type for screen orientations, whose set lives in an OrientationIDs asset that
 * EnumRegistry returns for a fixed GUID. Values and the Generic, Portrait and Landscape accessors
 * look up their targets on first use and cache them in static fields.
 */
using Pelsara.Framework.Enums;

namespace Pelsara.Framework.UserInterface
{
   public class OrientationID : EnumItem
   {
      static OrientationIDs values;

      public static OrientationIDs Values
      {
         get
         {
            if (values == null)
            {
               values = (OrientationIDs) EnumRegistry.GetEnum("30546e75242a33946b4b1d028a5fefe4");
            }

            return values;
         }
      }

      static OrientationID generic;
      static OrientationID portrait;
      static OrientationID landscape;

      public static OrientationID Generic
      {
         get
         {
            // Caches only a non-null result; while Values or the item lookup returns null, each
            // access repeats the lookup and returns null.
            return generic == null && Values != null
               ? generic = (OrientationID) Values.GetEnumItem("9b6857153049ab9418fb1b2b5efaf3db")
               : generic;
         }
      }

      public static OrientationID Portrait
      {
         get
         {
            return portrait == null && Values != null
               ? portrait = (OrientationID) Values.GetEnumItem("18921eab173512b4da15025d3c1ac9fc")
               : portrait;
         }
      }

      public static OrientationID Landscape
      {
         get
         {
            return landscape == null && Values != null
               ? landscape = (OrientationID) Values.GetEnumItem("1443ce895a8854143a95586eac358251")
               : landscape;
         }
      }
   }
}
