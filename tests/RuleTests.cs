using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    [Fact]
    public void LanguageGivesTipsAndAPlaceholderForAnUnknownKey()
    {
        Assert.Equal("Please select a garment part first", Language.GetTips("SelectPartFirst"));
        Assert.Equal("没有 Nope", Language.GetTips("Nope"));
    }

    [Fact]
    public void FindCenterGivesTheCentreOfTheOpaquePixels()
    {
        var tex = new Texture2D(4, 4);
        tex.SetPixel(0, 0, Color.white);
        tex.SetPixel(2, 0, Color.white);
        var go = new GameObject("mask");
        go.AddComponent<RawImage>().texture = tex;
        Assert.Equal(new Vector2(-1, -2), go.AddComponent<FindCenter>().CenterPosition());
    }
}
