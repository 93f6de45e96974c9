/*
 * Checks how a LayoutGroup pools its visualizers: Populate spawns one per item under the group,
 * Update keeps those whose item is still shown, reuses freed ones for new items and deactivates
 * the rest, and Clear returns them to a pool that the next Populate draws from, even on another
 * group.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LayoutGroupTests
{
    /// <summary>
    /// Counts OnDisplay calls so the tests can see each time an item is drawn again.
    /// </summary>
    private class Label : DataVisualizer<string>
    {
        public int displays;
        protected override void OnDisplay() { displays++; }
    }

    private static LayoutGroup Group() { return new GameObject("group").AddComponent<LayoutGroup>(); }

    [Fact]
    public void UpdateKeepsShownItemsReusesFreedVisualizersAndDespawnsTheRest()
    {
        LayoutGroup group = Group();
        var prefab = new GameObject("label", typeof(Label));
        List<Label> first = group.Populate<string, Label>(new[] { "a", "b", "c" }, prefab).ToList();
        Assert.Equal(new[] { "a", "b", "c" }, first.Select(v => v.Item));
        Assert.All(first, v => Assert.Same(group.transform, v.transform.parent));
        Assert.All(first, v => Assert.Equal(1, v.displays));

        // Item c stays on its visualizer, and d takes one of the two that a and b freed.
        List<Label> second = group.Update<string, Label>(new List<string> { "c", "d" }, prefab);
        Assert.Equal(new[] { "c", "d" }, second.Select(v => v.Item));
        Assert.Same(first[2], second[0]);
        Assert.Contains(second[1], first.Take(2));
        // Sibling order follows the new item order.
        Assert.Equal(new[] { 0, 1 }, second.Select(v => v.transform.GetSiblingIndex()));
        // The freed visualizer that d did not take ends deactivated.
        Label surplus = first.Take(2).Single(v => v != second[1]);
        Assert.False(surplus.gameObject.activeSelf);

        group.Refresh();
        // Populate and Update each displayed c once and Refresh a third time.
        Assert.Equal(3, second[0].displays);
    }

    [Fact]
    public void ClearDespawnsIntoThePoolThatTheNextPopulateTakesFrom()
    {
        LayoutGroup group = Group();
        var prefab = new GameObject("label", typeof(Label));
        List<Label> shown = group.Populate<string, Label>(new[] { "a", "b" }, prefab).ToList();
        group.Clear();
        Assert.All(shown, v => Assert.False(v.gameObject.activeSelf));

        List<Label> again = Group().Populate<string, Label>(new[] { "c", "d" }, prefab);
        // Sorting both lists by instance ID compares them as sets: the new group got back the same
        // two objects the first group despawned.
        Assert.Equal(shown.OrderBy(v => v.GetInstanceID()), again.OrderBy(v => v.GetInstanceID()));
        Assert.All(again, v => Assert.True(v.gameObject.activeSelf));
    }
}
