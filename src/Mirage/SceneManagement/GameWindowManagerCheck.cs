/*
 * Holds an inspector-assigned WindowManager; its Start method does nothing.
 */
using UnityEngine;

using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.SceneManagement
{
    public class GameWindowManagerCheck : MonoBehaviour
    {
        [SerializeField]
        private WindowManager gameWindowManager;

        private void Start()
        {
        }
    }
}
