/*
 * Declares grid setup data (size, corner cutting and three colliders) and the possible results of
 * checking where a tower may go.
 */
using UnityEngine;

namespace Grid {
    public struct GridConfiguration {
        public int width;
        public int height;
        public bool cutCorners;

        public BoxCollider2D gridCollider;

        public BoxCollider2D targetCollider;

        public BoxCollider2D spawnCollider;
    }

    public enum TowerPositionStatus {
        OK,
        OffGrid,
        Collision,
        ForbiddenClosure
    }
}
