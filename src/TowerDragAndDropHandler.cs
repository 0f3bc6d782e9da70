/*
 * Lets the player drag a tower from this button onto the grid. A drag, from pointer events or from
 * a touch that begins on this object, creates the tower. While dragging, the tower is snapped to
 * the grid under the pointer each frame and tinted to show whether its spot is valid. The drop
 * either destroys the tower or places it, charges its price and refreshes the grid. Camera
 * scrolling and tower selection are switched off for the drag and back on at its end, and
 * DraggedItem links these steps.
 */
using Grid;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class TowerDragAndDropHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    public GameObject TowerReference;
    public GameObject ParentReference;

    public float OffsetX;
    public float OffsetY;

    public Material StandardMaterial;
    public Material InvalidPlacementMaterial;
    public Material ValidPlacementMaterial;

    public GameObject GameControllerReference;

    public GameObject TowerSelectorReference;

    private GameObject DraggedItem;

    private TowerService towerService;
    private NodeGridService gridService;
    private CommonCameraController mainCameraCommonController;

    private Button button;

    private BaseGameController gameController;

    private TowerSelectorCotroller towerSelector;

    private void Start()
    {
        // Both services come from the same Grid2D in the scene. Placement checks go through
        // towerService, and the refresh after placing goes through gridService.
        towerService = FindObjectOfType<Grid2D>().GetTowerService();
        gridService = FindObjectOfType<Grid2D>().GetNodeGridService();
        mainCameraCommonController = Camera.main.GetComponent<CommonCameraController>();
        button = GetComponent<Button>();
        gameController = GameControllerReference.GetComponent<BaseGameController>();
        towerSelector = TowerSelectorReference.GetComponent<TowerSelectorCotroller>();
    }

    private void Update()
    {
        if (button.IsInteractable())
        {
            HandleTouch();
        }

        // While a tower is held, OnDrag runs every frame, so it follows the pointer even when no
        // drag event arrives, as with touches started by HandleTouch.
        if (DraggedItem != null)
        {
            OnDrag(new PointerEventData(EventSystem.current));
        }
    }

    private void HandleTouch()
    {
        
        // Only the first touch counts. One that begins on this object starts a drag, and any touch
        // that ends also ends the drag, wherever it began.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    Vector2 touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
                    // A ray with zero direction returns the 2D collider lying under the touch
                    // point, if there is one.
                    RaycastHit2D hit = Physics2D.Raycast(touchPosition, Vector2.zero);

                    if (hit)
                    {
                        if (hit.transform.gameObject == gameObject)
                        {
                            OnBeginDrag(new PointerEventData(EventSystem.current));
                        }
                    }

                    break;
                case TouchPhase.Ended:
                    OnEndDrag(new PointerEventData(EventSystem.current));
                    break;
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (button.IsInteractable())
        {
            mainCameraCommonController.SetUnscrollable();
            // Blocking selection keeps a held, stationary drag touch from also selecting towers
            // beneath it.
            towerSelector.CanSelect = false;

            //instantiate the tower under the parent
            DraggedItem = Instantiate(TowerReference, ParentReference.transform);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (button.IsInteractable())
        {
            // OnDrag expects OnBeginDrag to have already created DraggedItem.
            TowerController towerController = DraggedItem.GetComponent<TowerController>();

            //determine if touches are supported, else fallback to mouse
            if (Input.touchSupported && Input.touchCount > 0)
            {
                Vector2 touchPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                if (towerController.TowerSize == Constants.TowerSize.ThreeByThree)
                {
                    // A three-by-three tower is snapped with an extra 0.5 on both axes, while
                    // other sizes use the default snapping. OffsetX and OffsetY shift the pointer
                    // point before snapping.
                    DraggedItem.transform.position = towerService.SnapToGrid(touchPosition.ApplyOffset(OffsetX, OffsetY), 0.5f, 0.5f);
                }
                else
                {
                    DraggedItem.transform.position = towerService.SnapToGrid(touchPosition.ApplyOffset(OffsetX, OffsetY));
                }
            }
            else
            {
                // Without touches, the mouse ray's origin gives the world point under the cursor,
                // and only its x and y are used.
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (towerController.TowerSize == Constants.TowerSize.ThreeByThree)
                {
                    //we need a different function to snap a 3 by 3 grid
                    DraggedItem.transform.position = towerService.SnapToGrid(new Vector2(ray.origin.x, ray.origin.y).ApplyOffset(OffsetX, OffsetY), 0.5f, 0.5f);
                }
                else
                {
                    //we need a different function to snap a default grid
                    DraggedItem.transform.position = towerService.SnapToGrid(new Vector2(ray.origin.x, ray.origin.y).ApplyOffset(OffsetX, OffsetY));
                }
            }

            //update material to reflect valid placement
            if (towerService.GetTowerPositionStatus(DraggedItem) != TowerPositionStatus.OK)
            {
                // The status is checked again every frame, and any status other than OK shows the
                // invalid material.
                UpdateMaterial(DraggedItem.transform, InvalidPlacementMaterial);
            }
            else
            {
                UpdateMaterial(DraggedItem.transform, ValidPlacementMaterial);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // On an invalid drop the tower is destroyed with no charge. A valid drop sets IsPlaced
        // before the charge and the grid refresh. Either way the camera scrolls again.
        if(button.IsInteractable() && DraggedItem != null)
        {
            if(towerService.GetTowerPositionStatus(DraggedItem) != TowerPositionStatus.OK)
            {
                //delete the tower
                Destroy(DraggedItem.gameObject);
            }
            else
            {
                //we need to re-render the grid, then repaint
                TowerController towerController = DraggedItem.GetComponent<TowerController>();
                UpdateMaterial(DraggedItem.transform, StandardMaterial);
                // The tower only targets creeps and can only be selected once IsPlaced is true, so
                // it is set only on a valid drop.
                towerController.IsPlaced = true;

                // The price is charged by awarding its negative.
                gameController.AwardIGC(-towerController.Price);
                gridService.RefreshGrid();
            }
            DraggedItem = null;
            mainCameraCommonController.SetScrollable();
        }
        // Selection is switched back on even when no drag was in progress, such as after a touch
        // that ended elsewhere on screen.
        towerSelector.CanSelect = true;
    }

    private void UpdateMaterial(Transform transform, Material material)
    {
        foreach (Transform child in transform)
        {

            // Only direct children are recolored, not the tower root or deeper descendants.
            child.gameObject.GetComponent<Renderer>().material = material;
        }
    }
}
