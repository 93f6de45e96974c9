/*
 * Checks SimplePool. Spawning a prefab makes a new instance unless a despawned one is waiting, and
 * despawning deactivates an instance so it can be handed out again. Counter records the pool
 * callbacks an instance receives. The typed test spawns from the shipped pool entries named by
 * EffectIconPoolDataItem.
 */
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;
using Xunit;

public class PoolTests
{
    private class Counter : MonoBehaviour, IOnPool, IOnSpawn, IOnDespawn
    {
        public int pooled, spawned, despawned;
        public void OnPool() { pooled++; }
        public void OnSpawn() { spawned++; }
        public void OnDespawn() { despawned++; }
    }

    [Fact]
    public void DespawnedObjectsAreReusedAndOnlyMissingOnesAreMade()
    {
        var prefab = new GameObject("prefab", typeof(Counter));
        GameObject first = SimplePool.Spawn(prefab);
        GameObject second = SimplePool.Spawn(prefab);
        Assert.NotSame(first, second);
        Assert.NotSame(prefab, first);

        SimplePool.Despawn(first);
        Assert.False(first.activeSelf);
        GameObject third = SimplePool.Spawn(prefab);
        Assert.Same(first, third);
        Assert.True(third.activeSelf);

        var counter = third.GetComponent<Counter>();
        // The reused instance was pooled once when it was made, spawned twice and despawned once.
        Assert.Equal((1, 2, 1), (counter.pooled, counter.spawned, counter.despawned));
    }

    [Fact]
    public void TypedSpawnsTakeThePrefabOfTheShippedPoolEntry()
    {
        PoolMember heal = SimplePool.SpawnType(EffectIconPoolDataItem.Heal, Vector3.one);
        Assert.Equal(Vector3.one, heal.transform.position);
        heal.Despawn();
        Assert.Same(heal, SimplePool.SpawnType(EffectIconPoolDataItem.Heal));
        // Damage is drawn from its own entry and gives a different object.
        Assert.NotSame(heal, SimplePool.SpawnType(EffectIconPoolDataItem.Damage));
    }
}
