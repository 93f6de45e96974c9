/*
 * Resource reference to a Sprite whose unload also unloads the sprite's texture before the base
 * unload.
 */
using UnityEngine;

namespace Pelsara.Framework.ResourceAssets.Types
{
    [System.Serializable]
    public class ResourceSprite : ResourceAsset<Sprite>
    {
        public ResourceSprite(string guid) : base(guid)
        {
        }

        protected override void OnUnload()
        {
            Sprite sprite = cachedObject as Sprite;
            // Skipped when nothing is cached or the cached object is not a Sprite; base.OnUnload
            // still runs.
            if (sprite != null)
            {
                Resources.UnloadAsset(sprite.texture);
            }

            base.OnUnload();
        }
    }
}
