/*
 * Holds back the game result queue for each Wait result until a delay passes, then calls the
 * finish callback so the queue moves on. The listener is added once the game service reports
 * initialization.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using UnityEngine;

namespace Pelsara.Mirage.GameResults.Tasks
{
  public class WaitTask : MonoBehaviour
  {
    private ServiceReference<IGameService> gameService;

    private void Start()
    {
      gameService.Reference.OnGameInitializedEvent  += OnGameInitialized;
    }

    private void OnGameInitialized()
    {
      gameService.Reference.GameResultQueue.AddResultListener<Wait>(OnWait);
    }

    protected void OnWait(Wait gameResult, Action finishResult)
    {
      float timeToWait;
      var context = gameResult.Context.ToLower();

      // The context is lowercased first, so "AI-Think" also gets the half-second pause; every
      // other context finishes after zero seconds.
      if (context == "ai-think")
        timeToWait = 0.5f;
      else
        timeToWait = 0.0f;
      
      Routine.WaitForSeconds(this, timeToWait, finishResult);
    }
  }
}
