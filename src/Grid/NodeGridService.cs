/*
 * Owns the live NodeGrid for a GridConfiguration. RefreshGrid rebuilds it from scratch: it
 * initialises the nodes, marks walls and placed towers as obstacles, then floods paths from the
 * nodes under the target collider. ScanForObstacles is also used by TowerService on trial grids.
 */
using UnityEngine;

namespace Grid {
    public class NodeGridService {
        private NodeGrid grid;
        private GridConfiguration configuration;

        public NodeGridService(GridConfiguration configuration) {
            this.configuration = configuration;
            RefreshGrid();
        }

        public NodeGrid GetGrid() {
            return grid;
        }

        public GridConfiguration GetConfiguration() {
            return configuration;
        }

        /// <summary>
        /// Builds a new grid rather than updating the old one, so earlier paths and obstacle marks
        /// are dropped.
        /// </summary>
        public void RefreshGrid() {
            grid = new NodeGrid(configuration.width, configuration.height, configuration.cutCorners, configuration.gridCollider.bounds);
            grid.init ();
            ScanForObstacles(grid, false);
            grid.findPaths (grid.GetWorldBoundedNodes(configuration.targetCollider.bounds));
        }

        /// <summary>
        /// Walls set both isWall and isObstacle, while towers set isObstacle only. Because
        /// &amp;&amp; binds before ||, a true includeGhostTower also counts TowerBase objects that
        /// are not placed or have no TowerController on their parent.
        /// </summary>
        public void ScanForObstacles(NodeGrid scanGrid, bool includeGhostTower) {
            // make walls obstacles
            foreach (var w in GameObject.FindGameObjectsWithTag("Wall")) {
                BoxCollider2D go_block_collider = w.GetComponent<BoxCollider2D>();
                var bounds = go_block_collider.bounds;
                Node[] nodes = scanGrid.GetWorldBoundedNodes(bounds);
                foreach (var node in nodes) {
                    node.isObstacle = true;
                    node.isWall = true;
                }
            }

            // make towers obstacles
            foreach (var tower in GameObject.FindGameObjectsWithTag("TowerBase")) {
                TowerController towerController = tower.transform.parent.gameObject.GetComponent<TowerController>();
                if (towerController != null && towerController.IsPlaced || (includeGhostTower)) {
                    BoxCollider2D go_block_collider = tower.GetComponent<BoxCollider2D>();
                    if (go_block_collider != null) {
                        var bounds = go_block_collider.bounds;
                        Node[] nodes = scanGrid.GetWorldBoundedNodes(bounds);
                        foreach (var node in nodes) {
                            node.isObstacle = true;
                        }
                    }
                }
            }
        }
    }
}
