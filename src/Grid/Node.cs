namespace Grid {
    /// <summary>
    /// One cell of the flow field. nodesToTarget and distanceToNextNode stay -1 until the path
    /// search reaches the cell, so -1 marks a cell cut off from the target.
    /// </summary>
    public class Node {
        public GridVector position;

        public Node upNeighbour;
        public Node rightNeighbour;
        public Node downNeighbour;
        public Node leftNeighbour;
        public Node uprightNeighbour;
        public Node downrightNeighbour;
        public Node downleftNeighbour;
        public Node upleftNeighbour;

        public int nodesToTarget = -1;
        public float distanceToNextNode = -1;
        public Node nextNode;

        public bool isObstacle;
        public bool isWall;

        public Node(int x, int y) {
            position = new GridVector(x, y);
        }

        public override string ToString() {
            return "Node " + position + ", nodesToTarget=" + nodesToTarget + ", obstacle=" + isObstacle;
        }
    }
}
