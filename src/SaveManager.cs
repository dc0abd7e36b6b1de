/*
 * Singleton that saves either the render target as PNG or a layout XDocument to a path picked in
 * StandaloneFileBrowser's save dialog. Both methods return false when the dialog is cancelled and
 * gives an empty path.
 */
using System.IO;
using System.Xml.Linq;
using UnityEngine;

public class SaveManager
{
    static SaveManager instance = new SaveManager();

    public bool SaveRTTextureToPng(string clothes)
    {
        var extensions = new[] {
            new SFB.ExtensionFilter("Image", "png", "PNG" )};
        var path = SFB.StandaloneFileBrowser.SaveFilePanel("保存文件", "", clothes, extensions);

        if (!string.IsNullOrEmpty(path))
        {
            // ReadPixels copies from RenderTexture.active, so the camera renders first and its
            // target is made active before the copy. The temporary texture is destroyed once it
            // has been encoded.
            Common.Instance.RTCamera.Render();
            RenderTexture activeRT = Common.Instance.RTCamera.targetTexture;
            RenderTexture.active = activeRT;

            Texture2D outPutRT = new Texture2D(activeRT.width, activeRT.height);
            outPutRT.ReadPixels(new Rect(0, 0, activeRT.width, activeRT.height), 0, 0);
            outPutRT.Apply();

            byte[] imageBytes = outPutRT.EncodeToPNG();
            Object.Destroy(outPutRT);

            File.WriteAllBytes(path, imageBytes);

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool SaveXml(XDocument xDoc)
    {
        var extensions = new[] {
            new SFB.ExtensionFilter("XML", "xml" )};
        var path = SFB.StandaloneFileBrowser.SaveFilePanel("保存文件", "", "", extensions);

        if (!string.IsNullOrEmpty(path))
        {
            xDoc.Save(path);
            return true;
        }
        else
        {
            return false;
        }
    }

    public static SaveManager Instance { get => instance; }
}
