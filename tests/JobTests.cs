/*
 * Runs the garment-pattern program end to end through its text host and checks what it leaves
 * behind. The constructor points CLOTHES_DATA at a new temporary folder and builds a Scene. Type
 * then redirects the console, feeds its lines as standard input to Program.Run on that Scene and
 * returns the printed text. Calls to Type within one test continue on the same Scene, so edit
 * mode, the selected part and the chosen tool carry over, and assigning a new Scene starts a fresh
 * run. The console and the environment variable are process-wide, so tests must not run in
 * parallel.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program on a fresh data folder and types commands into the host.
// jacket's parts on the pattern: body (598, 384), collar (768, 368), sleeve (938, 352);
// on the model in edit mode: body x 128, collar x 281, sleeve x 435, at y 384.
public class JobTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own temporary folder.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory().FullName;
    Scene s;
    /// <summary>
    /// Edit enters edit mode through the edit button; Collar picks the collar at its pattern point
    /// listed above.
    /// </summary>
    const string Edit = "click btn_edit", Collar = "pick 768 368";

    public JobTests()
    {
        // Must come before new Scene(): Application.persistentDataPath reads CLOTHES_DATA on every
        // access, so the program's data goes to this test's folder.
        Environment.SetEnvironmentVariable("CLOTHES_DATA", dir);
        s = new Scene();
    }

    /// <summary>
    /// A fresh StringWriter per call means the result holds only this call's output. With no lines
    /// the host runs on empty input, and its output still shows a tip left by a direct call.
    /// </summary>
    string Type(params string[] lines)
    {
        var o = new StringWriter();
        Console.SetOut(o);
        Console.SetIn(new StringReader(string.Join("\n", lines)));
        Program.Run(s);
        return o.ToString();
    }

    /// <summary>
    /// TrimEnd drops the trailing newline, so the last element of Split is the final printed line,
    /// the status line after the last command, and not an empty string.
    /// </summary>
    string Last(string output) => output.TrimEnd().Split('\n').Last();
    (string, string) Shown => (s.modelGenerater.part, s.modelGenerater.clothes);
    /// <summary>
    /// Pattern parts are children of uiEditorRoot named part_ plus the name, so Part("collar")
    /// finds part_collar.
    /// </summary>
    Part Part(string name) => s.nodeTree.uiEditorRoot.Find("part_" + name).GetComponent<Part>();
    RectTransform Pattern(string name) => Part(name).imageBeFollow.GetComponent<RectTransform>();
    string[] Garments => s.menuTwo.root.GetComponentsInChildren<MenuTwoItem>().Select(i => i.Clothes.Name).ToArray();

    [Fact]
    public void StartPrintsTheCatalogueAndPreviewsTheFirstUpGarment()
    {
        Console.SetIn(new StringReader(""));
        var o = new StringWriter();
        Console.SetOut(o);
        // Calls Main rather than Type, so the program builds its own scene from its entry point.
        Program.Main();
        Assert.Contains("UP: jacket, shirt", o.ToString());
        Assert.Contains("DOWN: skirt, trousers", o.ToString());
        Assert.Contains("[part=UP garment=jacket mode=preview", o.ToString());
    }

    [Fact]
    public void ChoosingABodyPartRebuildsMenuTwoAndPicksItsFirstGarment()
    {
        Type("click MID");
        Assert.Equal(("MID", "apron"), Shown);
        Assert.Equal(new[] { "apron", "vest" }, Garments);
    }

    [Fact]
    public void ChoosingABodyPartInEditModeAsksFirst()
    {
        // cancel keeps the UP jacket and stays in edit mode; a second try answered no switches to
        // DOWN and leaves edit mode.
        Assert.Contains("pop=Do you want to save", Type(Edit, "click DOWN", "cancel"));
        Assert.Equal(("UP", "jacket"), Shown);
        Assert.True(s.texUI.activeSelf);
        Type("click DOWN", "no");
        Assert.Equal(("DOWN", "skirt"), Shown);
        Assert.False(s.texUI.activeSelf);
    }

    [Fact]
    public void ChoosingAGarmentHighlightsItAndPreviewsIt()
    {
        Type("garment shirt");
        Assert.Equal(("UP", "shirt"), Shown);
        Assert.Equal("shirt", s.Model.name);
        Assert.Equal(new[] { "shirt" }, s.menuTwo.root.GetComponentsInChildren<MenuTwoItem>().Where(i => i.selected.activeSelf).Select(i => i.Clothes.Name));
    }

    [Fact]
    public void EditModeBuildsThePatternFromTheGarmentAndLeavingClearsIt()
    {
        Type(Edit, "wait 1");
        Assert.Equal(new[] { "part_body", "part_collar", "part_sleeve" }, s.nodeTree.uiEditorRoot.GetComponentsInChildren<Part>().Select(p => p.name));
        Assert.True(s.ui.btnSave.interactable && s.ui.btnExportPng.interactable);
        // The model root sits at x = -3 in edit mode, compared to two decimal places, and returns
        // to 0 on leaving.
        Assert.Equal(-3, s.modelGenerater.modelRoot.localPosition.x, 2);
        Assert.True(Engine.Roots.First(g => g.name == "VC_Edit").activeSelf);
        // no answers the save prompt that changing body part raises in edit mode.
        Type("click UP", "no", "wait 1");
        Assert.False(s.texUI.activeSelf || s.ui.btnSave.interactable);
        Assert.Equal(0, s.nodeTree.uiEditorRoot.childCount);
        Assert.Equal(0, s.modelGenerater.modelRoot.localPosition.x, 2);
    }

    [Fact]
    public void AQuickClickOnTheModelOrAClickOnThePatternSelectsAPart()
    {
        // 281, 384 is the collar on the model; a press and release with no wait between them
        // counts as a quick click.
        Type(Edit, "wait 1", "mouse 281 384", "press", "release");
        Assert.Equal("part_collar", s.SelectedPart.name);
        Assert.True(s.SelectedPart.uiInnerLine.activeSelf);
        Type("pick 938 352");
        Assert.Equal("part_sleeve", s.SelectedPart.name);
    }

    [Fact]
    public void ASlowPressOrAClickOffTheMasksSelectsNothing()
    {
        // A 0.3 s wait before release makes the press slow, and 520, 140 on the pattern lies off
        // every part's mask.
        Type(Edit, "wait 1", "mouse 281 384", "press", "wait 0.3", "release", "pick 520 140");
        Assert.Null(s.SelectedPart);
    }

    [Fact]
    public void HoveringAModelPartFlashesItsMaskUntilThePointerLeaves()
    {
        // 128, 384 is the body on the model; after 0.25 s of hovering its mask colour has changed,
        // and moving to 10, 700 brings back white.
        Type(Edit, "wait 1", "mouse 128 384", "wait 0.25");
        var mask = Part("body").maskBeFollow.GetComponent<Graphic>();
        Assert.NotEqual(Color.white, mask.color);
        Type("mouse 10 700", "wait 0.1");
        Assert.Equal(Color.white, mask.color);
    }

    [Fact]
    public void TheMoveToolDragsOnlyTheSelectedPattern()
    {
        // Until the move tool is on, a drag leaves the pattern at zero. With it, a 32 by 32 pixel
        // drag (800 − 768, 400 − 368) moves the pattern by (16, 16), half the screen distance, and
        // marks the work dirty.
        Type(Edit, Collar, "drag pattern 768 368 800 400");
        Assert.Equal(Vector2.zero, Pattern("collar").anchoredPosition);
        Type("click tog_move", "drag pattern 768 368 800 400");
        Assert.Equal(new Vector2(16, 16), Pattern("collar").anchoredPosition);
        Assert.True(Common.Instance.Dirty);
    }

    [Fact]
    public void TypedRotationTurnsTheSelectedPattern()
    {
        Type(Edit, Collar, "click tog_rotate", "type rot_z 30");
        Assert.Equal(new Vector3(0, 0, 30), Part("collar").imageBeFollow.EulerAngle);
    }

    [Fact]
    public void TypedScaleScalesTheSelectedPattern()
    {
        Type(Edit, Collar, "click tog_scale", "type scale_x 2");
        Assert.Equal(new Vector3(2, 1, 1), Pattern("collar").localScale);
    }

    [Fact]
    public void ThePickerAndTheHexFieldColourThePart()
    {
        // A drag that starts and ends on 136, 656 takes the colour at that one point: hue 0,
        // saturation and value 0.75.
        Type(Edit, Collar, "click tog_color", "drag picker 136 656 136 656");
        Assert.Equal(Color.HSVToRGB(0, 0.75f, 0.75f), Part("collar").OriColor);
        Type("type hex 00FF00");
        Assert.Equal(new Color(0, 1, 0), Part("collar").maskBeFollow.GetComponent<Graphic>().color);
        // An unreadable hex value only shows a tip; OriColor stays green.
        Assert.Contains("tip=Color value not found", Last(Type("type hex zzzz")));
        Assert.Equal(new Color(0, 1, 0), Part("collar").OriColor);
    }

    [Fact]
    public void AnUploadedImageIsCentredInTheMaskAndAReplacementAsks()
    {
        var png = Path.Combine(dir, "mine.png");
        // A blank 4 by 4 PNG from the stub encoder; the pattern takes the image's pixel size and
        // is placed at (-0.5, -8.5), the same point that center reports for the collar's mask.
        File.WriteAllBytes(png, new Texture2D(4, 4).EncodeToPNG());
        Type(Edit, Collar, "click btn_upload", png);
        Assert.Equal(png, Part("collar").imageBeFollow.texPath);
        Assert.Equal(new Vector2(4, 4), Pattern("collar").sizeDelta);
        Assert.Equal(new Vector2(-0.5f, -8.5f), Pattern("collar").anchoredPosition);
        Assert.Contains("pop=The pattern has been replaced", Type("click btn_upload"));
    }

    [Fact]
    public void ResetPartAsksAndRestoresThePattern()
    {
        Type(Edit, Collar, "click tog_rotate", "type rot_z 30", "click btn_reset", "yes");
        Assert.Equal(Vector3.zero, Part("collar").imageBeFollow.EulerAngle);
    }

    [Fact]
    public void ToolsWithoutASelectedPartShowATip()
    {
        Assert.Contains("tip=Please select a garment part first", Last(Type(Edit, "click btn_reset")));
        Assert.Contains("tip=Please select a garment part first", Last(Type("click tog_color")));
        Assert.False(s.colorPicker.root.activeSelf);
    }

    [Fact]
    public void SaveWritesTheLayoutToTheChosenFile()
    {
        var xml = Path.Combine(dir, "layout.xml");
        // The save pop-up takes yes and then the file path; the Clothes element under the XML root
        // names the garment.
        Assert.Contains("tip=Saved", Last(Type(Edit, "click btn_save", "yes", xml)));
        Assert.Equal("jacket", XDocument.Load(xml).Root.Element("Clothes").Value);
        // Again while the part under the pointer flashes.
        var hovered = Path.Combine(dir, "hovered.xml");
        // Hovering the body and waiting 0.1 s puts this save in the middle of the mask flash.
        Type("wait 1", "mouse 128 384", "wait 0.1", "click btn_save", "yes", hovered);
        Assert.True(File.Exists(hovered));
    }

    [Fact]
    public void ImportOpensTheLayoutInEditModeAndKeepsItsBodyPart()
    {
        // Reads config.xml from the MID/vest folder of this test's data folder.
        Type("click btn_import", Path.Combine(dir, "MID", "vest", "config.xml"));
        Assert.Equal(("MID", "vest"), Shown);
        Assert.True(s.texUI.activeSelf);
        // Menu two, hidden in edit mode, now holds the MID garments: a click on one stays on MID.
        s.menuTwo.root.GetComponentsInChildren<MenuTwoItem>(true).First(i => i.Clothes.Name == "apron").button.onClick.Invoke();
        Assert.Equal(("MID", "apron"), Shown);
    }

    [Fact]
    public void ASavedLayoutImportsBackIntoANewRun()
    {
        var xml = Path.Combine(dir, "front.xml");
        var png = Path.Combine(dir, "mine.png");
        File.WriteAllBytes(png, new Texture2D(4, 2).EncodeToPNG());
        // On MID's vest the front part gets the 4 by 2 image, a (20, 10) pixel move, a 45° turn, a
        // y scale of 3 and blue, and the layout is then saved.
        Type("click MID", "garment vest", Edit, "pick 896 368", "click btn_upload", png, "click tog_move", "drag pattern 896 368 916 378",
            "click tog_rotate", "type rot_z 45", "click tog_scale", "type scale_y 3", "click tog_color", "type hex 0000FF", "click btn_save", "yes", xml);
        // A new Scene on the same data folder starts a second run.
        s = new Scene();
        // The new run is on a machine whose numbers use a decimal comma.
        var culture = CultureInfo.CurrentCulture;
        // German formatting writes decimals with a comma, so the import must read the saved
        // numbers whatever the current culture is; the old culture is put back after the import.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Type("click btn_import", xml);
        CultureInfo.CurrentCulture = culture;
        var front = Part("front");
        Assert.Equal((png, new Vector3(0, 0, 45), new Color(0, 0, 1)), (front.imageBeFollow.texPath, front.imageBeFollow.EulerAngle, front.OriColor));
        Assert.Equal((new Vector2(73.5f, -3.5f), new Vector2(4, 2), new Vector3(1, 3, 1)), (Pattern("front").anchoredPosition, Pattern("front").sizeDelta, Pattern("front").localScale));
    }

    [Fact]
    public void ExportWritesTheRenderTextureAsPng()
    {
        var file = Path.Combine(dir, "out.png");
        Type(Edit, "click btn_export", file);
        // The 1 by 1 size does not last: LoadImage resizes the texture to the decoded file.
        var tex = new Texture2D(1, 1);
        tex.LoadImage(File.ReadAllBytes(file));
        Assert.Equal((256, 256), (tex.width, tex.height));
    }

    [Fact]
    public void ExportOutsideEditModeIsRefused()
    {
        // The host refuses the button outside edit mode. Calling SavePng directly gets the
        // program's own tip, which the next host run prints.
        Assert.Contains("error: btn_export is not available now", Type("click btn_export"));
        s.ui.SavePng();
        Assert.Contains("tip=This can only be done in edit mode", Type());
    }

    [Fact]
    public void QuitAsksToSaveOnlyWithEditWork()
    {
        // In edit mode, quit waits on the save prompt and no lets it finish; a new scene with no
        // edit work quits at once.
        Type(Edit, "quit");
        Assert.False(Application.HasQuit);
        Type("no");
        Assert.True(Application.HasQuit);
        s = new Scene();
        Type("click btn_quit");
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void NotSavingResetsTheGarmentToItsDefault()
    {
        // btn_default drops the unsaved rotation.
        Type(Edit, Collar, "click tog_rotate", "type rot_z 30", "click btn_default");
        Assert.Equal(Vector3.zero, Part("collar").imageBeFollow.EulerAngle);
    }

    [Fact]
    public void TheRenderCopyMirrorsThePattern()
    {
        Type(Edit, Collar, "click tog_move", "drag pattern 768 368 800 400", "click tog_rotate", "type rot_z 30", "click tog_color", "type hex FF0000");
        // rtEditorRoot holds a copy of each part: its Mask child takes the pattern's colour, and
        // its Image child takes the pattern's position and rotation.
        var copy = s.nodeTree.rtEditorRoot.Find("part_collar/Mask");
        Assert.Equal(Color.red, copy.GetComponent<Graphic>().color);
        Assert.Equal(Pattern("collar").anchoredPosition, ((RectTransform)copy.Find("Image")).anchoredPosition);
        Assert.Equal(30, copy.Find("Image").localEulerAngles.z, 3);
    }

    [Fact]
    public void DraggingTheModelTurnsItAndReportsTheDirection()
    {
        // A 100 pixel drag to the left turns the model to 100° about y and records Vector2.left;
        // after 2 s the direction is back to zero.
        Type("drag model 500 300 400 300");
        Assert.Equal(100, s.Model.localEulerAngles.y, 3);
        Assert.Equal(Vector2.left, s.drag.MoveDirection);
        Type("wait 2");
        Assert.Equal(Vector2.zero, s.drag.MoveDirection);
    }

    [Fact]
    public void ThePenPaintsTheModelAndEscapeRestoresIt()
    {
        var tex = (Texture2D)s.pen.obj.GetComponent<Renderer>().material.mainTexture;
        // Holding the button at 512, 77 for 0.1 s leaves white pixels on the pen object's texture;
        // Escape before release clears them.
        Type("mouse 512 77", "press", "wait 0.1");
        Assert.Contains(Color.white, tex.GetPixels());
        Type("key Escape", "release");
        Assert.DoesNotContain(Color.white, tex.GetPixels());
    }

    [Fact]
    public void VirtualCamerasStackAndTakeTargets()
    {
        // cam stack turns VC_Edit on; lookat and follow set its targets, and an unset target
        // prints as a dash.
        Assert.Contains("VC_Edit on lookAt=UIManager follow=-", Type("cam stack Edit", "cam lookat Edit UIManager"));
        Assert.Contains("VC_New on lookAt=- follow=Model, VC_Edit off", Type("cam unstack Edit", "cam follow New Model"));
    }

    [Fact]
    public void ATipFadesAwayAndAPopUpClosesOnItsAnswer()
    {
        Assert.Contains("pop=Do you want to save", Type(Edit, "click btn_save"));
        // cancel closes the pop-up; a tip is gone after 1.1 s.
        Assert.Contains("tip=- pop=-", Last(Type("cancel")));
        Assert.Contains("tip=Please select a garment part first", Type("click btn_reset"));
        Assert.Contains("tip=- pop=-", Last(Type("wait 1.1")));
    }

    [Fact]
    public void RenderQueueAndTheSampleTweenPlay()
    {
        // The sample tween's green is about halfway after 1 s and white again after 4.1 s in all.
        Type("queue 3000");
        Assert.Equal(3000, s.pen.obj.GetComponent<Renderer>().material.renderQueue);
        var image = s.tweenSample.GetComponent<Image>();
        Type("wait 1");
        Assert.InRange(image.color.g, 0.4f, 0.6f);
        Type("wait 3.1");
        Assert.Equal(Color.white, image.color);
    }

    [Fact]
    public void CenterGivesTheMiddleOfThePartsMask()
    {
        Assert.Contains("center (-0.50, -8.50)", Type(Edit, Collar, "center"));
    }

    [Fact]
    public void ThePickersFollowTheChosenColour()
    {
        Type(Edit, Collar, "click tog_color", "type hex FF0000");
        var sv = (Texture2D)s.colorPicker.svRect.GetComponent<RawImage>().texture;
        // After FF0000 the top-right texel of the saturation-value square is pure red and the hue
        // thumb sits at x 54.4; dragging the marker from 120, 640 to 130, 650 puts it at 40, 40.
        Assert.Equal(Color.red, sv.GetPixel(sv.width - 1, sv.height - 1));
        Assert.Equal(new Vector3(54.4f, 0, 0), s.colorPicker.hueThumb.transform.localPosition);
        Assert.Contains("marker at (40.00, 40.00)", Type("drag marker 120 640 130 650"));
        // A square laid out larger than its texture.
        s.colorPicker.svRect.sizeDelta = new Vector2(96, 96);
        Type("type hex 00FF00");
        Assert.Equal(new Color(0, 1, 0), sv.GetPixel(sv.width - 1, sv.height - 1));
    }
}
