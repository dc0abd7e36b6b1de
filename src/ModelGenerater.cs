using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the picked part/clothes, shows a placeholder model for it (one child per garment part,
/// named by the part, with a BoxCollider on layer "3DModel" for RayCheck) and builds the edit tree.
/// A garment's parts are its mask PNGs, other than the AO image and the icon.
/// </summary>
public class ModelGenerater : MonoBehaviour
{
    public NodeTree nodeTree;
    public Transform modelRoot;
    public string part;
    public string clothes;
    GameObject model;

    private void Awake()
    {
        EventCenter.MenuTwoItemClick += OnClothesSelect;
    }

    private void OnDestroy()
    {
        EventCenter.MenuTwoItemClick -= OnClothesSelect;
    }

    void OnClothesSelect(string part, string clothes)
    {
        this.part = part;
        this.clothes = clothes;
        if (model != null)
            Destroy(model);
        model = new GameObject(clothes);
        model.transform.SetParent(modelRoot, false);
        string[] names = PartNames(out _);
        for (int i = 0; i < names.Length; i++)
        {
            GameObject go = new GameObject(names[i]);
            go.layer = LayerMask.NameToLayer("3DModel");
            go.transform.SetParent(model.transform, false);
            go.transform.localPosition = new Vector3((i - (names.Length - 1) / 2f) * 2, 0, 0);
            go.AddComponent<BoxCollider>().size = new Vector3(1.6f, 3, 1);
        }
    }

    public void OnEditModel()
    {
        string[] masks;
        string[] names = PartNames(out masks);
        Texture2D mask = LoaderManager.Instance.LoadTexture2D(masks[0]);
        nodeTree.ClearNodeTree();
        nodeTree.Init(mask.width, mask.height, part, clothes);
        nodeTree.GenerateOriginalNodeTree(names, masks, mask, mask.width, mask.height);
    }

    public void BackFromEditModel()
    {
        nodeTree.ClearNodeTree();
    }

    string[] PartNames(out string[] maskPaths)
    {
        string[] files = Directory.GetFiles(Path.Combine(Application.persistentDataPath, part, clothes), "*.png")
            .Select(Path.GetFileName)
            .Where(f => f != clothes + "_ao.png" && f != "icon.png")
            .OrderBy(f => f).ToArray();
        maskPaths = files.Select(f => Path.Combine(part, clothes, f)).ToArray();
        return files.Select(Path.GetFileNameWithoutExtension).ToArray();
    }
}
