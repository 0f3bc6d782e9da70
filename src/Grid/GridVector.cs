namespace Grid {
    /// <summary>
    /// A cell of the grid by its column (x) and row (y).
    /// </summary>
    public struct GridVector {
        public int x;
        public int y;

        public GridVector(int x, int y) {
            this.x = x;
            this.y = y;
        }

        public override string ToString() {
            return "(" + x + ", " + y + ")";
        }
    }
}
