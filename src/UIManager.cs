/*
 * Drives the clothing editor screen by switching between preview and edit modes and routing picker
 * and EventCenter events to the part chosen by SelectPartX. It also saves, resets, exports and
 * imports layouts. Start wires the handlers and shows a default top. Before switching clothes,
 * importing or quitting with edit work open, a UIPopPanel prompt calls SaveToXML and continues
 * only when it returns true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using System;
using System.Xml.Linq;
using System.Linq;
using TMPro;

public class UIManager : MonoBehaviour
{
    //!初始菜单
    public ClothesMenuOne menuOne;
    //!部位菜单
    public ClothesMenuTwo menuTwo;
    public Transform rtEditorRoot;
    public Transform uiEditorRoot;
    public ModelGenerater modelGenerater;
    public NodeTree nodeTree;
    public ColorPicker colorPicker;
    public RotatePicker rotatePicker;
    public ScalePicker scalePicker;
    public Button btnSave, btnExportPng;
    public Toggle tog_move, tog_scale, tog_rotate,tog_color;
    public ModelPreview modelPreview;
    public GameObject texUI;
    public List<GameObject> winToolbtns;

    private string part;
    private string clothes;
    private XDocument doc;
    /// <summary>
    /// Loads persistentDataPath/part/clothes/config.xml on first access and caches it. It stays
    /// null while the file is missing, so later reads retry. The clothes-selection callback in
    /// Start clears the cache so that a new choice loads its own file.
    /// </summary>
    XDocument Doc
    {
        get
        {
            if (doc == null)
            {
                var fp = Path.Combine(Application.persistentDataPath, part, clothes, "config.xml");
                if (FileLoader.Instance.Exists(fp))
                {
                    doc = LoaderManager.Instance.LoadXml(fp);
                }
            }
            return doc;
        }
    }

    private enum ActionType
    {
        None,
        Edit,
        Preview
    }
    ActionType actionType;
    /// <summary>
    /// Setting the mode also makes Save and Export PNG interactable only in Edit mode.
    /// </summary>
    ActionType ACTIONTYPE
    {
        get
        {
            return actionType;
        }
        set
        {
            actionType = value;
            btnSave.interactable = actionType == ActionType.Edit;
            btnExportPng.interactable = actionType == ActionType.Edit;
        }
    }

    private void Awake()
    {
        winToolbtns.ForEach(go => go.SetActive(false));
    }
    // Start is called before the first frame update
    void Start()
    {
        Common.Instance.RTCamera = nodeTree.rt_camera;
        // Unity asks this handler before quitting; returning false keeps the app running.
        Application.wantsToQuit += WantsToQuit;

        EventCenter.ReverseSelect += SelectPartX;

        // These handlers write to curSelectPart, the part last chosen by SelectPartX, and mark the
        // project dirty.
        colorPicker.OnColorChanged += (c) =>
        {
            curSelectPart.OriColor = c;
            Common.Instance.Dirty = true;
        };
        EventCenter.RotateChanged += (v3) =>
        {
            curSelectPart.imageBeFollow.EulerAngle = v3;
            Common.Instance.Dirty = true;
        };
        EventCenter.ScaleChanged += (scale) =>
        {
            curSelectPart.imageBeFollow.transform.localScale = scale;
            Common.Instance.Dirty = true;
        };
        EventCenter.Move += () =>
        {
            Common.Instance.Dirty = true;
        };
        EventCenter.Reset += Reset;
        EventCenter.Save += SaveToXML;

        List<MenuData> li = LoaderManager.Instance.CollectionClothesesInfo(true);
        // Shared by both menu callbacks so no tool stays on after a menu or clothes change.
        Action ResetTog = () =>
        {
            tog_color.isOn = false;
            tog_scale.isOn = false;
            tog_rotate.isOn = false;
            tog_move.isOn = false;
        };
        // The first callback receives InitMenuTwo and runs it only once any edit session is
        // settled; the second records the picked part and clothes and drops to Preview.
        menuOne.Init(li, (InitMenuTwo) =>
        {
            Action afterAction = () =>
            {
                InitMenuTwo();
                ResetTog();
                BackFromEdit();
                menuTwo.itemCache.ForEach(_item => _item.Select(_item.Clothes != null && _item.Clothes.ResourcePath.Contains(clothes)));
            };
            // In edit mode the user chooses. Yes saves and continues only if saving succeeds,
            // otherwise the tool and top-level menu toggles are cleared. No continues without
            // saving. Cancel clears the top-level menu toggles and stays in edit mode.
            if (ACTIONTYPE == ActionType.Edit)
            {
                UIPopPanel.Instance.Show(b =>
                {
                    if (b)
                    {
                        if (SaveToXML())
                            afterAction();
                        else
                        {
                            ResetTog();
                            menuOne.up.isOn = menuOne.mid.isOn = menuOne.down.isOn = false;
                        }
                    }
                    else
                        afterAction();
                }, () => {
                    menuOne.up.isOn = menuOne.mid.isOn = menuOne.down.isOn = false;
                }, "");
            }
            else
                afterAction();
        }, (part, clothes) => {
            ResetTog();
            this.part = part;
            this.clothes = clothes; 
            doc = null;
            ACTIONTYPE = ActionType.Preview;
            Debug.Log($"select clothes: {clothes}");
        });

        //默认显示一件上装
        string _curClothes = li.FindAll(md => md.Tag == 1)[0].ResourcePath.Split('/')[2];
        EventCenter.MenuTwoItemClick.Invoke("UP", _curClothes);
    }

    /// <summary>
    /// Static gate: once the user has answered the quit prompt it becomes false, so the
    /// Application.Quit that follows passes straight through.
    /// </summary>
    static bool isQuit = true;
    protected bool WantsToQuit()
    {
        if (isQuit)
        {
            // Prompts in Edit mode, or in Preview when the node tree holds a part and clothes that
            // are both non-empty and both differ from the current ones.
            if (actionType == ActionType.Edit ||
                (actionType == ActionType.Preview && !string.IsNullOrEmpty(nodeTree.part)
                && nodeTree.part != part && !string.IsNullOrEmpty(nodeTree.clothes) && nodeTree.clothes != clothes))
            {
                // Yes quits only after a successful save, No quits without saving, and Cancel has
                // no handler, so the app stays open.
                UIPopPanel.Instance.Show((b =>
                {
                    if (b)
                    {
                        if (SaveToXML())
                        {
                            isQuit = false;
                            Application.Quit();
                        }
                    }
                    else
                    {
                        isQuit = false;
                        Application.Quit();
                    }
                }), null, "", UIPopPanel.PopType.SaveCancelNo);
                // Cancels this quit attempt; the prompt decides whether to quit again.
                return false;
            }
            else
                return true;
        }
        else
            return true;
    }

    public void OnAppQuit()
    {
        // Uses the same prompt as closing the window; when it returns false, the prompt handles
        // quitting.
        if (WantsToQuit())
            Application.Quit();
    }

    public void OnEdit()
    {
        EnterEdit();
    }

    public void EnterEdit()
    {
        // Clears the top-level menu toggles and the part selection, so the tools refuse to act
        // until SelectPartX picks a part.
        menuOne.up.isOn = menuOne.mid.isOn = menuOne.down.isOn = false;
        curSelectPart = null;
        curSelectPartName = "";
        texUI.SetActive(true);
        menuTwo.root.SetActive(false);
        modelPreview.TweenLeft().PlayForward();
        modelGenerater.OnEditModel();
        ACTIONTYPE = ActionType.Edit;
        VirtualCamera.Instance.ShowVirtualCamera(VirtualCamera.VirtualCameraType.Edit, true);
    }

    void BackFromEdit()
    {
        texUI.SetActive(false);
        menuTwo.root.SetActive(true);
        modelPreview.TweenLeft().PlayBackwards();
        modelGenerater.BackFromEditModel();
        ACTIONTYPE = ActionType.Preview;
        VirtualCamera.Instance.ShowVirtualCamera(VirtualCamera.VirtualCameraType.New, true);
    }

    public void OnUpLoadImage()
    {
        // Like the tool toggles below, this acts only after SelectPartX has chosen a part, and
        // otherwise shows the SelectPartFirst tip.
        if (curSelectPart != null && curSelectPartName != "")
        {
            Action loadImage = () => {
                string path = "";
                Texture2D t = LoaderManager.Instance.LoadTexture2DByUser(part, clothes, out path);
                // Nothing changes when the loader reports an empty path.
                if (!string.IsNullOrEmpty(path))
                {
                    Image img = curSelectPart.imageBeFollow.GetComponent<Image>();
                    // The sprite spans the whole texture with a centred pivot, is sized to its
                    // pixels, and is then moved to the position given by the parent's FindCenter.
                    img.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one / 2);
                    img.SetNativeSize();
                    curSelectPart.imageBeFollow.texPath = path;
                    img.GetComponent<RectTransform>().anchoredPosition = img.transform.parent.GetComponent<FindCenter>().CenterPosition();
                }
            };
            // A part already showing a replaced texture asks for confirmation first; a part still
            // on its original texture loads at once.
            if (curSelectPart.imageBeFollow.texPath != curSelectPart.imageBeFollow.oriTexPath)
            {
                UIPopPanel.Instance.Show(b => { if (b) loadImage(); }, null, Language.GetTips("ReplaceOriImage"));
            }
            else
                loadImage();
        }
        else
            UITips.Instance.Show(Language.GetTips("SelectPartFirst"));
    }

    public void OnMove(Toggle toggle)
    {
        if (toggle.isOn)
        {
            if (curSelectPart != null && curSelectPartName != "")
            {
                uiEditorRoot.GetComponentsInChildren<Part>().Select(f => f.imageBeFollow.transform).ToList().ForEach(
                    (image) => {
                        // Dragging is enabled only on the image whose grandparent is named
                        // part_<selected name>; every other image has dragging disabled.
                        image.GetComponent<MyDrag>().Enabled = Equals(image.parent.parent.name, "part_" + curSelectPartName);
                    });
            }
            else
            {
                UITips.Instance.Show(Language.GetTips("SelectPartFirst"));
                toggle.isOn = false;
            }
        }
        else
        {
            uiEditorRoot.GetComponentsInChildren<Part>().Select(f => f.imageBeFollow.transform).ToList().ForEach(
                    (image) => {
                        image.GetComponent<MyDrag>().Enabled = false;
                    });
        }
    }

    public void OnRotate(Toggle toggle)
    {
        if (toggle.isOn)
        {
            if (curSelectPart != null && curSelectPartName != "")
            {
                // The picker starts from the part's current Euler angles, and its changes return
                // through EventCenter.RotateChanged.
                rotatePicker.SetRotate(curSelectPart.imageBeFollow.EulerAngle);
            }
            else
            {
                UITips.Instance.Show(Language.GetTips("SelectPartFirst"));
                toggle.isOn = false;
            }
        }
        else
        {
            rotatePicker.root.SetActive(false);
        }
    }

    public void OnScale(Toggle toggle)
    {
        if (toggle.isOn)
        {
            if (curSelectPart != null && curSelectPartName != "")
            {
                // SetScale also shows the scale panel, and edits return through
                // EventCenter.ScaleChanged.
                scalePicker.SetScale(curSelectPart.imageBeFollow.transform.localScale);
            }
            else
            {
                UITips.Instance.Show(Language.GetTips("SelectPartFirst"));
                toggle.isOn = false;
            }
        }
        else
        {
            scalePicker.root.SetActive(false);
        }
    }

    public void OnColor(Toggle toggle)
    {
        if (toggle.isOn)
        {
            if (curSelectPart != null && curSelectPartName != "")
            {
                var currentColor = curSelectPart.OriColor;
                colorPicker.root.SetActive(true);
                colorPicker.SetColor(currentColor);
            }
            else
            {
                UITips.Instance.Show(Language.GetTips("SelectPartFirst"));
                toggle.isOn = false;
            }
        }
        else
        {
            colorPicker.root.SetActive(false);
        }
    }

    public void Reset()
    {
        // Reapplies the saved config of the current clothes; Doc is null if no config file exists.
        nodeTree.Apply(Doc);
    }

    public void ResetPart()
    {
        if (curSelectPart != null && curSelectPartName != "")
        {
            // Prompts only when the part reports changes; an unchanged part does nothing.
            if (curSelectPart.Changed())
            {
                UIPopPanel.Instance.Show(b =>
                {
                    if (b)
                    {
                        nodeTree.ResetPartXToOriginal(curSelectPartName);
                    }
                }, null, Language.GetTips("Reset"));
            }
        }
        else
        {
            UITips.Instance.Show(Language.GetTips("SelectPartFirst"));
        }
    }
    
    /// <summary>
    /// Button entry for saving. Outside edit mode it returns without a tip. Otherwise Yes saves,
    /// and No discards the edits by reapplying the saved config.
    /// </summary>
    public void SaveToXml()
    {
        if (!ActionCheck(true)) return;

        UIPopPanel.Instance.Show((b => {
            if (b)
                SaveToXML();
            else
                Reset();
        }), null, "", UIPopPanel.PopType.SaveCancel);
    }

    bool SaveToXML()
    {
        // A running highlight flash could leave the mask partway to toColor, so it is paused and
        // the mask and the part image get oriColor back before the tree is serialized.
        if (tweenColor != null && tweenColor.IsPlaying())
        {
            tweenColor.Pause();
            var maskPart = uiEditorRoot.GetComponentsInChildren<Part>().FirstOrDefault(p => p.maskBeFollow.gameObject == partImage.gameObject);
            if (maskPart != null)
                maskPart.maskBeFollow.GetComponent<Graphic>().color = oriColor;
            partImage.color = oriColor;
            Debug.Log($"Save name:{partImage.transform.parent.parent.name} color:{partImage.color.ToString()}");
        }
        // Dirty is cleared before saving, whether or not SaveManager succeeds.
        Common.Instance.Dirty = false;
        XDocument xDoc = new XDocument();
        nodeTree.GenerateXml(xDoc);
        var result = SaveManager.Instance.SaveXml(xDoc);
        if (result)
            UITips.Instance.Show(Language.GetTips("Saving"));
        return result;
    }

    public void SavePng()
    {
        if (!ActionCheck(false)) return;

        UITips.Instance.Show(Language.GetTips("Exporting"));
        // The selected part is deselected while the render texture is written to PNG and is
        // reselected afterwards.
        Part tempSelectPart = uiEditorRoot.GetComponentsInChildren<Part>().FirstOrDefault(p => p.Selected);
        if (tempSelectPart != null)
            tempSelectPart.Selected = false;
        SaveManager.Instance.SaveRTTextureToPng(clothes);
        if (tempSelectPart != null)
            tempSelectPart.Selected = true;
    }

    /// <summary>
    /// 判断当前操作是否能进行下去
    /// </summary>
    bool ActionCheck(bool silence = false)
    {
        // silence only hides the tip; the result is false outside edit mode either way.
        if(ACTIONTYPE != ActionType.Edit)
        {
            if (!silence)
                UITips.Instance.Show(Language.GetTips("CanNotDoThisAction"));
            return false;
        }
        return true;
    }

    public void ImportMemory()
    {
        // Reads Root/Part and Root/Clothes from a user-loaded XML and replays the menu choice for
        // that part and clothes. It then enters edit mode and applies the document to the node
        // tree.
        Action ImportNew = () => {
            var doc = LoaderManager.Instance.LoadXml();
            if (doc != null)
            {
               string _part = doc.Element("Root").Element("Part").Value;
               string _clothes = doc.Element("Root").Element("Clothes").Value;
                Debug.Log($"导入记录，part:{_part} clothes:{_clothes}");
                menuOne.SimulationToggleChanged(_part);
                EventCenter.MenuTwoItemClick(_part, _clothes);
                EnterEdit();
                nodeTree.Apply(doc);
            }
        };
        // Unsaved edit work gets the same save prompt as switching clothes; the import runs only
        // if saving succeeds or the user declines to save.
        if(ACTIONTYPE == ActionType.Edit)
        {
            UIPopPanel.Instance.Show((b => {
                if (b)
                {
                    if (SaveToXML())
                        ImportNew();
                }
                else
                    ImportNew();
            }),null,"");
        }
        else
            ImportNew();
    }

    /// <summary>
    /// Seconds for each half of the flash, so one cycle to toColor and back lasts 1 second.
    /// </summary>
    float duration = 0.5f;
    public Color toColor = new Color(1, 0.19607843f, 0.01960784f);
    Color oriColor = Color.white;
    Graphic partImage;
    //快速设置部件图片上的mask颜色为toColor，并循环显现
    Sequence tweenColor;
    /// <summary>
    /// Only one part flashes at a time. A playing flash is paused and its part restored, then the
    /// new part's mask color is kept in oriColor and the fade to toColor and back loops forever.
    /// </summary>
    public void TweenCoverPartImageColor(string partName)
    {
        if(ACTIONTYPE == ActionType.Edit)
        {
            if (tweenColor != null && tweenColor.IsPlaying())
            {
                tweenColor.Pause();
                partImage.color = oriColor;
            }
            var part = uiEditorRoot.Find($"part_{partName}").GetComponent<Part>();
            partImage = part.maskBeFollow.GetComponent<Graphic>();
            oriColor = partImage.color;
            tweenColor?.Kill();
            tweenColor = DOTween.Sequence();
            tweenColor.Append(partImage.DOColor(toColor, duration))
                .Append(partImage.DOColor(oriColor, duration))
                .SetAutoKill(false).SetTarget(partImage);
            tweenColor.SetLoops(-1);
        }
        else
        {
            Debug.Log($"当前处于非编辑模式下，不支持颜色缓动");
        }
    }

    public void StopTweenCoverPartImageColor(string partName)
    {
        if(ACTIONTYPE == ActionType.Edit)
        {
            if (tweenColor != null && tweenColor.IsPlaying())
            {
                // Rewind(true) returns the mask to oriColor before the sequence is killed.
                tweenColor.Rewind(true);
                tweenColor.Kill();
            }
        }
    }

    string curSelectPartName;
    Part curSelectPart;
    public void SelectPartX(string partName)
    {

        // Ignored outside edit mode and when the same part is picked again, so reselecting a part
        // keeps its open tools.
        if (ACTIONTYPE == ActionType.Edit && curSelectPartName != partName)
        {
            //关闭其他功能
            tog_color.isOn = false;
            tog_scale.isOn = false;
            tog_rotate.isOn = false;
            tog_move.isOn = false;

            // Stops the flash started by TweenCoverPartImageColor and restores that part's color.
            StopTweenCoverPartImageColor(partName);
            //上次选中的Part取消选中状态
            if (curSelectPart != null)
                curSelectPart.Selected = false;
            curSelectPartName = partName;
            // The part must exist as a child named part_<name> under uiEditorRoot.
            curSelectPart = uiEditorRoot.Find($"part_{partName}").GetComponent<Part>();
            curSelectPart.Selected = true;
        }
    }
}
