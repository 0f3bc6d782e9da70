/*
 * Moves a translucent preview of a tower to the grid cell under the mouse, tints it by whether a
 * tower may go there, and places a real tower at that spot on a left click. Each frame
 * ShowGhostTowerAtCursor runs first, so the visibility flag and position it sets are current when
 * the placement status is read and the click is handled. The grid services are fetched once in
 * Start from the scene's Grid2D, and PlaceTower refreshes the grid after a tower is placed.
 */
using Grid;
using System.Collections;
using UnityEngine;

public class GhostTowerController : MonoBehaviour
{
    public TowerController towerPrefab;
    public GameObject ProjectileReference;
    public GameObject TurretReference;

    public float BoundaryX;
    public float BoundaryY;

    private TowerPositionStatus towerPositionStatus;
    private TowerService towerService;
    private NodeGridService nodeGridService;

    private bool towerVisible;

    /// <summary>
    /// Alpha 100 of 255 keeps the ghost see-through when the spot is valid.
    /// </summary>
    private Color normalColor = new Color32(255, 255, 255, 100);

    void Start () {
        towerService = FindObjectOfType<Grid2D>().GetTowerService();
        nodeGridService = FindObjectOfType<Grid2D>().GetNodeGridService();
        towerVisible = true;
    }
	
	void Update () {
        ShowGhostTowerAtCursor();
		
        if(towerVisible)
        {
            UpdateTowerSpawnStatus();
            UpdateColor();

            if(Input.GetMouseButtonDown(0) && towerPositionStatus == TowerPositionStatus.OK)
            {
                // The new tower spawns at the ghost's position, which was snapped to the grid
                // earlier this frame.
                StartCoroutine(PlaceTower(Instantiate(towerPrefab, transform.position, Quaternion.identity)));
            }
        }
    }

    /// <summary>
    /// TowerController.Start leaves a new tower unplaced, so it is marked placed a frame later,
    /// after its Start. The grid is refreshed after every placement so that the new tower is
    /// included in later placement checks.
    /// </summary>
    private IEnumerator PlaceTower(TowerController tower)
    {
        yield return null;
        tower.IsPlaced = true;
        nodeGridService.RefreshGrid();
    }

    private void ShowGhostTowerAtCursor()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if(IsInBoundary(ray.origin.x, ray.origin.y))
        {
            UpdateVisibility(true);
            transform.position = towerService.SnapToGrid(new Vector3(ray.origin.x, ray.origin.y, 0));
        } else
        {
            UpdateVisibility(false);
        }
    } 

    private bool IsInBoundary(float x, float y) {
        // Bounds are inclusive and symmetric about the origin; with BoundaryX 8, any x from -8 to
        // 8 passes.
        return x <= BoundaryX && y <= BoundaryY && x >= -BoundaryX && y >= -BoundaryY;
    }

    private void UpdateTowerSpawnStatus()
    {
        towerPositionStatus = towerService.GetTowerPositionStatus(gameObject.transform.gameObject);
    }

    private void UpdateColor()
    {
        foreach(Transform childTransform in transform)
        {
            switch(towerPositionStatus)
            {
                case TowerPositionStatus.OK:
                    // Reading material gives each child renderer its own material copy, so the
                    // tint does not change other objects that share the asset.
                    childTransform.gameObject.GetComponent<Renderer>().material.color = normalColor;
                    break;
                case TowerPositionStatus.OffGrid:
                case TowerPositionStatus.Collision:
                    childTransform.gameObject.GetComponent<Renderer>().material.color = Color.red;
                    break;
                case TowerPositionStatus.ForbiddenClosure:
                    childTransform.gameObject.GetComponent<Renderer>().material.color = Color.blue;
                    break;
                default:
                    Debug.Log("Undefined spawn status!");
                    break;
            }
        }
    }

    private void UpdateVisibility(bool visible)
    {
        foreach(Transform childTransform in transform)
        {
            // Only child renderers are toggled, and the ghost keeps its last position while
            // hidden.
            childTransform.gameObject.GetComponent<Renderer>().enabled = visible;
        }

        towerVisible = visible;
    }

}
