/*
 * Enum item type for target platforms, whose items are defined in a PlatformIDs asset that
 * EnumRegistry returns for a fixed GUID. Generic, Mobile, Standalone and WebGL each fetch their
 * item from that asset on first use and keep it in a static field.
 */
using Pelsara.Framework.Enums;

namespace Pelsara.Framework.UserInterface
{
   public class PlatformID : EnumItem
   {
      private static PlatformIDs values;

      public static PlatformIDs Values
      {
         get
         {
            // Retried on every access until EnumRegistry returns the asset, so reading before it
            // is registered yields null without caching it.
            if (values == null)
            {
               values = (PlatformIDs) EnumRegistry.GetEnum("05fb6d0f3143aca49bcb087f24557cc6");
            }

            return values;
         }
      }

      private static PlatformID generic;

      public static PlatformID Generic
      {
         get
         {
            // Skips the lookup while Values is null; the cast throws if the stored item is not a
            // PlatformID.
            if (generic == null && Values != null)
            {
               generic = (PlatformID) Values.GetEnumItem("769f1cd158c71e84d9f13bd08475f10e");
            }

            return generic;
         }
      }

      private static PlatformID mobile;

      public static PlatformID Mobile
      {
         get
         {
            if (mobile == null && Values != null)
            {
               mobile = (PlatformID) Values.GetEnumItem("f80ed5d79c914e64c89900aa47def71c");
            }

            return mobile;
         }
      }

      private static PlatformID standalone;

      public static PlatformID Standalone
      {
         get
         {
            if (standalone == null && Values != null)
            {
               standalone = (PlatformID) Values.GetEnumItem("0b10c23c12790744189c35c4ee24c723");
            }

            return standalone;
         }
      }

      private static PlatformID webGL;

      public static PlatformID WebGL
      {
         get
         {
            if (webGL == null && Values != null)
            {
               webGL = (PlatformID) Values.GetEnumItem("e069ecae01b715e44b635235ce58e36a");
            }

            return webGL;
         }
      }

   }
}
