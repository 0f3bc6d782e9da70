using UnityEngine;

/// <summary>
/// Selects a placed tower from a touch or click, moves and scales this highlight sprite over it,
/// and tells the GUI about it.
/// </summary>
public class TowerSelectorCotroller : MonoBehaviour {
    public GameObject GUIReference;
    public bool CanSelect;
    public LayerMask layerMask;

    private GUIController gui;

    // Use this for initialization
    void Start () {
        gui = GUIReference.GetComponent<GUIController>();
        CanSelect = true;
    }

    private void Update()
    {

        if (CanSelect)
        {
            if (Input.touchSupported)
            {
                //if there is any touches detected and if the touch is stationary
                if (Input.touchCount >= 1)
                {
                    // Only a stationary touch selects, so swipes used to scroll the camera do not.
                    // Because this runs every frame while the finger is held, selection repeats.
                    if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                    {
                        SelectTower(Input.GetTouch(0).position);
                    }

                }
            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    SelectTower(Input.mousePosition);
                }
            }
        }
    }

    /// <summary>
    /// Selects a tower based on the screen position
    /// </summary>
    /// <param name="position"></param>
    private void SelectTower(Vector2 position)
    {
        Vector2 touchPosition = Camera.main.ScreenToWorldPoint(position);

        // The 1-unit ray only hits colliders on layerMask near the camera plane.
        RaycastHit2D hit = Physics2D.Raycast(touchPosition, Camera.main.transform.forward, 1f, layerMask);

        if (hit)
        {
            Debug.Log(touchPosition);
            Debug.DrawRay(touchPosition, Camera.main.transform.forward, Color.red, 2);
            Transform hitTransform = null;
        
            // The hit collider belongs to a child tagged TowerBase, and its parent holds the
            // TowerController.
            if (hit.transform.gameObject.tag == "TowerBase")
            {
                hitTransform = hit.transform.parent;
                Debug.Log(hit.transform.parent.name + " selected");
            }

            // A hit that is not a tower base clears the selection. A ray that hits nothing changes
            // nothing.
            if (hitTransform != null)
            {
                TowerController controller = hitTransform.GetComponent<TowerController>();

                // A tower that is still being dragged is never selected.
                if (controller.IsPlaced)
                {
                    GetComponent<SpriteRenderer>().enabled = true;
                    gui.SetSelectedTower(controller);
                    transform.position = hitTransform.transform.position;
                    //if the selection is a 3 by 3 tower, adjust selection size accordingly.
                    if (controller.TowerSize == Constants.TowerSize.ThreeByThree)
                    {
                        // The highlight scale matches the tower's footprint: 1.8 for 3x3 towers
                        // and 1.2 for all others.
                        transform.localScale = new Vector2(1.8f, 1.8f);
                    }
                    else
                    {
                        transform.localScale = new Vector2(1.2f, 1.2f);
                    }

                }
            }
            else
            {
                HideSelection();
                gui.ClearSelectedTower();
            }
        }
    }
    
    public void HideSelection()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }
}
