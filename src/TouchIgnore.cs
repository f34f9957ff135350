/*
 * Makes its UI graphic reject every raycast, so touches pass through it.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class TouchIgnore : MonoBehaviour, ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) {
        return false;
    }
}
