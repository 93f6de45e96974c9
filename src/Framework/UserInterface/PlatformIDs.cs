/*
 * Asset type holding the PlatformID items, creatable from the GUI/PlatformIDs menu.
 */
using UnityEngine;
using Pelsara.Framework.Enums;

namespace Pelsara.Framework.UserInterface
{
   [CreateAssetMenu(menuName = "GUI/PlatformIDs", fileName = "PlatformIDs")]
   public class PlatformIDs : Enum<PlatformID>
   {
   }

}
