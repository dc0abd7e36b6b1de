/*
 * Each frame, casts a ray from the mouse into the 3DModel layer, up to 500 units. When the object
 * under the cursor changes, it stops the highlight tween on the previous object and starts one on
 * the new object, except for PlaneBg. A miss leaves the hover state unchanged. The interface
 * handlers only log.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RayCheck : MonoBehaviour, IMoveHandler, IPointerClickHandler, IPointerDownHandler
{
    public Camera modelCamera;
    public UIManager uiMain;
    Transform lastCover = null;

    float downTime = 0f;
    void Update()
    {
        // Casts the ray and get the first game object hit
        if (Physics.Raycast(modelCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 500f, 1 << LayerMask.NameToLayer("3DModel")))
        {            
            {
                if (hit.transform != lastCover)
                {
                    if (lastCover != null)
                    {
                        uiMain.StopTweenCoverPartImageColor(lastCover.name);
                    }
                    lastCover = hit.transform;
                    if (hit.transform.name != "PlaneBg")
                    {
                        uiMain.TweenCoverPartImageColor(lastCover.name);
                    }
                        
                }
            }

            if (Input.GetButtonDown("Fire1") && hit.transform.name != "PlaneBg")
            {
                downTime = Time.realtimeSinceStartup;
            }

            // A press and release on parts less than 0.16 s apart selects the part: a press at
            // 10.00 and a release at 10.10 give 0.10. A press on PlaneBg leaves downTime at 0, so
            // the span is the whole run time and nothing is selected.
            if (Input.GetButtonUp("Fire1") && hit.transform.name != "PlaneBg")
            {
                float timeSpan = Time.realtimeSinceStartup - downTime;
                Debug.Log($"TimeSpan {timeSpan}");
                if(timeSpan < 0.16f)
                {
                    //点击开始
                    Debug.Log($"select part {hit.transform.name}");
                    uiMain.SelectPartX(hit.transform.name);
                }
                downTime = 0f;
            }
        }
    }

    public void OnMove(AxisEventData eventData)
    {
        Debug.Log($"OnMove {eventData.moveDir.ToString()} {eventData.moveVector.ToString()}");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log($"OnPointerClick {eventData.pointerDrag?.name} {eventData.pointerClick?.name}");
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log($"OnPointerDown {eventData.pointerDrag?.name} {eventData.pointerClick?.name}");
    }
}
