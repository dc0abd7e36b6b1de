/*
 * Turns the first child of modelHe and of modelColloder about the Y axis by the pointer's
 * horizontal travel since the drag began, in degrees per pixel, starting from the angles saved at
 * drag start. Update reports the latest direction of travel through MoveDirection and resets it to
 * zero after waitTime seconds without change.
 */
using Cinemachine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class Drag : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    private float moveLength;
    private float lastMoveLength;
    float timeSpan;
    private Vector2 moveDirection = Vector2.zero;
    public Vector2 MoveDirection { get { return moveDirection; } }
    public float waitTime = 1.5f;
    Vector3 beginDrag;

    List<Transform> childs;
    List<Vector3> oriDegrees;
    public Transform modelHe;
    public Transform modelColloder;
    public void OnBeginDrag(PointerEventData eventData)
    {
        beginDrag = eventData.position;
        childs = new List<Transform>
        {
            modelHe.GetChild(0).transform,
            modelColloder.GetChild(0).transform,
        };
        // Saves the starting angles, so each drag rotates relative to the pose at its own start
        // and does not add up frame by frame.
        oriDegrees = childs.Select(t => t.localRotation.eulerAngles).ToList();

    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        // The change in the absolute x coordinate. Going from 500 to 400 gives 100, so each child
        // turns 100 degrees about Y from its saved angle.
        moveLength = Mathf.Abs(beginDrag.x) - Mathf.Abs(eventData.position.x);
        for(int i=0;i<childs.Count;i++)
        {
            childs[i].localRotation = Quaternion.Euler(Vector3.up * moveLength + oriDegrees[i]);
        }

    }

    private void Update()
    {
        if (lastMoveLength != moveLength)
        {
            timeSpan = 0;
            if (moveLength > lastMoveLength)
            {
                moveDirection = Vector2.left;
            }
            else if (moveLength < lastMoveLength)
            {
                moveDirection = Vector2.right;
            }
            else
            {
                moveDirection = Vector2.zero;
            }
            lastMoveLength = moveLength;
            return;
        }

        timeSpan += Time.deltaTime;

        if (timeSpan >= waitTime)
        {
            moveDirection = Vector2.zero;
        }

    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }
}
