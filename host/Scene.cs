// The engine's part of the program: builds the objects the editor's scene holds and wires their
// fields and button/toggle listeners as the inspector would. Screen 1024x768; the model camera
// maps 76.8 px to a world unit around the screen centre; the pattern covers x 512..1024, y 128..640
// (mask pixel (u,v) at (512 + 2u, 128 + 2v)).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds by code the objects the editor reads, then registers every clickable or typeable control
/// by name in controls. Program finds its targets there and through SelectedPart and Model.
/// </summary>
public class Scene
{
    public UIManager ui;
    public ClothesMenuTwo menuTwo;
    public NodeTree nodeTree;
    public ModelGenerater modelGenerater;
    public ColorPicker colorPicker;
    public ColorCircle marker;
    public PointClick pointClick;
    public Drag drag;
    public Pen pen;
    public UITips tips;
    public UIPopPanel popPanel;
    public RenderQueueSetting renderQueue;
    public TweenSample tweenSample;
    public Transform centerFlag;
    public GameObject texUI;
    /// <summary>
    /// Control adds every button, toggle and field here under its object name. A later control with
    /// the same name replaces the earlier one.
    /// </summary>
    public readonly Dictionary<string, Selectable> controls = new Dictionary<string, Selectable>();

    public Scene()
    {
        Engine.Reset();
        // A new program run: the project's static events and quit flag start afresh.
        foreach (var f in typeof(EventCenter).GetFields(BindingFlags.Public | BindingFlags.Static)) f.SetValue(null, null);
        // The flag is private and static, so it is reached by reflection, like VirtualCamera's
        // private camera fields below.
        typeof(UIManager).GetField("isQuit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);

        var vcNew = Make<CinemachineVirtualCamera>("VC_New").gameObject;
        var vcEdit = Make<CinemachineVirtualCamera>("VC_Edit").gameObject;
        // Only VC_New starts active; VC_Edit stays hidden until the editor shows it.
        vcEdit.SetActive(false);
        var virtualCamera = Make<VirtualCamera>("VirtualCamera");
        SetPrivate(virtualCamera, "m_VCNew", vcNew);
        SetPrivate(virtualCamera, "m_VCEdit", vcEdit);

        // The tip text sits on the root itself, and the root starts hidden, so State prints tip=-
        // at first.
        var tipsRoot = UI("TipsRoot", null, 0, 0, 400, 40);
        tips = Make<UITips>("UITips");
        tips.root = tipsRoot.gameObject;
        tips.tips = tipsRoot.gameObject.AddComponent<Text>();
        tipsRoot.gameObject.SetActive(false);

        popPanel = Make<UIPopPanel>("UIPopPanel");
        // Centred on the screen at (512, 384). Its three buttons become children and are
        // registered as yes, no and cancel, the names Program answers with.
        var popRoot = UI("PopRoot", null, 512, 384, 400, 200);
        popPanel.root = popRoot.gameObject;
        popPanel.tips = popRoot.gameObject.AddComponent<Text>();
        popPanel.Yes = Button("yes", popRoot, popPanel.OnComfirm);
        popPanel.No = Button("no", popRoot, popPanel.OnNo);
        popPanel.Cancel = Button("cancel", popRoot, popPanel.OnCancel);
        popRoot.gameObject.SetActive(false);

        // The model and its cameras.
        var modelCamera = Make<Camera>("ModelCamera");
        modelCamera.transform.localPosition = new Vector3(0, 0, -10);
        var modelRoot = Make<ModelPreview>("Model");
        // ModelPreview.TweenLeft slides by offsetX, so edit mode moves the model from x 0 to x -3.
        // By the header's mapping that is 3 × 76.8 = 230.4 px to the left.
        modelRoot.offsetX = -3;
        // A wide collider on the 3DModel layer at z 5, farther from the camera than the model at z
        // 0. A ray that misses every garment part still hits this layer.
        var planeBg = new GameObject("PlaneBg") { layer = LayerMask.NameToLayer("3DModel") };
        planeBg.transform.localPosition = new Vector3(0, 0, 5);
        planeBg.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0.1f);
        var rayCheck = modelCamera.gameObject.AddComponent<RayCheck>();
        drag = Make<Drag>("ModelDrag");
        // Both of Drag's transform fields are given the model root.
        drag.modelHe = drag.modelColloder = modelRoot.transform;

        var paintModel = new GameObject("PaintModel");
        // A second object below the model, with its own collider, mesh and a 64x64 texture. Pen
        // draws on it, and its RenderQueueSetting is what the queue command changes.
        paintModel.transform.localPosition = new Vector3(0, -4, 0);
        paintModel.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.1f);
        paintModel.AddComponent<MeshFilter>();
        paintModel.AddComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = new Texture2D(64, 64) };
        renderQueue = paintModel.AddComponent<RenderQueueSetting>();
        pen = Make<Pen>("Pen");
        pen.modelCamera = modelCamera;
        pen.obj = paintModel;
        pen.mat = new Material { mainTexture = Resources.Load<Texture2D>("alpha") };
        pen.isDrawBegin = true;

        tweenSample = UI("TweenSample", null, 40, 740, 32, 32).gameObject.AddComponent<Image>().gameObject.AddComponent<TweenSample>();

        // The pattern: an interactive copy on screen and a copy the render camera draws.
        nodeTree = Make<NodeTree>("NodeTree");
        // Parent of the on-screen pattern; its active flag is what State reports as edit or
        // preview mode.
        texUI = new GameObject("TexUI");
        // Centred at (768, 384) and 512 wide, the canvas spans screen x 512..1024 and y 128..640,
        // the range pick accepts.
        nodeTree.ui_canvas = UI("UICanvas", texUI.transform, 768, 384, 512, 512).gameObject.AddComponent<Canvas>();
        pointClick = nodeTree.ui_canvas.gameObject.AddComponent<PointClick>();
        nodeTree.ui_pivot = UI("UIPivot", nodeTree.ui_canvas.transform, 0, 0, 1024, 1024);
        // The 1024-unit pivot at half scale exactly fills the 512-pixel canvas.
        nodeTree.ui_pivot.localScale = Vector3.one * 0.5f;
        nodeTree.uiEditorRoot = UI("UIEditorRoot", nodeTree.ui_pivot, 0, 0, 1024, 1024);
        // A small marker under the pivot; the center command hands it to FindCenter when the
        // part's own flag is unset.
        centerFlag = UI("CenterFlag", nodeTree.ui_pivot, 0, 0, 8, 8);
        // Placed at y -2000, far below the visible screen, so the copy drawn for the render camera
        // never overlaps the interactive one.
        nodeTree.rt_canvas = UI("RTCanvas", null, 0, -2000, 1024, 1024).gameObject.AddComponent<Canvas>();
        nodeTree.rt_canvas.gameObject.AddComponent<CanvasScaler>();
        nodeTree.rtEditorRoot = UI("RTEditorRoot", nodeTree.rt_canvas.transform, 0, 0, 1024, 1024);
        nodeTree.rt_camera = Make<Camera>("RTCamera");
        nodeTree.innerLineM = new Material { name = "InnerLine" };
        // Hidden until edit mode, which also keeps the pattern's click handler out of reach of
        // pick.
        texUI.SetActive(false);

        modelGenerater = Make<ModelGenerater>("ModelGenerater");
        modelGenerater.nodeTree = nodeTree;
        modelGenerater.modelRoot = modelRoot.transform;

        // Menus.
        menuTwo = Make<ClothesMenuTwo>("ClothesMenuTwo");
        menuTwo.root = UI("MenuTwoRoot", null, 100, 384, 200, 600).gameObject;
        menuTwo.layout = UI("Layout", menuTwo.root.transform, 0, 0, 200, 500).gameObject.AddComponent<GridLayoutGroup>();
        // A single item built as a child of the layout, with every field wired, serves as menu
        // two's template.
        var template = UI("Item", menuTwo.layout.transform, 0, 0, 64, 64);
        var item = template.gameObject.AddComponent<MenuTwoItem>();
        item.button = template.gameObject.AddComponent<Button>();
        item.icon = UI("Icon", template, 0, 0, 64, 64).gameObject.AddComponent<Image>();
        item.title = UI("Title", template, 0, -40, 64, 16).gameObject.AddComponent<Text>();
        item.selected = UI("Selected", template, 0, 0, 64, 64).gameObject;
        menuTwo.itemTemplate = template.gameObject;
        var menuOne = Make<ClothesMenuOne>("ClothesMenuOne");
        menuOne.menuTwo = menuTwo;
        // All three part toggles share one ToggleGroup, so turning one on turns the others off.
        // Each change calls OnToggleChanged with the toggle that changed.
        var group = menuOne.gameObject.AddComponent<ToggleGroup>();
        menuOne.up = Toggle("UP", group, menuOne.OnToggleChanged);
        menuOne.mid = Toggle("MID", group, menuOne.OnToggleChanged);
        menuOne.down = Toggle("DOWN", group, menuOne.OnToggleChanged);

        // Pickers.
        var rotatePicker = Make<RotatePicker>("RotatePicker");
        rotatePicker.root = rotatePicker.gameObject;
        // The rotate and scale pickers mix InputField and TMP_InputField, which is why Program's
        // type command handles both kinds.
        rotatePicker.xInput = Control<InputField>("rot_x", rotatePicker.transform);
        rotatePicker.yInput = Control<InputField>("rot_y", rotatePicker.transform);
        rotatePicker.zInput = Control<TMP_InputField>("rot_z", rotatePicker.transform);
        rotatePicker.gameObject.SetActive(false);
        var scalePicker = Make<ScalePicker>("ScalePicker");
        scalePicker.root = scalePicker.gameObject;
        scalePicker.xInput = Control<TMP_InputField>("scale_x", scalePicker.transform);
        scalePicker.yInput = Control<TMP_InputField>("scale_y", scalePicker.transform);
        scalePicker.zInput = Control<InputField>("scale_z", scalePicker.transform);
        scalePicker.gameObject.SetActive(false);
        // A 128x128 picker at (120, 640) holds a full-size hue ring and a 64x64 saturation/value
        // square.
        colorPicker = UI("ColorPicker", null, 120, 640, 128, 128).gameObject.AddComponent<ColorPicker>();
        colorPicker.root = colorPicker.gameObject;
        colorPicker.hueRect = UI("HueRing", colorPicker.transform, 0, 0, 128, 128);
        colorPicker.hueRect.gameObject.AddComponent<RawImage>().texture = new Texture2D(128, 128);
        colorPicker.hueRing = colorPicker.hueRect.gameObject.AddComponent<HueRing>();
        colorPicker.hueThumb = UI("HueThumb", colorPicker.hueRect, 0, 0, 8, 8).gameObject;
        colorPicker.svRect = UI("SVPicker", colorPicker.transform, 0, 0, 64, 64);
        colorPicker.svRect.gameObject.AddComponent<RawImage>().texture = new Texture2D(64, 64);
        colorPicker.svPicker = colorPicker.svRect.gameObject.AddComponent<SVPicker>();
        // The SV thumb is the draggable ColorCircle marker; it reports where it was dragged.
        var svThumb = UI("SVThumb", colorPicker.svRect, 0, 0, 8, 8);
        // Anchored at the square's bottom-left corner; the marker's 64x64 bounds match the
        // square's size.
        svThumb.anchorMin = svThumb.anchorMax = Vector2.zero;
        marker = svThumb.gameObject.AddComponent<ColorCircle>();
        marker.width = marker.height = 64;
        // Each reported marker position is written through Debug.Log, so marker drags appear in
        // the output.
        marker.getPos += pos => Debug.Log($"marker at {pos}");
        colorPicker.svThumb = svThumb.gameObject;
        colorPicker.hex = Control<TMP_InputField>("hex", colorPicker.transform);
        colorPicker.pickColor = UI("PickColor", colorPicker.transform, 80, 0, 24, 24).gameObject.AddComponent<Image>();
        colorPicker.gameObject.SetActive(false);

        // The editor itself.
        ui = Make<UIManager>("UIManager");
        ui.menuOne = menuOne;
        ui.menuTwo = menuTwo;
        ui.rtEditorRoot = nodeTree.rtEditorRoot;
        ui.uiEditorRoot = nodeTree.uiEditorRoot;
        ui.modelGenerater = modelGenerater;
        ui.nodeTree = nodeTree;
        ui.colorPicker = colorPicker;
        ui.rotatePicker = rotatePicker;
        ui.scalePicker = scalePicker;
        ui.modelPreview = modelRoot;
        ui.texUI = texUI;
        // The toolbar list holds only a bare RectTransform with no Button, so it is never
        // registered as a control.
        ui.winToolbtns = new List<GameObject> { UI("btn_minimize", null, 1000, 750, 16, 16).gameObject };
        ui.tog_move = Toggle("tog_move", null, ui.OnMove);
        ui.tog_rotate = Toggle("tog_rotate", null, ui.OnRotate);
        ui.tog_scale = Toggle("tog_scale", null, ui.OnScale);
        ui.tog_color = Toggle("tog_color", null, ui.OnColor);
        ui.btnSave = Button("btn_save", null, ui.SaveToXml);
        ui.btnExportPng = Button("btn_export", null, ui.SavePng);
        // Save and export start non-interactable, so Program's Click rejects them with "not
        // available now" until something enables them.
        ui.btnSave.interactable = ui.btnExportPng.interactable = false;
        // These buttons are kept only in controls, not on UIManager, and are reached through their
        // names.
        Button("btn_upload", null, ui.OnUpLoadImage);
        Button("btn_reset", null, ui.ResetPart);
        Button("btn_default", null, ui.Reset);
        Button("btn_import", null, ui.ImportMemory);
        Button("btn_quit", null, ui.OnAppQuit);
        // The edit button sits under menu two's root, so it can be clicked only while that root is
        // active in the hierarchy.
        menuTwo.editBtn = Button("btn_edit", menuTwo.root.transform, ui.OnEdit);
        rayCheck.modelCamera = modelCamera;
        rayCheck.uiMain = ui;

        // Boot and the first frame run only after every field and listener above is set.
        Engine.Boot();
        Engine.Frame();
    }

    static T Make<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Position and size are local to the parent (SetParent with false keeps local values), so a
    /// child at (0, 0) sits at its parent's centre; a null parent makes a root.
    /// </summary>
    static RectTransform UI(string name, Transform parent, float x, float y, float w, float h)
    {
        var rt = new GameObject(name).AddComponent<RectTransform>();
        rt.SetParent(parent, false);
        rt.localPosition = new Vector3(x, y, 0);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    Button Button(string name, Transform parent, System.Action onClick)
    {
        var b = Control<Button>(name, parent);
        b.onClick.AddListener(onClick);
        return b;
    }

    Toggle Toggle(string name, ToggleGroup group, System.Action<Toggle> onChanged)
    {
        var t = Control<Toggle>(name, null);
        t.group = group;
        // The listener passes the toggle rather than its bool, so one handler can tell which
        // toggle changed. It fires on both on and off.
        t.onValueChanged.AddListener(_ => onChanged(t));
        return t;
    }

    T Control<T>(string name, Transform parent) where T : Selectable
    {
        // Every control is a named 80x24 object at its parent's origin. Its position never
        // matters, because Program invokes listeners directly.
        var f = UI(name, parent, 0, 0, 80, 24).gameObject.AddComponent<T>();
        controls[name] = f;
        return f;
    }

    static void SetPrivate(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// The first Part under the editor root whose Selected is set. It is null when no tree has been
    /// built or nothing is selected.
    /// </summary>
    public Part SelectedPart => nodeTree.uiEditorRoot.GetComponentsInChildren<Part>().FirstOrDefault(p => p.Selected);
    /// <summary>
    /// ModelGenerater parents each new garment under modelRoot after destroying the old one, so the
    /// last child is the newest. The result is null before any garment is chosen.
    /// </summary>
    public Transform Model => modelGenerater.modelRoot.childCount > 0 ? modelGenerater.modelRoot.GetChild(modelGenerater.modelRoot.childCount - 1) : null;
}
