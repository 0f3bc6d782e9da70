using UnityEngine;

namespace Grid {
    /// <summary>
    /// Steers creeps along the flow field of the live grid.
    /// </summary>
    public class NavigationService {
        private NodeGridService nodeGridService;

        public NavigationService(NodeGridService nodeGridService) {
            this.nodeGridService = nodeGridService;
        }

        /// <summary>
        /// The centre of the next node from the cell under position; the target itself where the
        /// cell has no next node (a target cell) or lies off the grid.
        /// </summary>
        public Vector2 NavigateToTarget(Vector3 position, Vector3 target) {
            NodeGrid grid = nodeGridService.GetGrid();
            GridVector cell = grid.convertToGridCoordinates(position);
            if (!grid.isInGrid(cell.x, cell.y)) {
                return target;
            }
            Node nextNode = grid.navigateFrom(cell);
            if (nextNode == null) {
                return target;
            }
            return grid.convertFromGridCoordinates(nextNode.position, 0.5f, 0.5f);
        }
    }
}
