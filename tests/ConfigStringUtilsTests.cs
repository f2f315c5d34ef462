/*
 * Checks the comma-separated list parsers behind the plugin's settings: plain splitting, text
 * assignments, and integer assignments limited to a range.
 */
using NicheTweaks.Utils;
using Xunit;

namespace NicheTweaks.Tests;

/// <summary>The list settings' parsing rules that the tweaks rest on.</summary>
public class ConfigStringUtilsTests
{
    [Fact]
    public void SplitDropsBlankEntriesAndTrims()
    {
        Assert.Equal(["a", "b"], ConfigStringUtils.SplitCommaSeparated(" a, ,b "));
        Assert.Empty(ConfigStringUtils.SplitCommaSeparated("  "));
        Assert.Empty(ConfigStringUtils.SplitCommaSeparated(null));
    }

    [Fact]
    public void AssignmentsSplitAtTheFirstSeparatorAndDropEntriesWithoutBothSides()
    {
        // Of the five entries, "=x" and "y=" lack a side and are dropped, "a=b=c" keeps "b=c" as
        // its value, and the second Mug replaces the first, which leaves two entries.
        var map = ConfigStringUtils.ParseAssignments("Mug = Coffee mug, a=b=c, =x, y=, Mug = Tea mug", '=');
        Assert.Equal(2, map.Count);
        Assert.Equal("Tea mug", map["Mug"]);
        Assert.Equal("b=c", map["a"]);
    }

    [Fact]
    public void IntAssignmentsSplitAtTheLastSeparatorAndDropBadOrOutOfRangeValues()
    {
        // Each entry is split at its last colon and the value must lie in 0..2. So "k:v:1" gives
        // key "k:v". "Bad:3", "Neg:-1" and "Word:x" are dropped, ":1" has no key, and the later
        // "Bad:0" is kept.
        var map = ConfigStringUtils.ParseIntAssignments("k:v:1, Fake SnailCatRe:2, Bad:3, Neg:-1, Word:x, :1, Bad:0", ':', 0, 2);
        Assert.Equal(3, map.Count);
        Assert.Equal(1, map["k:v"]);
        Assert.Equal(2, map["Fake SnailCatRe"]);
        Assert.Equal(0, map["Bad"]);
    }
}
