/*
 * Asset type holding the OrientationID items, creatable from the GUI/OrientationIDs menu.
 */
using UnityEngine;
using Pelsara.Framework.Enums;

namespace Pelsara.Framework.UserInterface
{
   [CreateAssetMenu(menuName = "GUI/OrientationIDs", fileName = "OrientationIDs")]
   public class OrientationIDs : Enum<OrientationID>
   {
   }

}
