/*
 * Checks the enum registry against shipped data: a registered enum and its items resolve by GUID
 * string or by item name to the very same instances. An unregistered item name gives null.
 */
using Pelsara.Framework.Enums;
using Pelsara.Framework.UserInterface;
using Xunit;

public class EnumTests
{
    [Fact]
    public void ItemsResolveByGuidFromTheShippedData()
    {
        PlatformIDs platforms = PlatformID.Values;
        Assert.Same(platforms, EnumRegistry.GetEnum<PlatformIDs>("05fb6d0f3143aca49bcb087f24557cc6"));
        Assert.Same(PlatformID.Mobile, platforms.GetEnumItem<PlatformID>("f80ed5d79c914e64c89900aa47def71c"));
        Assert.Null(platforms.GetEnumItem("00000000000000000000000000000000"));
    }

    [Fact]
    public void ItemsResolveByNameThroughTheRegisteredEnumOfTheirType()
    {
        Assert.Same(PlatformID.WebGL, Enum<PlatformID>.GetEnumItemByName("WebGL"));
        Assert.Null(Enum<PlatformID>.GetEnumItemByName("Console"));
    }
}
