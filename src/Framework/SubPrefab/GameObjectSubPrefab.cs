/*
 * Closes the generic SubPrefab over GameObject and adds no members.
 */
using UnityEngine;

namespace Pelsara.Framework.SubPrefab
{
    public class GameObjectSubPrefab : SubPrefab<GameObject> { }
}
