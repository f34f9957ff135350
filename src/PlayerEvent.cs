/*
 * Turns UI drag gestures into player steering. The drag-start point and each drag point are
 * converted to world positions on a RectTransform, and their difference goes to
 * GameManager.RotatePlayerCar. The pointer-down, pointer-up and end-drag handlers are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
    private Vector3 startPoint;

    public void OnPointerDown(PointerEventData eventData) {
    }

    public void OnPointerUp(PointerEventData eventData) {
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // Stored once per drag, so each steering vector is measured from where the drag began, not
        // from the previous frame.
        startPoint = PositionWithEventData(eventData);
    }

    public void OnDrag(PointerEventData eventData) {
        Vector3 p = PositionWithEventData(eventData) - startPoint;
        GameManager.Instance.RotatePlayerCar(p);
    }

    public void OnEndDrag(PointerEventData eventData) {
    }

    public Vector3 PositionWithEventData(PointerEventData eventData) {
        RectTransform localRect = null;
        // Over no UI RectTransform, the position resolves on this panel's own rect.
        if (eventData.pointerEnter != null && (eventData.pointerEnter.transform as RectTransform) != null) {
            localRect = (eventData.pointerEnter.transform as RectTransform);
        } else {
            localRect = transform as RectTransform;
        }

        Vector3 globalMousePos;
        // Projects the screen position onto the rect's plane using the camera that received the
        // press.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(localRect, eventData.position, eventData.pressEventCamera, out globalMousePos);
        return globalMousePos;
    }
}
