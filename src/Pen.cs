/*
 * Paints onto a model's main texture by copying pixels from a target material's texture under the
 * mouse, and restores the original pixels on reset. Setting m_obj snapshots the model texture, and
 * setting target_mat picks the source texture; Start assigns both from the inspector fields.
 * Painting happens only while the left button is held, isDrawBegin is true and the ray hits an
 * object with m_obj's name.
 */
using UnityEngine;

public class Pen : MonoBehaviour
{
    public Camera modelCamera;
    public GameObject obj;
    public GameObject obj1;
    public Material mat;
    public bool isDrawBegin;

    public GameObject m_obj {
        get { return _m_obj; }
        set
        {
            // Restores the previous model before taking the new snapshot, so switching objects
            // leaves no painted pixels behind.
            if (_m_obj != null)
            {
                ReSetTexutre();
            }
            if (value != null)
            {
                GetMatTextureOnModel(value);
            }
            _m_obj = value;
        }
    }

    public Material target_mat
    {
        get { return _target_mat; }
        set {
            if (value != null)
            {
                GetTargetMatTextures(value);
            }
            _target_mat = value;
        }
    }

    //存储原纹理颜色数据
    private Material m_material; 
    private Texture2D m_texture;
    private GameObject _m_obj;

    private Material _target_mat;   //获取简体涂鸦纹理
    private Texture2D target_m_tex;

    private Color[] m_textureColorsStart;
    private Color[] smoothness_textureColorsStart;
    private Color[] normal_textureColorsStart;
    private Color[] height_textureColorsStart;

    public int size = 3;

    void Start()
    {
        m_obj = obj;
        target_mat = mat;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (m_obj != null && isDrawBegin)
            {
                RaycastHit hit;
                //当射线打到模型时执行
                if (Physics.Raycast(modelCamera.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    if (hit.transform.name == m_obj.name)
                    {
                        // Below, hit.textureCoord, which runs from 0 to 1, is scaled to pixels;
                        // (0.5,0.25) on a 512x512 texture gives pixel (256,128).
                        Mesh _mesh = hit.transform.GetComponent<MeshFilter>().mesh;
                        //获取击打到些位置的纹理坐标
                        Vector2 pixelUV = hit.textureCoord;
                        //纹理坐标转换为以像素为单位
                        pixelUV.x *= m_texture.width;
                        pixelUV.y *= m_texture.height;

                        //从目标图片中获取像素坐标设置到原纹理的像素坐标上
                        for (float j = pixelUV.x - 1; j < pixelUV.x + size; j++)
                        {
                            // The loops run from one pixel before the hit to size minus one after
                            // it. With size 3, a hit at (256,128) copies a 4x4 block from
                            // (255,127) to (258,130), taking each colour from the same coordinate
                            // in the target texture.
                            for (float h = pixelUV.y - 1; h < pixelUV.y + size; h++)
                            {
                                Color color = target_m_tex.GetPixel((int)j, (int)h);
                                m_texture.SetPixel((int)j, (int)h, color);
                            }
                        }
                        //提交修改
                        m_texture.Apply();
                    }
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReSetTexutre();
        }
    }
    private void OnDisable()
    {
        ReSetTexutre();
    }

    public void GetMatTextureOnModel(GameObject obj)
    {
        m_material = obj.GetComponent<MeshRenderer>().material;
        m_texture = m_material.mainTexture as Texture2D;
        m_textureColorsStart = m_texture.GetPixels();
    }

    public void GetTargetMatTextures(Material mat)
    {
        target_m_tex = mat.mainTexture as Texture2D;
    }

    //重置纹理
    public void ReSetTexutre()
    {
        if (m_texture != null)
        {
            // Writes back the pixels captured when the model was assigned; Escape and OnDisable
            // both call this.
            m_texture.SetPixels(m_textureColorsStart);
            m_texture.Apply();
        }
    }
}
