/*
 * Lazily created shared holder, not a MonoBehaviour, for a render texture, its camera, a dirty
 * flag and an alpha texture name that defaults to "alpha".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Principal;
using DG.Tweening;

public class Common
{
    private bool dirty;

	public RenderTexture rtTex;
    private Camera rtCamera;
    public bool Dirty
    {
        get { return dirty; }
        set { dirty = value; }
    }
	public string AlphaTex = "alpha";

	public Camera RTCamera
    {
        get { return rtCamera; }
        set { rtCamera = value; }
    }
	private static Common _instance;
	public static Common Instance
    {
        get {
            if (_instance == null)
            {
                _instance = new Common();
            }
            return _instance;
        }
    }
}
