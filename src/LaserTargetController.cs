/*
 * Lets the player drag the laser tower's aiming point, a child object of the tower that is found
 * through its parent in Start. Drag events move it to the pointer plus an offset: touch input
 * places it there directly, while mouse input snaps its direction around the tower to 15-degree
 * steps at the same distance. Touches are also polled each frame, and a touch that begins on this
 * object's collider calls OnBeginDrag directly.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LaserTargetController : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public float OffsetX, OffsetY;

    private LaserTowerController tower;

    void Start ()
    {
        tower = (gameObject.transform.parent.gameObject).GetComponent<LaserTowerController>();
    }

    void Update ()
    {
        if (gameObject.activeInHierarchy)
        {
            HandleTouch();
        }
    }

    private void HandleTouch()
    {
        if (Input.touchCount > 0)
        {
            var t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                Vector2 pt = Camera.main.ScreenToWorldPoint(t.position);
                // A zero-length 2D raycast returns the collider lying under the touch point.
                RaycastHit2D hit = Physics2D.Raycast(pt, Vector2.zero);
                if(hit && hit.transform.gameObject == this.gameObject) OnBeginDrag(new PointerEventData(EventSystem.current));
            }
            else if (t.phase == TouchPhase.Ended)
            {
                OnEndDrag(new PointerEventData(EventSystem.current));
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (gameObject.activeInHierarchy)
        {
            Vector2 position;
            if (Input.touchSupported && Input.touchCount > 0)
            {
                position = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                transform.position = Helpers.ApplyOffset(position, OffsetX, OffsetY);
            }
            else
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                position = Helpers.ApplyOffset(new Vector2(ray.origin.x, ray.origin.y), OffsetX, OffsetY);
                SnapToAngle(position, 15);
            }
            
        }
    }
    private void SnapToAngle(Vector3 mousePosition, float snapAngle)
    {
        Vector3 diff = mousePosition - tower.transform.position;
        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        // Example: with the tower at the origin and the pointer at (1, 0.2), the angle is about
        // 11.3° and rounds to 15°, so diff is turned by 3.7° and keeps its length.
        float snapDeg = Mathf.Round(angle / snapAngle) * snapAngle;
        Vector3 newDiff = Quaternion.Euler(0, 0, snapDeg - angle) * diff;
        transform.position = tower.transform.position + newDiff;
    }
    public void OnEndDrag(PointerEventData eventData) {
        
    }

}
