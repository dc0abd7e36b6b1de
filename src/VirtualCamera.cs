/*
 * Switches between two Cinemachine virtual camera objects keyed by type, which are registered in
 * Awake and reached through a static Instance. ShowVirtualCamera turns one camera on or off
 * directly. StackShow and StackHide layer that call over a stack, so hiding the top camera
 * reactivates the one beneath it. The remaining methods read or set the LookAt and Follow targets
 * on a type's CinemachineVirtualCamera component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;

public class VirtualCamera : MonoBehaviour
{
    public enum VirtualCameraType
    {
        None = 0,
        New = 1,
        Edit = 2
    }

    [SerializeField] private GameObject m_VCNew;
    [SerializeField] private GameObject m_VCEdit;


    /// <summary>
    /// Holds only types pushed by StackShow; direct ShowVirtualCamera calls leave it unchanged.
    /// </summary>
    private Stack<VirtualCameraType> m_camStack = new Stack<VirtualCameraType>();
    private Dictionary<VirtualCameraType, GameObject> m_VCDic = new Dictionary<VirtualCameraType, GameObject>();

    private static VirtualCamera m_Instance;
    public static VirtualCamera Instance
    {
        get { return m_Instance; }
    }

    private void Awake()
    {
        m_Instance = this;
        // None is never registered, so lookups for it return null or log a warning.
        m_VCDic.Add(VirtualCameraType.New, m_VCNew);
        m_VCDic.Add(VirtualCameraType.Edit, m_VCEdit);
    }

    public void StackShow(VirtualCameraType t)
    {
        // None is neither pushed nor shown.
        if (t == VirtualCameraType.None)
            return;

        m_camStack.Push(t);
        ShowVirtualCamera(t, true);
    }

    public void StackHide(VirtualCameraType t)
    {
        string strFuncName = "StackHide";
        if (t == VirtualCameraType.None)
            return;


        // Only the top entry can be hidden: with Edit above New, StackHide(New) logs a warning and
        // changes nothing.
        if (m_camStack.Count == 0 || m_camStack.Peek() != t)
        {
            Debug.LogWarning(strFuncName + " invalid parameter " + System.Enum.GetName(typeof(VirtualCameraType), t) +
                             ", currentStakckList: " + string.Join(",", m_camStack.ToList()));
            return;
        }

        VirtualCameraType t1 = m_camStack.Pop();
        ShowVirtualCamera(t1, false);

        // After Edit is popped from Edit above New, New is shown again.
        if (m_camStack.Count > 0)
        {
            VirtualCameraType t2 = m_camStack.Peek();
            ShowVirtualCamera(t2, true);
        }
    }

    /// <summary>
    /// Returns the camera object, or null when the type is unregistered.
    /// </summary>
    public GameObject ShowVirtualCamera(VirtualCameraType type, bool bShow)
    {
        string strFuncName = "ShowVirtualCamera";
        if (!m_VCDic.ContainsKey(type))
        {
            Debug.LogWarning(strFuncName + " doesn't contain camera: " + System.Enum.GetName(typeof(VirtualCameraType), type));
            return null;
        }
        GameObject virtualCamera = m_VCDic[type];
        if (virtualCamera != null)
        {
            // Deactivating first forces a disable and enable cycle when bShow is true, even if the
            // object was already active.
            virtualCamera.SetActive(false);
            virtualCamera.SetActive(bShow);
        }

        return virtualCamera;
    }

    public GameObject GetVirtualCamera(VirtualCameraType type)
    {
        if (!m_VCDic.ContainsKey(type))
        {
            return null;
        }

        return m_VCDic[type];
    }

    /// <summary>
    /// Setters do nothing and getters return null when the type is unregistered, its object is
    /// null, or it lacks a CinemachineVirtualCamera.
    /// </summary>
    public void SetVirtualCameraLookAtTarget(VirtualCameraType type, Transform target)
    {
        if (!m_VCDic.ContainsKey(type))
        {
            return;
        }
        GameObject virtualCamera = m_VCDic[type];
        if (virtualCamera != null)
        {
            CinemachineVirtualCamera vcs = virtualCamera.GetComponent<CinemachineVirtualCamera>();
            if (vcs != null)
            {
                vcs.LookAt = target;
            }
        }
    }

    public Transform GetVirtualCameraLookAtTarget(VirtualCameraType type)
    {
        if (!m_VCDic.ContainsKey(type))
        {
            return null;
        }
        GameObject virtualCamera = m_VCDic[type];
        if (virtualCamera != null)
        {
            CinemachineVirtualCamera vcs = virtualCamera.GetComponent<CinemachineVirtualCamera>();
            if (vcs != null)
            {
                return vcs.LookAt;
            }
        }
        return null;
    }

    public void SetVirtualCameraFollowTarget(VirtualCameraType type, Transform target)
    {
        if (!m_VCDic.ContainsKey(type))
        {
            return;
        }
        GameObject virtualCamera = m_VCDic[type];
        if (virtualCamera != null)
        {
            CinemachineVirtualCamera vcs = virtualCamera.GetComponent<CinemachineVirtualCamera>();
            if (vcs != null)
            {
                vcs.Follow = target;
            }
        }
    }

    public Transform GetVirtualCameraFollowTarget(VirtualCameraType type)
    {
        if (!m_VCDic.ContainsKey(type))
        {
            return null;
        }
        GameObject virtualCamera = m_VCDic[type];
        if (virtualCamera != null)
        {
            CinemachineVirtualCamera vcs = virtualCamera.GetComponent<CinemachineVirtualCamera>();
            if (vcs != null)
            {
                return vcs.Follow;
            }
        }
        return null;
    }
}
