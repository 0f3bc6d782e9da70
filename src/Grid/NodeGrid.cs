/*
 * Divides a world rectangle into width by height nodes, each linked to up to eight neighbours, and
 * gives every reachable node a route to a set of target nodes. After init and obstacle marking,
 * findPaths floods outward from the targets one ring at a time. Each newly reached node records
 * its step count, accumulated distance and a nextNode one step closer, which navigateFrom returns.
 * The flood treats nodesToTarget of -1 as unvisited and never enters obstacles. World positions
 * are mapped as if the bounds were centred on the origin.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;
using System;

namespace Grid {
	public class NodeGrid {
		/// <summary>
		/// Cost of a diagonal step, so distanceToNextNode adds 1 per straight step and about 1.414
		/// per diagonal one.
		/// </summary>
		private float diagonalDistance = Mathf.Sqrt (2);

		public int width, height;
		private bool cutCorners;
		private Bounds worldBounds;

		public Node[,] nodes;

		/// <summary>
		/// Array entries stay null until init runs, so init must come before any node access.
		/// </summary>
		public NodeGrid (int width, int height, bool cutCorners, Bounds worldBounds) {
			this.width = width;
			this.height = height;
			this.cutCorners = cutCorners;
			this.worldBounds = worldBounds;
			this.nodes = new Node[width, height];
		}

		/// <summary>
		/// Replaces the whole array, so a second call discards obstacle marks and paths. Nodes on
		/// the edge keep null for neighbours outside the grid.
		/// </summary>
		public void init () {
			// create grid
			this.nodes = new Node[width, height];
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					nodes[x, y] = new Node (x, y);
				}
			}
			// link nodes to their neigbours
			for (int x = 0; x < width; x++) {
				for (int y = 0; y < height; y++) {
					Node node = nodes[x, y];
					if (this.isInGrid(x, y+1)) node.upNeighbour = nodes[x, y + 1];
					if (this.isInGrid(x+1, y)) node.rightNeighbour = nodes[x + 1, y];
					if (this.isInGrid(x, y-1)) node.downNeighbour = nodes[x, y - 1];
					if (this.isInGrid(x-1, y)) node.leftNeighbour = nodes[x - 1, y];
					if (this.isInGrid(x+1, y+1)) node.uprightNeighbour = nodes[x + 1, y + 1];
					if (this.isInGrid(x+1, y-1)) node.downrightNeighbour = nodes[x + 1, y - 1];
					if (this.isInGrid(x-1, y-1)) node.downleftNeighbour = nodes[x - 1, y - 1];
					if (this.isInGrid(x-1, y+1)) node.upleftNeighbour = nodes[x - 1, y + 1];
				}
			}
		}

		/// <summary>
		/// Scales by cells per world unit and truncates toward zero. Example: width 20 over size 10
		/// maps x = -5 to 0, x = 0 to 10 and x = 4.99 to 19. The result can fall outside the grid,
		/// which callers check with isInGrid.
		/// </summary>
		public GridVector convertToGridCoordinates (Vector3 vector) {
			int x = (int)((vector.x + worldBounds.size.x / 2) * (width / worldBounds.size.x));
			int y = (int)((vector.y + worldBounds.size.y / 2) * (height / worldBounds.size.y));
			return new GridVector (x, y);
		}

		/// <summary>
		/// Inverse of the mapping above. Offset 0 gives a cell's lower corner and 0.5 its centre.
		/// Example: cell 10, width 20, size 10 gives 10 / 2 - 5 = 0.
		/// </summary>
		public Vector3 convertFromGridCoordinates (GridVector vector, float offsetX, float offsetY) {
			float x = (vector.x + offsetX) / (width / worldBounds.size.x) - worldBounds.size.x / 2;
			float y = (vector.y + offsetY) / (height / worldBounds.size.y) - worldBounds.size.y / 2;
			return new Vector3 (x, y);
		}

		/// <summary>
		/// Both corners are inclusive, so bounds ending exactly on a cell edge also take the next
		/// cell. Cells outside the grid are skipped, and the local list hides the field of the same
		/// name.
		/// </summary>
		public Node[] GetWorldBoundedNodes (Bounds bounds) {
			List <Node> nodes = new List<Node> ();
            GridVector gridMin = convertToGridCoordinates(new Vector3(bounds.min.x, bounds.min.y));
            GridVector gridMax = convertToGridCoordinates(new Vector3(bounds.max.x, bounds.max.y));
			for (int x = gridMin.x; x < gridMax.x + 1; x++) {
				for (int y = gridMin.y; y < gridMax.y + 1; y++) {
					if (isInGrid(x, y)) {
						nodes.Add (this.nodes[x, y]);
					}
				}
			}
			return nodes.ToArray();
		}

		/// <summary>
		/// Keeps the orthogonal neighbours that exist, are not obstacles and have not been reached
		/// yet.
		/// </summary>
		private List<Node> getWalkableDirectNeigbours (Node node) {
			List<Node> nodes = new List<Node> ();
			if (node.upNeighbour != null && node.upNeighbour.nodesToTarget == -1 && !node.upNeighbour.isObstacle) 
				nodes.Add (node.upNeighbour);
			if (node.rightNeighbour != null && node.rightNeighbour.nodesToTarget == -1 && !node.rightNeighbour.isObstacle) 
				nodes.Add (node.rightNeighbour);
			if (node.downNeighbour != null && node.downNeighbour.nodesToTarget == -1 && !node.downNeighbour.isObstacle) 
				nodes.Add (node.downNeighbour);
			if (node.leftNeighbour != null && node.leftNeighbour.nodesToTarget == -1 && !node.leftNeighbour.isObstacle) 
				nodes.Add (node.leftNeighbour);
			return nodes;
		}

		/// <summary>
		/// A diagonal needs at least one of its two orthogonal neighbours open, and both unless
		/// cutCorners is set, so a route never slips between two diagonal obstacles. When the
		/// diagonal exists, both orthogonals also exist in a rectangular grid.
		/// </summary>
		private void addWalkableIndirectNeigbours (Node indirectNeighbour, Node direct1, Node direct2, List<Node> nodes) {
			if (indirectNeighbour != null && indirectNeighbour.nodesToTarget == -1 && !indirectNeighbour.isObstacle) {
				if (!direct1.isObstacle || !direct2.isObstacle) {
					if (cutCorners) {
						nodes.Add (indirectNeighbour);
					} else if (!direct1.isObstacle && !direct2.isObstacle) {
						nodes.Add (indirectNeighbour);
					}
				}
			}
		}

		private List<Node> getWalkableIndirectNeigbours (Node node) {
			List<Node> nodes = new List<Node> ();
			addWalkableIndirectNeigbours (node.uprightNeighbour, node.upNeighbour, node.rightNeighbour, nodes);
			addWalkableIndirectNeigbours (node.downrightNeighbour, node.downNeighbour, node.rightNeighbour, nodes);
			addWalkableIndirectNeigbours (node.downleftNeighbour, node.downNeighbour, node.leftNeighbour, nodes);
			addWalkableIndirectNeigbours (node.upleftNeighbour, node.upNeighbour, node.leftNeighbour, nodes);
			return nodes;
		}

		/// <summary>
		/// Earlier results are not reset, so this expects a freshly initialised and scanned grid.
		/// The targets start at zero steps and zero distance.
		/// </summary>
		public void findPaths (Node[] targets) {
			Stopwatch watch = new Stopwatch();
			watch.Start();
			foreach (var t in targets) {
				t.nodesToTarget = 0;
        t.distanceToNextNode = 0;
      }
      findPathsForTargets(targets);
			watch.Stop();
		}

		/// <summary>
		/// Each pass handles one ring. Straight neighbours are claimed before diagonal ones, so a
		/// node reachable both ways from the same ring links straight. Both kinds add one step: a
		/// node two diagonals away has 2 steps and distance about 2.83. The loop stops when a pass
		/// finds no new node.
		/// </summary>
		private void findPathsForTargets (Node[] targets) {
			while (targets.Length > 0) {
				var nextTargetsDirect = new List<Node>();
				var nextTargetsIndirect = new List<Node>();
				// follow direct neigbours
				foreach (var target in targets) {
					var targetNeigbours = getWalkableDirectNeigbours (target);
					foreach (var neighbour in targetNeigbours) {
            			neighbour.nodesToTarget = target.nodesToTarget + 1;
						neighbour.distanceToNextNode = target.distanceToNextNode + 1;
						neighbour.nextNode = target;
					}
					nextTargetsDirect.AddRange(targetNeigbours);
				}
				// follow indirect neigbours
				foreach (var target in targets) {
					var neighbours = getWalkableIndirectNeigbours (target);
					foreach (var neighbour in neighbours) {
            			neighbour.nodesToTarget = target.nodesToTarget + 1;
						neighbour.distanceToNextNode = target.distanceToNextNode + diagonalDistance;
						neighbour.nextNode = target;
					}
					nextTargetsIndirect.AddRange(neighbours);
				}
				// update targets
				var newTargets = new List<Node>();
				newTargets.AddRange(nextTargetsDirect);
				newTargets.AddRange(nextTargetsIndirect);
				targets = newTargets.ToArray();
			}
		}

		/// <summary>
		/// Returns the recorded next node. Coordinates outside the array raise an exception, which
		/// is rethrown with the coordinates and a grid dump attached.
		/// </summary>
		public Node navigateFrom (GridVector gridCoords) {
			try {
        		Node current = nodes[gridCoords.x, gridCoords.y];
				return current.nextNode;
			} catch (Exception e) {
				throw new Exception (gridCoords.ToString () + " -> " + ToString (), e);
			}
		}
    
    public bool isInGrid (int x, int y) {
			// check if x is beyond horizontal fields
			// check if y is beyond vertical fields
			return !(x < 0 || y < 0 || x >= width || y >= height);
		}

		/// <summary>
		/// Rows are printed from the highest y down, so the picture keeps up at the top. An
		/// obstacle prints as XX; any other node prints its step count in two digits, with -1 shown
		/// as "-01".
		/// </summary>
		public override string ToString() {
			string output = string.Empty;
			output += "NodeGrid: (click to expand in console)" + Environment.NewLine;
			for (int y = height - 1; y >= 0; y--) {
				for (int x = 0; x < width; x++) {
					Node n = nodes [x, y];
					if (n.isObstacle) {
						output += "XX";
					} else {
						output += n.nodesToTarget.ToString ("00");
					}
				}
				output += Environment.NewLine;
			}
			return output;
		}
	}
}
