using UnityEngine;

namespace Grid {
    /// <summary>
    /// Sits on the game field, whose BoxCollider2D is the grid's area, and builds the grid and its
    /// services when the scene wakes, once the walls and targets exist.
    /// </summary>
    public class Grid2D : MonoBehaviour {
        public int width;
        public int height;
        public bool cutCorners;

        public BoxCollider2D targetCollider;
        public BoxCollider2D spawnCollider;

        private NodeGridService nodeGridService;
        private TowerService towerService;
        private NavigationService navigationService;

        void Awake() {
            GridConfiguration configuration = new GridConfiguration {
                width = width,
                height = height,
                cutCorners = cutCorners,
                gridCollider = GetComponent<BoxCollider2D>(),
                targetCollider = targetCollider,
                spawnCollider = spawnCollider
            };
            nodeGridService = new NodeGridService(configuration);
            towerService = new TowerService(nodeGridService);
            navigationService = new NavigationService(nodeGridService);
        }

        public NodeGridService GetNodeGridService() {
            return nodeGridService;
        }

        public TowerService GetTowerService() {
            return towerService;
        }

        public NavigationService GetNavigationService() {
            return navigationService;
        }
    }
}
