using Pelsara.Framework.Enums;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Configs.Reward;
using Pelsara.Mirage.Pooling;
using Xunit;

public class EnumTests
{
    [Fact]
    public void ItemsResolveByGuidFromTheShippedData()
    {
        PlatformIDs platforms = PlatformID.Values;
        Assert.NotNull(platforms);
        Assert.Same(platforms, EnumRegistry.GetEnum<PlatformIDs>("05fb6d0f3143aca49bcb087f24557cc6"));
        Assert.Equal("Mobile", PlatformID.Mobile.Name);
        Assert.Equal("f80ed5d79c914e64c89900aa47def71c", PlatformID.Mobile.EnumItemGuid);
        Assert.Same(platforms, PlatformID.Mobile.ParentEnum);
        Assert.Same(PlatformID.Mobile, platforms.GetEnumItem<PlatformID>("f80ed5d79c914e64c89900aa47def71c"));
        Assert.Null(platforms.GetEnumItem("00000000000000000000000000000000"));
        Assert.NotNull(UIPoolDataItem.PageView);
        Assert.Equal("basic-book", PackRewardConfigItem.BasicBook.Id);
    }

    [Fact]
    public void ItemsResolveByNameThroughTheRegisteredEnumOfTheirType()
    {
        Assert.Same(PlatformID.WebGL, Enum<PlatformID>.GetEnumItemByName("WebGL"));
        Assert.Null(Enum<PlatformID>.GetEnumItemByName("Console"));
        Assert.Same(PackRewardConfigItem.Values, Enum<PackRewardConfigItem>.Values);
        Assert.Equal(20, Enum<PackRewardConfigItem>.Values.Count);
        Assert.Contains(PackRewardConfigItem.RareCard, Enum<PackRewardConfigItem>.Values);
    }
}
