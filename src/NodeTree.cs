/*
 * Builds and manages two mirrored UI trees for a set of model parts: one under uiEditorRoot on the
 * editing canvas, and one under rtEditorRoot on a canvas that rt_camera renders into a
 * RenderTexture. For each part, both trees get a masked stack: the part texture as a mask, a
 * movable alpha image, and a hidden inner-line image. Each UI object is linked both ways to its
 * render-side twin through BeFollow/Follow pairs, and these links are recorded on a Part
 * component. ResetPartXToOriginal, GenerateXml and Apply then restore, save or load each Part's
 * image transform, rotation, color and texture path. Init must run before
 * GenerateOriginalNodeTree, because the AO texture path is built from the part and clothes fields
 * it sets.
 */
using zenmevo.follows;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NodeTree : MonoBehaviour
{
    /// <summary>
    /// Render-side canvas and camera: Init sets the canvas scaler's reference resolution to width
    /// by height and points the camera at the RenderTexture it creates.
    /// </summary>
    public Canvas rt_canvas;
    public Camera rt_camera;

    /// <summary>
    /// Editing canvas; Init resizes ui_pivot to the texture size times the integer factor 1024 /
    /// width.
    /// </summary>
    public Canvas ui_canvas;
    public RectTransform ui_pivot;

    /// <summary>
    /// Parents of the two mirrored trees; each part appears once under each, with the same part_
    /// name.
    /// </summary>
    public Transform rtEditorRoot;
    public Transform uiEditorRoot;

    /// <summary>
    /// Material given to every InnerLine image in both trees.
    /// </summary>
    public Material innerLineM;

    /// <summary>
    /// Texture size in pixels, replaced by Init; ResetPartXToOriginal uses these fields to restore
    /// the image size.
    /// </summary>
    int width = 1024;
    int height = 1024;

    /// <summary>
    /// Folder names set by Init; they form the AO texture path, and GenerateXml writes them as the
    /// Part and Clothes elements.
    /// </summary>
    public string part;
    public string clothes;
    public void Init(int _width, int _height, string part,string clothes)
    {
        width = _width;
        height = _height;
        this.part = part;
        this.clothes = clothes;

        rt_canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(width, height);

        // A new 8-bit RGBA RenderTexture with a 24-bit depth buffer is made on each call and
        // shared through Common.Instance.rtTex.
        Common.Instance.rtTex = new RenderTexture(width, height, 24, UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_UNorm);
        rt_camera.targetTexture = Common.Instance.rtTex;

        // Integer division: width 512 gives a factor of 2, so ui_pivot becomes 1024 by 1024, while
        // width 1024 gives a factor of 1.
        Vector2 resolution = Vector2.one * (1024 / width);
        ui_pivot.sizeDelta = new Vector2(width * resolution.x, height * resolution.y);
    }

    /// <summary>
    /// Children are destroyed from the last index down. Destroy only takes effect at the end of the
    /// frame, so the count is read once up front, and until then GetComponentsInChildren can still
    /// return the old Parts.
    /// </summary>
    public void ClearNodeTree()
    {
        int childCount = rtEditorRoot.childCount;
        while (childCount > 0) { Destroy(rtEditorRoot.GetChild(--childCount).gameObject); }
        childCount = uiEditorRoot.childCount;
        while (childCount > 0) { Destroy(uiEditorRoot.GetChild(--childCount).gameObject); }
    }

    /// <summary>
    /// _texPaths[i] supplies the mask texture for modelParts[i], so it needs at least as many
    /// entries. The width and height parameters hide the fields of the same name, so the sizes here
    /// come from the arguments, not from Init.
    /// </summary>
    public void GenerateOriginalNodeTree(string[] modelParts, string[] _texPaths,Texture ori,int width, int height)
    {
        // Same integer factor as in Init, applied as a scale to the whole UI tree: width 512
        // scales it by 2.
        uiEditorRoot.localScale = Vector2.one * (1024/width);

        // Index into _texPaths, advanced at the end of each lambda call so it stays in step with
        // modelParts.
        int i = 0;
        modelParts.ToList().ForEach((modelPart) => {

            // The same name is used on both sides; Apply and GenerateXml use it as the XML element
            // name, and Part strips the prefix when reporting clicks.
            string partName = "part_" + modelPart;

            //画布子物体
            Transform ui_part_root = CreateRectTransform(uiEditorRoot, partName);
            Part pui = Attach<Part>(ui_part_root);
            // UI stack: a Mask showing the part texture (with FindCenter), under it the full-size
            // alpha image (with MyDrag) and a hidden InnerLine. The image's RectTransform and
            // BeFollow are what the reset, save and load methods work on.
            Transform big_maskRoot = Attach<FindCenter>(CreateMask(ui_part_root, _texPaths[i], width, height, "Mask").transform).transform;
            BeFollow maskBeF = Attach<BeFollow>(big_maskRoot);
            Transform big_alphaMaskRoot = Attach<MyDrag>(CreateImage(big_maskRoot, Common.Instance.AlphaTex, width, height, "Image").transform).transform;
            BeFollow alphaBeF = Attach<BeFollow>(big_alphaMaskRoot);

            // Kept inactive until Part.Selected turns it on, together with its render-side copy.
            Image innerUi = CreateImage(big_maskRoot, _texPaths[i], width, height, "InnerLine");
            innerUi.raycastTarget = false;
            innerUi.material = innerLineM;
            innerUi.gameObject.SetActive(false);
            pui.uiInnerLine = innerUi.gameObject;


            //RTT子物体
            Transform rt_part_root = CreateRectTransform(rtEditorRoot, partName);
            Follow rtFollow = Attach<Follow>(CreateMask(rt_part_root, _texPaths[i], width, height, "Mask").transform);
            Follow alphaFollow = Attach<Follow>(CreateImage(rtFollow.transform, Common.Instance.AlphaTex, width, height, "Image").transform);

            innerUi = CreateImage(rtFollow.transform, _texPaths[i], width, height, "InnerLine");
            innerUi.raycastTarget = false;
            innerUi.material = innerLineM;
            pui.rtInnerLine = innerUi.gameObject;
            innerUi.gameObject.SetActive(false);

            // Wire both directions, so each UI BeFollow points to its render Follow and back; the
            // mask pair is typed Color and the image pair Trans.
            pui.maskBeFollow = maskBeF;
            pui.imageBeFollow = alphaBeF;

            alphaFollow.beFollow = alphaBeF;
            alphaBeF.follow = alphaFollow;

            rtFollow.beFollow = maskBeF;
            maskBeF.follow = rtFollow;
            rtFollow.followType = FollowType.Color;
            alphaFollow.followType = FollowType.Trans;
            // Both paths start at the shared alpha texture; ResetPartXToOriginal restores texPath
            // from oriTexPath, and Part.Changed compares the two.
            alphaBeF.texPath = Common.Instance.AlphaTex;
            alphaBeF.oriTexPath = Common.Instance.AlphaTex;
            i += 1;
        });


        // Built from the fields set by Init: part "a" and clothes "b" give a/b/b_ao.png, with the
        // platform's path separator.
        string aoTex = Path.Combine(part, clothes, clothes + "_ao.png");
        // Added after all parts, so the AO image is the last child in each tree and draws over
        // them.
        Image aoImage = CreateImage(uiEditorRoot, aoTex, width, height, "AO");
        aoImage.raycastTarget = false;
        Image aoImage2 = CreateImage(rtEditorRoot, aoTex, width, height, "AO");
        aoImage2.raycastTarget = false;
    }

    /// <summary>
    /// partName is given without the part_ prefix; Find returns null for an unknown name, and the
    /// call then throws. The alpha image is centered, unrotated, at unit scale and sized from the
    /// width and height fields. Its color goes back to white, which the OriColor setter writes to
    /// the mask graphic, and its original texture is reloaded as a sprite.
    /// </summary>
    public void ResetPartXToOriginal(string partName)
    {
        var pNode = uiEditorRoot.Find("part_"+ partName).GetComponent<Part>();
        RectTransform rect = pNode.imageBeFollow.GetComponent<RectTransform>();

        rect.localPosition = Vector3.zero;
        pNode.imageBeFollow.EulerAngle = Vector3.zero;
        rect.localScale = Vector3.one;
        rect.sizeDelta = new Vector2(width, height);
        pNode.OriColor = Color.white;
        pNode.imageBeFollow.texPath = pNode.imageBeFollow.oriTexPath;
        pNode.imageBeFollow.GetComponent<Image>().sprite =LoaderManager.Instance.LoadSprite(pNode.imageBeFollow.oriTexPath);
    }

    /// <summary>
    /// Restores a layout written by GenerateXml. Parts are matched by GameObject name, e.g.
    /// "part_x". Parts with no element keep their state, while an element missing any child value
    /// throws. Numbers are read in the invariant format that XElement writes.
    /// </summary>
    public void Apply( XDocument doc)
    {
        // GetComponentsInChildren excludes inactive objects by default, so parts on inactive
        // objects are neither loaded here nor saved by GenerateXml.
        var nodes = uiEditorRoot.GetComponentsInChildren<Part>();
        var root = doc.Element("Root");
        // Names of all direct children of Root, including Part and Clothes, which never match a
        // part_ name.
        var partNames = root.Elements().ToList().Select(x => x.Name.LocalName).ToList();

        foreach (var node in nodes)
        {
            var rectTr = node.imageBeFollow.transform.GetComponent<RectTransform>();
            string partName = node.transform.name;
            // root.Element takes the first element with this name, so any duplicate entry is
            // ignored.
            if (partNames.Contains(partName))
            {
                float x = float.Parse(root.Element(partName).Element("anchoredPosition3D").Element("x").Value, CultureInfo.InvariantCulture);
                float y = float.Parse(root.Element(partName).Element("anchoredPosition3D").Element("y").Value, CultureInfo.InvariantCulture);
                float z = float.Parse(root.Element(partName).Element("anchoredPosition3D").Element("z").Value, CultureInfo.InvariantCulture);
                rectTr.anchoredPosition3D = new Vector3(x, y, z);

                x = float.Parse(root.Element(partName).Element("sizeDelta").Element("x").Value, CultureInfo.InvariantCulture);
                y = float.Parse(root.Element(partName).Element("sizeDelta").Element("y").Value, CultureInfo.InvariantCulture);
                rectTr.sizeDelta = new Vector2(x, y);

                x = float.Parse(root.Element(partName).Element("rotation").Element("x").Value, CultureInfo.InvariantCulture);
                y = float.Parse(root.Element(partName).Element("rotation").Element("y").Value, CultureInfo.InvariantCulture);
                z = float.Parse(root.Element(partName).Element("rotation").Element("z").Value, CultureInfo.InvariantCulture);
                // Rotation goes through the BeFollow's EulerAngle rather than the RectTransform,
                // matching what GenerateXml writes.
                node.imageBeFollow.EulerAngle = new Vector3(x, y, z) ;

                x = float.Parse(root.Element(partName).Element("localScale").Element("x").Value, CultureInfo.InvariantCulture);
                y = float.Parse(root.Element(partName).Element("localScale").Element("y").Value, CultureInfo.InvariantCulture);
                z = float.Parse(root.Element(partName).Element("localScale").Element("z").Value, CultureInfo.InvariantCulture);
                rectTr.localScale = new Vector3(x, y, z);

                x = float.Parse(root.Element(partName).Element("Color").Element("r").Value, CultureInfo.InvariantCulture);
                y = float.Parse(root.Element(partName).Element("Color").Element("g").Value, CultureInfo.InvariantCulture);
                z = float.Parse(root.Element(partName).Element("Color").Element("b").Value, CultureInfo.InvariantCulture);
                float w = float.Parse(root.Element(partName).Element("Color").Element("a").Value, CultureInfo.InvariantCulture);
                // Setting OriColor also tints the mask graphic through the Part setter.
                node.OriColor = new Color(x,y,z, w);

                // texPath is updated along with the sprite, so a later GenerateXml writes the same
                // path back.
                var imagePath = root.Element(partName).Element("Image").Value;
                node.imageBeFollow.texPath = imagePath;
                node.imageBeFollow.GetComponent<Image>().sprite = LoaderManager.Instance.LoadSprite(imagePath); ;
            }

        }
    }
       
    /// <summary>
    /// doc must not already have a root element: XDocument allows only one, and Add would throw.
    /// Each Part becomes an element named after its GameObject, so a part name that is not a valid
    /// XML name makes the XElement constructor throw.
    /// </summary>
    public void GenerateXml(XDocument doc)
    {
        var nodes = uiEditorRoot.GetComponentsInChildren<Part>();

        doc.Add(new XElement("Root"));

        // Written before the parts; Apply passes over these two elements because no part object
        // carries these names.
        doc.Element("Root").Add(new XElement("Part", part));
        doc.Element("Root").Add(new XElement("Clothes", clothes));

        foreach (var node in nodes)
        {
            var rectTr = node.imageBeFollow.transform.GetComponent<RectTransform>();

            XElement nodeElement = new XElement(node.transform.name,
                                    new XElement("anchoredPosition3D",
                                                new XElement("x", rectTr.anchoredPosition3D.x),
                                                new XElement("y", rectTr.anchoredPosition3D.y),
                                                new XElement("z", rectTr.anchoredPosition3D.z)),
                                    new XElement("sizeDelta",
                                                new XElement("x", rectTr.sizeDelta.x),
                                                new XElement("y", rectTr.sizeDelta.y)),
                                    new XElement("rotation",
                                                new XElement("x", node.imageBeFollow.EulerAngle.x),
                                                new XElement("y", node.imageBeFollow.EulerAngle.y),
                                                new XElement("z", node.imageBeFollow.EulerAngle.z)),
                                    new XElement("localScale",
                                                new XElement("x", rectTr.localScale.x),
                                                new XElement("y", rectTr.localScale.y),
                                                new XElement("z", rectTr.localScale.z)),
                                    new XElement("Color",
                                                new XElement("r", node.OriColor.r),
                                                new XElement("g", node.OriColor.g),
                                                new XElement("b", node.OriColor.b),
                                                new XElement("a", node.OriColor.a)),
                                        new XElement("Image", node.imageBeFollow.texPath));

            doc.Element("Root").Add(nodeElement);
        }
    }

    #region 私有方法
    /// <summary>
    /// Adds a new component on each call, even if one of that type is already present.
    /// </summary>
    private T Attach<T>(Transform tr) where T : Component => tr.gameObject.AddComponent<T>();

    private Transform CreateTransform(Transform parent, string name = "Transform")
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.transform;
    }
    /// <summary>
    /// Adding a RectTransform replaces the plain Transform on the object. SetParent with false
    /// keeps the local position, rotation and scale rather than the world values.
    /// </summary>
    private RectTransform CreateRectTransform(Transform parent, string name = "Transform")
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.AddComponent<RectTransform>();
    }

    /// <summary>
    /// New RectTransforms have centered anchors, so sizeDelta here is the actual width and height.
    /// </summary>
    private RectTransform CreateRectTransform(Transform parent, int width, int height, string name = "Transform")
    {
        GameObject go = new GameObject(name);
        RectTransform rect = go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    private RawImage CreateRawImage(Transform parent, int width, int height, string name = "RawImage")
    {
        GameObject go = new GameObject(name);
        RawImage image = go.AddComponent<RawImage>();
        go.transform.SetParent(parent, false);
        (go.transform as RectTransform).sizeDelta = new Vector2(width, height);
        return image;
    }

    /// <summary>
    /// Adding an Image brings a RectTransform with it, so the cast below always succeeds.
    /// Raycasting starts off, and callers that need hit testing must turn it back on.
    /// </summary>
    private Image CreateImage(Transform parent, string spPath, int width, int height, string name = "Image")
    {
        GameObject go = new GameObject(name);
        Image image = go.AddComponent<Image>();
        image.sprite = LoaderManager.Instance.LoadSprite(spPath);
        image.raycastTarget = false;
        go.transform.SetParent(parent, false);
        (go.transform as RectTransform).sizeDelta = new Vector2(width, height);
        return image;
    }

    /// <summary>
    /// The RawImage shows the texture, and the Mask clips every child to it; showMaskGraphic keeps
    /// the texture itself visible. Part.PassClick later reads this RawImage's texture to test
    /// clicks.
    /// </summary>
    private Mask CreateMask(Transform parent,string texPath, int width, int height, string name = "Mask")
    {
        GameObject goMask = CreateRectTransform(parent, width, height, name).gameObject;

        RawImage eUi = goMask.AddComponent<RawImage>();
        Texture2D tex = LoaderManager.Instance.LoadTexture2D(texPath); ;
        eUi.texture = tex;
        eUi.raycastTarget = false;

        Mask mask = goMask.AddComponent<Mask>();
        mask.showMaskGraphic = true;
        goMask.transform.SetParent(parent, false);
        (goMask.transform as RectTransform).sizeDelta = new Vector2(width, height);
        return mask;
    }
    #endregion
}
