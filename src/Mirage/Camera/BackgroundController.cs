/*
 * Drives the skybox and a screen overlay material from a table of background textures indexed by
 * the Background enum, crossfading between them. Requests go into a queue, and each one plays as a
 * 0.3 second blend. The overlay tween's completion starts the next request, so rapid requests play
 * in order rather than overlapping. Both materials are runtime copies, so the project's material
 * assets are not edited.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pelsara.Framework.Attributes;
using Pelsara.Mirage.Client.Board;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pelsara.Mirage.Camera
{
    public class BackgroundController : MonoBehaviour
    {
        [SerializeField, EnumAsIndex(typeof(Background))]
        private Texture[] backgrounds;
        [SerializeField]
        private Material originalOverlay;

        private Material overlay;
        private Background activeBackground;

        public Material Overlay
        {
            get
            {
                // Copied on first access so texture and blend changes land on this instance rather
                // than the shared original.
                if (overlay == null)
                    overlay = new Material(originalOverlay);

                return overlay;
            }
        }

        private Material skybox;

        private Queue<Background> animationQueue = new Queue<Background>();
        private bool isPlaying;

        void Start()
        {
            // Works on a copy of the current skybox; the handler below puts the copy back whenever
            // the active scene changes, since the skybox follows the active scene's render
            // settings.
            skybox = new Material(RenderSettings.skybox);
            RenderSettings.skybox = skybox;

            Overlay.SetTexture("_Overlay", backgrounds[(int)activeBackground]);
            skybox.mainTexture = backgrounds[(int)activeBackground];
                
            SceneManager.activeSceneChanged += delegate (Scene scene, Scene toscene)
            {
                RenderSettings.skybox = skybox;
            };
        }

        public void SetBackground(Background background)
        {
            activeBackground = background;
            AddToQueue(background);
        }

        public void SetBackground(BoardLayout boardLayout)
        {
            // Layouts not listed leave activeBackground as it was, so the current background is
            // queued again.
            switch (boardLayout)
            {
                case BoardLayout.Neutral_4x5:
                    activeBackground = Background.StageNeutral;
                    break;
                case BoardLayout.Preserve_4x5:
                    activeBackground = Background.StagePreserve;
                    break;
                case BoardLayout.Swarm_4x5:
                    activeBackground = Background.StageRush;
                    break;
                case BoardLayout.Besiege_4x5:
                    activeBackground = Background.StageBesiege;
                    break;
                case BoardLayout.Counter_4x5:
                    activeBackground = Background.StageFlood;
                    break;
                case BoardLayout.Dragon_4x5:
                    activeBackground = Background.StageDragon;
                    break;
                case BoardLayout.Pirate_4x5:
                    activeBackground = Background.StagePirate;
                    break;
            }

            AddToQueue(activeBackground);
        }

        private void AddToQueue(Background background)
        {
            animationQueue.Enqueue(background);

            // isPlaying stays true from here until PlayQueue finds the queue empty, so three quick
            // requests play back to back for 0.3 seconds each.
            if (!isPlaying)
                PlayQueue();
        }

        private void PlayQueue()
        {
            if (animationQueue.Count == 0)
            {
                isPlaying = false;
                return;
            }
            else
            {
                isPlaying = true;
            }

            PlayItem(animationQueue.Dequeue());
        }

        private void PlayItem(Background background)
        {
            activeBackground = background;

            // The outgoing texture is copied into the blend slots before the main textures are
            // swapped. _Blend is then tweened from 1 to 0 on both materials, and only the overlay
            // tween's completion calls PlayQueue.
            Overlay.SetTexture("_OverlayBlend", skybox.mainTexture);
            skybox.SetTexture("_MainTexBlend", skybox.mainTexture);

            Overlay.SetTexture("_Overlay", backgrounds[(int)background]);
            skybox.mainTexture = backgrounds[(int)background];

            skybox.SetFloat("_Blend", 1f);   
            skybox.DOFloat(0, "_Blend", 0.3f);
            Overlay.SetFloat("_Blend", 1f);
            Overlay.DOFloat(0, "_Blend", 0.3f).OnComplete(PlayQueue);
        }
    }
}
