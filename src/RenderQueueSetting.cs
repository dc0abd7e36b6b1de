/*
 * Whenever renderQueur differs from the value last applied, sets it as the render queue on the
 * material of every Renderer under this object. Nothing changes while it stays -1.
 */
using System.Linq;
using UnityEngine;

public class RenderQueueSetting : MonoBehaviour
{
    public int renderQueur = -1;
    private int _renderQueur = -1;
    // Update is called once per frame
    void Update()
    {
        if(_renderQueur != renderQueur)
        {
            _renderQueur = renderQueur;
            GetComponentsInChildren<Renderer>().ToList().ForEach((r)=> { 
                r.material.renderQueue = renderQueur;
                Debug.Log($"RenderQueue Changed To {r.material.renderQueue}:");
            });
        }
    }
}
