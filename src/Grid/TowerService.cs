/*
 * Snaps positions to grid cells and decides whether a tower may stand where it is.
 * GetTowerPositionStatus checks, in order, that the tower base lies on the field, stays clear of
 * the target, covers no existing obstacle, and still leaves every spawn node and every creep a
 * route to the target. The last checks run on a throwaway grid, so the live grid is not changed.
 */
using UnityEngine;
using ExtensionMethods;

namespace Grid {
    public class TowerService {
        NodeGridService nodeGridService;

        public TowerService (NodeGridService nodeGridService) {
            this.nodeGridService = nodeGridService;
        }

        public Vector2 SnapToGrid(Vector2 position) {
            return SnapToGrid(position, 0, 0);
        }

        /// <summary>
        /// Converts to a cell and back, dropping the position to that cell's lower corner plus the
        /// offsets. Example: width 20 over size 10 moves x = 1.3 to cell 12, then to 1.0.
        /// </summary>
        public Vector2 SnapToGrid(Vector2 position, float offsetX, float offsetY) {
            return nodeGridService.GetGrid().convertFromGridCoordinates(nodeGridService.GetGrid().convertToGridCoordinates(position), offsetX, offsetY);
        }

        /// <summary>
        /// Only the last child tagged TowerBase is used.
        /// </summary>
        public TowerPositionStatus GetTowerPositionStatus (GameObject tower) {
            Bounds? towerBounds = null;
            // get tower base bounds
            foreach (Transform child in tower.transform) 
            {
                if (child.tag == "TowerBase") {
                    towerBounds = child.GetComponent<BoxCollider2D>().bounds;
                }
            }

            if (towerBounds.HasValue == false) {
                // A tower with no TowerBase child cannot be judged, so this throws instead of
                // returning a status.
                throw new MissingComponentException("Missing BoxCollider2D in tower.");
            }

            // check if tower is on the field
            GridConfiguration config = nodeGridService.GetConfiguration();
            // The tower base must lie within the grid collider's bounds.
            if (config.gridCollider.bounds.ContainsBounds(towerBounds.Value) == false) {
                Debug.Log("OffGrid");
                return TowerPositionStatus.OffGrid;
            }

            // check spawn and finish point collisions
            GridConfiguration targetConfig = nodeGridService.GetConfiguration();
            Bounds targetBounds = targetConfig.targetCollider.bounds;
            // Any overlap with the target area is refused before grid work starts.
            if (targetBounds.Intersects(towerBounds.Value)) {
                Debug.Log("Target collision");
                return TowerPositionStatus.Collision;
            }

            // build temp grid with new tower position
            NodeGrid tempGrid = new NodeGrid(
                nodeGridService.GetConfiguration().width,
                nodeGridService.GetConfiguration().height,
                nodeGridService.GetConfiguration().cutCorners,
                nodeGridService.GetConfiguration().gridCollider.bounds
            );
            // Scanned without unplaced towers first, so only walls and placed towers can cause the
            // collision below.
            tempGrid.init();
            nodeGridService.ScanForObstacles(tempGrid, false);
            // check collision
            Node[] towerNodes = tempGrid.GetWorldBoundedNodes(towerBounds.Value);
            foreach (Node towerNode in towerNodes) {
                if (towerNode.isObstacle)
                {
                    Debug.Log("Collision at " + towerNode + " for towerBounds " + towerBounds);
                    return TowerPositionStatus.Collision;    
                }
            }

            // generate paths for temp grid
            nodeGridService.ScanForObstacles(tempGrid, true);
            tempGrid.findPaths(tempGrid.GetWorldBoundedNodes(nodeGridService.GetConfiguration().targetCollider.bounds));

            // check spawn trapped
            Node[] spawnNodes = tempGrid.GetWorldBoundedNodes(nodeGridService.GetConfiguration().spawnCollider.bounds);
            foreach (Node spawnNode in spawnNodes) {
                // A spawn node the flood left at -1 has no route to the target.
                if (spawnNode.distanceToNextNode == -1)
                {
                    Debug.Log("Spawn blocked. " + spawnNode.ToString());
                    return TowerPositionStatus.ForbiddenClosure;
                }
            }

            // check creeps trapped
            CreepController[] creeps = GameObject.FindObjectsOfType<CreepController>();
            // Creeps off the grid are ignored; any creep standing on an unreached node rejects the
            // placement.
            foreach (CreepController creep in creeps) {
                Transform creepTransform = creep.GetComponent<Transform>();
                GridVector creepGridCoords = tempGrid.convertToGridCoordinates(creepTransform.position);
                if (tempGrid.isInGrid(creepGridCoords.x, creepGridCoords.y)) {
                    Node creepNode = tempGrid.nodes[creepGridCoords.x, creepGridCoords.y];
                    if (creepNode.distanceToNextNode == -1) {
                        Debug.Log("Tower bounds: " + towerBounds);
                        Debug.Log("Trapped creep detected at x=" + creepGridCoords.x + ", y=" + creepGridCoords.y);
                        Debug.Log("creep=" + creep.name);
                        return TowerPositionStatus.ForbiddenClosure;
                    }
                }
            }
            return TowerPositionStatus.OK;
        }
    }
}
