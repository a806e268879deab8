/*
 * Checks that, one frame after startup, the rundown page's vanity item drops button and the object
 * at Game.VanityItemDropsNextPath are both inactive.
 */
using GTFO;
using Xunit;

namespace Tests;

public class ApparelRemoverTests
{
    [Fact]
    public void VanityItemDropsButtonIsHiddenAfterAFrame()
    {
        var game = TestGame.Instance;
        var page = game.RundownPage;

        game.Frames(1);

        Assert.False(page.m_buttonVanityItemDrops.gameObject.activeSelf);
        Assert.False(page.transform.FindChild(Game.VanityItemDropsNextPath).gameObject.activeSelf);
    }
}
