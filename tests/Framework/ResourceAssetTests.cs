/*
 * Checks that a sprite asset loaded by its registry key is shared by every owner and stays loaded
 * until each owner has unloaded it, and that an unknown key gives an invalid asset.
 */
using Pelsara.Framework.ResourceAssets.Types;
using Xunit;

public class ResourceAssetTests
{
    [Fact]
    public void AssetStaysLoadedUntilItsLastOwnerUnloadsIt()
    {
        // The preview sprite of the emote ICang, listed in the shipped registry.
        var sprite = new ResourceSprite("2cdd54d21d0952c316a10ec608541856");
        Assert.True(sprite.IsValid);
        object a = new object(), b = new object();
        Assert.Equal("ICang", sprite.Get(a).name);
        Assert.Same(sprite.Get(a), sprite.Get(b));

        sprite.Unload(a);
        Assert.True(sprite.IsLoaded);
        // A second unload by the same owner leaves the asset loaded, because the other owner still
        // holds it.
        sprite.Unload(a);
        Assert.True(sprite.IsLoaded);
        sprite.Unload(b);
        Assert.False(sprite.IsLoaded);

        Assert.False(new ResourceSprite("unknown").IsValid);
        Assert.Null(new ResourceSprite("unknown").Get(a));
    }
}
