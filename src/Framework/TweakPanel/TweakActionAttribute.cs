using System;
using UnityEngine.Scripting;

namespace Pelsara.Framework.TweakPanel
{
    /// <summary>
    /// Using this attribute makes the flagged methods (without any arguments) as buttons on the tweak panel.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class TweakActionAttribute : PreserveAttribute
    {
    }
}
