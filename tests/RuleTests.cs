/*
 * Checks that Language resolves known tip keys and falls back for unknown ones, and that
 * FindCenter reports fixed centres for small hand-painted masks built by Mask.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    [Fact]
    public void LanguageGivesTipsAndAPlaceholderForAnUnknownKey()
    {
        Assert.Equal("Please select a garment part first", Language.GetTips("SelectPartFirst"));
        // An unknown key gives a placeholder that ends with the key itself.
        Assert.Equal("没有 Nope", Language.GetTips("Nope"));
    }

    [Fact]
    public async Task FindCenterGivesTheCentreOfTheOpaquePixels()
    {
        var tex = new Texture2D(4, 4);
        tex.SetPixel(0, 0, Color.white);
        tex.SetPixel(2, 0, Color.white);
        Assert.Equal(new Vector2(-1, -2), Mask(tex).CenterPosition());

        // A texture that is not square, or narrower than the sampling grid, with its origin opaque.
        var wide = new Texture2D(4, 2);
        wide.SetPixel(0, 0, Color.white);
        wide.SetPixel(2, 0, Color.white);
        Assert.Equal(new Vector2(-1, -1), Mask(wide).CenterPosition());
        // An isolated corner pixel plus a 3x3 block exercises CenterPosition1.
        var block = new Texture2D(8, 8);
        block.SetPixel(0, 0, Color.white);
        for (int i = 2; i <= 4; i++)
            for (int j = 2; j <= 4; j++)
                block.SetPixel(i, j, Color.white);
        var blockMask = Mask(block);
        // Running on a worker task lets a search that never finishes be detected.
        var deepest = Task.Run(() => blockMask.CenterPosition1());
        // If the search exceeds five seconds, WhenAny returns the delay and the test fails instead
        // of hanging.
        Assert.Same(deepest, await Task.WhenAny(deepest, Task.Delay(5000)));
        Assert.Equal(new Vector2(-1, -1), await deepest);
    }

    static FindCenter Mask(Texture2D tex)
    {
        // Each call creates its own GameObjects, so masks never share a flag or texture.
        var go = new GameObject("mask");
        go.AddComponent<RawImage>().texture = tex;
        var center = go.AddComponent<FindCenter>();
        center.flag = new GameObject("flag").AddComponent<RectTransform>();
        return center;
    }
}
