/*
 * Draws link lines from a start point to several targets, either all at once or one after another.
 * It waits for the delay, fires the start trigger, plays the particle if one is set, runs the
 * chosen path, fires the end trigger, and starts the despawn routine. Each path spawns pooled link
 * lines raised 0.2 units, keeps them for one second after drawing, then despawns them.
 */
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
  public class PlayLinkedEffect : PlayAbilityEffect
  {
    public enum PathTypes
    { 
      Parallel,
      Sequence
    }

    public PathTypes pathTypes;

    public IEnumerator TriggerStartEffectRoutine(
      Vector3 startPosition, 
      Vector3[] targetPositions, 
      float delay = 0.3f, 
      float duration = 0.5f)
    {
      yield return new WaitForSeconds(delay);

      this.PlayStartTrigger();

      if(particle != null)
      {
        particle.Play();
      }

      switch(pathTypes)
      {
        case PathTypes.Parallel:
          yield return Parallel(startPosition, targetPositions, duration);
          break;

        case PathTypes.Sequence:
          yield return Sequence(startPosition, targetPositions, duration);
          break;
      }

      this.PlayEndTrigger();

      Routine.Start(WaitForDespawn());
    }

    /// <summary>
    /// Starts every link routine before waiting on any of them, so three targets with duration 0.5
    /// take about 0.5 seconds of drawing plus the 1-second hold.
    /// </summary>
    private IEnumerator Parallel(Vector3 startPosition, Vector3[] targetPositions, float duration)
    {
      Routine[] routines = new Routine[targetPositions.Length]; 
    
      PoolMember[] spawnedLinks = new PoolMember[targetPositions.Length];

      for(int i = 0; i < targetPositions.Length; ++i)
      {
        // A target at exactly the origin gets no link. If the start is at the origin, no link is
        // made at all, and that array slot stays null.
        if(targetPositions[i] != Vector3.zero && startPosition != Vector3.zero)
        {
          spawnedLinks[i] = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericHealLinkAffected, startPosition + Vector3.up * 0.2f);
          routines[i] = Routine.Start(spawnedLinks[i].GetComponent<PlayLinkedLine>().ShowLink(startPosition + Vector3.up * 0.2f, targetPositions[i] + Vector3.up * 0.2f, duration));
        }
      }

      yield return new WaitForRoutines(routines);

      yield return new WaitForSeconds(1.0f);

      // Only slots that got a link are despawned, which matches the null check above.
      for(int i = 0; i < spawnedLinks.Length; ++i)
      {
        if(spawnedLinks[i] != null)
        {
          SimplePool.Despawn(spawnedLinks[i]);
        }
      }
    }

    /// <summary>
    /// Waits for each link to finish drawing before spawning the next, so three targets with
    /// duration 0.5 take about 1.5 seconds plus the hold. Links drawn earlier stay visible until
    /// the end.
    /// </summary>
    private IEnumerator Sequence(Vector3 startPosition, Vector3[] targetPositions, float duration)
    {
      PoolMember[] spawnedLinks = new PoolMember[targetPositions.Length]; 

      for(int i = 0; i < targetPositions.Length; ++i)
      {
        if(targetPositions[i] != Vector3.zero && startPosition != Vector3.zero)
        {
          spawnedLinks[i] = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericHealLinkAffected, startPosition + Vector3.up * 0.2f);
          yield return Routine.Start(spawnedLinks[i].GetComponent<PlayLinkedLine>().ShowLink(startPosition + Vector3.up * 0.2f, targetPositions[i] + Vector3.up * 0.2f, duration));
        }
      }

      yield return new WaitForSeconds(1.0f);

      for(int i = 0; i < spawnedLinks.Length; ++i)
      {
        if(spawnedLinks[i] != null)
        {
          SimplePool.Despawn(spawnedLinks[i]);
        }
      }
    }
  }
}
