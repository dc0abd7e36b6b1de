using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads the garment catalogue and files under Application.persistentDataPath: one folder per
/// part (UP, MID, DOWN), one sub-folder per garment.
/// </summary>
public class LoaderManager
{
    private static LoaderManager instance;
    public static LoaderManager Instance
    {
        get
        {
            return instance;
        }
    }
    static LoaderManager()
    {
        instance = new LoaderManager();
    }

    //部位文件夹，Tag 为下标+1
    static readonly string[] parts = { "UP", "MID", "DOWN" };

    /// <summary>
    /// With copyDefaults, a persistentDataPath holding no part folder first gets the sample
    /// catalogue from StreamingAssets. ResourcePath is "Clothes/part/garment".
    /// </summary>
    public List<MenuData> CollectionClothesesInfo(bool copyDefaults)
    {
        string root = Application.persistentDataPath;
        if (copyDefaults && !parts.Any(p => Directory.Exists(Path.Combine(root, p))))
        {
            foreach (string file in Directory.GetFiles(Application.streamingAssetsPath, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(root, Path.GetRelativePath(Application.streamingAssetsPath, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }
        List<MenuData> list = new List<MenuData>();
        for (int i = 0; i < parts.Length; i++)
        {
            string dir = Path.Combine(root, parts[i]);
            if (!Directory.Exists(dir)) continue;
            foreach (string clothes in Directory.GetDirectories(dir).Select(Path.GetFileName).OrderBy(n => n))
            {
                list.Add(new MenuData
                {
                    ID = list.Count,
                    Tag = i + 1,
                    Name = clothes,
                    Icon = Path.Combine(parts[i], clothes, "icon.png"),
                    ResourcePath = $"Clothes/{parts[i]}/{clothes}",
                });
            }
        }
        return list;
    }

    public XDocument LoadXml(string path)
    {
        return XDocument.Parse(FileLoader.Instance.LoadXml(path));
    }

    /// <summary>
    /// Asks for a layout file; a cancelled dialog gives null.
    /// </summary>
    public XDocument LoadXml()
    {
        var extensions = new[] { new SFB.ExtensionFilter("XML", "xml") };
        string[] paths = SFB.StandaloneFileBrowser.OpenFilePanel("打开文件", "", extensions, false);
        return paths.Length == 0 || string.IsNullOrEmpty(paths[0]) ? null : LoadXml(paths[0]);
    }

    /// <summary>
    /// Asks for an image, starting in the garment's folder. path is the chosen file, or "" when
    /// cancelled (then null is returned).
    /// </summary>
    public Texture2D LoadTexture2DByUser(string part, string clothes, out string path)
    {
        var extensions = new[] { new SFB.ExtensionFilter("Image", "png", "jpg", "jpeg") };
        string[] paths = SFB.StandaloneFileBrowser.OpenFilePanel("选择图片", Path.Combine(Application.persistentDataPath, part, clothes), extensions, false);
        path = paths.Length == 0 ? "" : paths[0];
        return string.IsNullOrEmpty(path) ? null : LoadTexture2D(path);
    }

    /// <summary>
    /// Common.Instance.AlphaTex comes from Resources; any other path is relative to
    /// persistentDataPath, or absolute.
    /// </summary>
    public Texture2D LoadTexture2D(string path)
    {
        if (path == Common.Instance.AlphaTex)
            return Resources.Load<Texture2D>(path);
        return FileLoader.Instance.LoadTexture2D(Path.Combine(Application.persistentDataPath, path));
    }

    public Sprite LoadSprite(string path)
    {
        Texture2D tex = LoadTexture2D(path);
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2);
    }
}
