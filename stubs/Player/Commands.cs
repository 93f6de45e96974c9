// The player's basic typed commands: tree, wait, quit.
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The tree command prints the active objects with their components, marking any state and
    /// disabled ones. The wait command runs frames for the given number of seconds, and quit stops
    /// the host.
    /// </summary>
    public static class Commands
    {
        [Command("tree")]
        public static void Tree(Host host, string args)
        {
            if (args.Length == 0)
            {
                foreach (GameObject root in PlayerLoop.RootObjects) if (root.activeInHierarchy) Print(host, root, 0);
                return;
            }
            GameObject go = Host.Find(args);
            if (go == null) host.Out.WriteLine("Not found: " + args);
            else Print(host, go, 0);
        }

        private static void Print(Host host, GameObject go, int depth)
        {
            var parts = go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c =>
            {
                string state = c.DescribeState();
                string label = c.GetType().Name;
                if (c is Behaviour b && !b.enabled) label += " (disabled)";
                return string.IsNullOrEmpty(state) ? label : label + " " + state;
            });
            string list = string.Join(", ", parts);
            host.Out.WriteLine(new string(' ', depth * 2) + go.name + (list.Length > 0 ? "  [" + list + "]" : ""));
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Print(host, child.gameObject, depth + 1);
        }

        [Command("wait")]
        public static void Wait(Host host, string args)
        {
            host.RunFor(double.Parse(args, CultureInfo.InvariantCulture));
        }

        [Command("quit")]
        public static void Quit(Host host, string args)
        {
            host.Stop();
        }
    }
}
