/*
 * Routes ability effect results from the game result queue to the listener registered for their
 * effect type, and tells effects where board positions and mana icons are. On start it registers
 * itself as two services and subscribes to game start and end. Game start builds the
 * name-to-listener map from every AbilityEffectResultTask value and then adds the result listener.
 * Game end resets and clears that map and then removes the listener. Each handled result plays an
 * optional trigger visual and then the result visual in order, and finishes the result when both
 * promises resolve.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
	public class AbilityEffectsService : MonoBehaviour, IAbilityEffectsService, IBoardLocator
	{
    ServiceReference<IGameService> gameService;
    protected ServiceReference<IWindowService> windowManager;

		[SerializeField]
    private Transform                              localPlayerPosition;
		[SerializeField]
    private Transform                              remotePlayerPosition;
    //Portrait
		[SerializeField, Header("Portrait")]
    private RectTransform                          localManaPortraitIcon;
		[SerializeField]
    private RectTransform                          remoteManaPortraitIcon;
		[SerializeField]
    private ManaDisplayController                  localManaPortraitDisplayController;
		[SerializeField]
    private ManaDisplayController                  remoteManaPortraitDisplayController;
    //Landscape
		[SerializeField, Header("Landscape")]
    private RectTransform                          localManaLandscapeIcon;
		[SerializeField]
    private RectTransform                          remoteManaLandscapeIcon;
		[SerializeField]
    private ManaDisplayController                  localManaLandscapeDisplayController;
		[SerializeField]
    private ManaDisplayController                  remoteManaLandscapeDisplayController;

    /// <summary>
    /// Keyed by each AbilityEffectResultTask value's name and matched against
    /// GenericAbilityEffectResult.AbilityEffectType; it is filled in Initialize and emptied in
    /// Reset.
    /// </summary>
    private Dictionary<string, GenericEffectListener> effectListenerPerEffectType = new Dictionary<string, GenericEffectListener>();

    /// <summary>
    /// Chosen again on every read from the window service's current orientation, so a caller gets
    /// the portrait icon only while the screen is in portrait.
    /// </summary>
    public RectTransform LocalManaIcon
    {
      get
      {
        if (windowManager.Reference.GetOrientationID() == OrientationID.Portrait)
        {
          return this.localManaPortraitIcon;
        }

        return this.localManaLandscapeIcon;
      }
    }

    public RectTransform RemoteManaIcon
    {
      get
      {
        if (windowManager.Reference.GetOrientationID() == OrientationID.Portrait)
        {
          return this.remoteManaPortraitIcon;
        }

        return this.remoteManaLandscapeIcon;
      }
    }

    public ManaDisplayController LocalManaDisplayController
    {
      get
      {
        if (windowManager.Reference.GetOrientationID() == OrientationID.Portrait)
        {
          return this.localManaPortraitDisplayController;
        }

        return this.localManaLandscapeDisplayController;
      }
    }

    public ManaDisplayController RemoteManaDisplayController
    {
      get
      {
        if (windowManager.Reference.GetOrientationID() == OrientationID.Portrait)
        {
          return this.remoteManaPortraitDisplayController;
        }

        return this.remoteManaLandscapeDisplayController;
      }
    }

    /// <summary>
    /// Registering under both interfaces lets callers reach the one component either as the effect
    /// service or as the board locator.
    /// </summary>
    private void Start()
    {
      Service<IAbilityEffectsService>.Register(this, true);
      Service<IBoardLocator>.Register(this, true);

      gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
      gameService.Reference.OnGameTerminatedEvent  += OnGameTerminated;
    }

    private void OnGameInitialized()
    {
      Initialize();

      gameService.Reference.GameResultQueue.AddResultListener<GenericAbilityEffectResult>(OnTriggerActivated);
    }

    private void OnGameTerminated()
    {
      Reset();

      gameService.Reference.GameResultQueue.RemoveResultListener<GenericAbilityEffectResult>(OnTriggerActivated); 
    }

    /// <summary>
    /// Every path has to end in finishResult, or the result queue would stay blocked on this
    /// result.
    /// </summary>
    private void OnTriggerActivated(GenericAbilityEffectResult gameResult, Action finishResult)
    {
      GenericEffectListener effectListener;
		if(string.IsNullOrEmpty(gameResult.AbilityEffectType))
		{
			finishResult();
			return;
		}
      // Results with an effect type that has no registered listener are finished at once and show
      // nothing.
      if(!effectListenerPerEffectType.TryGetValue(gameResult.AbilityEffectType, out effectListener))
      {
        finishResult();
        return;
      }

      // Factories rather than promises, so each animation starts only when Sequence asks for it,
      // after the one before it has resolved. With ShowTrigger set, the trigger visual plays first
      // and then the result visual; without it, only the result visual plays.
      List<Func<Promises.IPromise>>  promises = new List<Func<Promises.IPromise>>();

      if(effectListener.ShowTrigger)
      {
        promises.Add(
          () =>
          {
            var animationPromise = new Promises.Promise();
            effectListener.VisualizeTrigger(gameResult, animationPromise.Resolve);
            return animationPromise;
          }
        );
      }

      promises.Add(
        () =>
        {
          var animationPromise = new Promises.Promise();
          effectListener.OnResultActivated(gameResult, animationPromise.Resolve);
          return animationPromise;
        }
      );

			Promises.Promise.Sequence(promises).Done(finishResult);
    }

    /// <summary>
    /// Detaching from the parent before DontDestroyOnLoad keeps this object alive through scene
    /// loads, because that call applies only to root objects.
    /// </summary>
    public void Initialize()
    {
      gameObject.transform.SetParent(null);
      DontDestroyOnLoad(gameObject);

      Framework.Enums.Enum<AbilityEffectResultTask> allCauseType = Framework.Enums.Enum<AbilityEffectResultTask>.Values;
      for(int i = 0; i < allCauseType.Count; i++)
      {
        // The indexer overwrites existing entries, so a second Initialize without a Reset replaces
        // listeners instead of throwing, and the last value with a given name wins.
        effectListenerPerEffectType[allCauseType[i].name] = (GenericEffectListener)allCauseType[i];

        allCauseType[i].Initialize();
      }
    }

    /// <summary>
    /// Listeners are reset before the map is cleared, because after Clear they can no longer be
    /// reached through it.
    /// </summary>
    public void Reset()
    {
      foreach(GenericEffectListener effect in effectListenerPerEffectType.Values)
      {
        effect.Reset();
      }

      effectListenerPerEffectType.Clear();
    }

    /// <summary>
    /// Any PlayerType other than the two handled here returns Vector3.zero.
    /// </summary>
    public Vector3 GetPlayerBasePosition(PlayerType playerType)
    {
      Vector3 position = Vector3.zero;

      switch(playerType)
      {
        case PlayerType.LocalPlayer:
          position = this.localPlayerPosition.position;
          break;

        case PlayerType.RemotePlayer:
          position = this.remotePlayerPosition.position;
          break;
      }

      return position;
    }

    /// <summary>
    /// Mirrors GetPlayerBasePosition with the sides swapped: for LocalPlayer it returns the remote
    /// base, and for RemotePlayer the local one.
    /// </summary>
    public Vector3 GetEnemyBasePosition(PlayerType playerType)
    {
      Vector3 position = Vector3.zero;

      switch(playerType)
      {
        case PlayerType.LocalPlayer:
          position = this.remotePlayerPosition.position;
          break;

        case PlayerType.RemotePlayer:
          position = this.localPlayerPosition.position;
          break;
      }

      return position;
    }

    /// <summary>
    /// Unhandled player types return null; handled ones follow the current orientation through the
    /// icon properties.
    /// </summary>
    public RectTransform GetManaIconForPlayer(PlayerType playerType)
    {
      RectTransform manaIcon = null;

      switch(playerType)
      {
        case PlayerType.LocalPlayer:
          manaIcon = this.LocalManaIcon;
          break;

        case PlayerType.RemotePlayer:
          manaIcon = this.RemoteManaIcon;
          break;
      }

      return manaIcon;
    }

    public ManaDisplayController GetManaDisplayControllerForPlayer(PlayerType playerType)
    {
      ManaDisplayController controller = null;

      switch(playerType)
      {
        case PlayerType.LocalPlayer:
          controller = this.LocalManaDisplayController;
          break;

        case PlayerType.RemotePlayer:
          controller = this.RemoteManaDisplayController;
          break;
      }

      return controller;
    }
	}
}
