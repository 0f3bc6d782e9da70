/*
 * Draws a debug overlay of the navigation grid with GL immediate-mode calls after the camera
 * renders. It shows green cell outlines, red segments from each cell toward the next cell on its
 * path, grey fills under cells that hold creeps and red fills over wall cells. It draws only when
 * debug is on, a material is assigned and a grid service was found; Start reads the debug flag
 * from PlayerPrefs. Each drawing method wraps its work in PushMatrix and PopMatrix and sets the
 * material pass first, so the methods can run in any order. OnPostRender only reaches components
 * on a camera.
 */
using UnityEngine;
using Grid;

/// <summary>
/// Start and OnPostRender also run in the editor, so the overlay can appear outside play mode.
/// </summary>
[ExecuteInEditMode]
public class DebugPainter : MonoBehaviour
{
    public Material mat;

    public NodeGridService gridService;

    public bool debug = false;

    // Use this for initialization
    void Start()
    {
        SetDebug();
        // Replaces any grid service assigned in the inspector. If the scene has no Grid2D, this
        // line throws, gridService stays null and nothing is drawn.
        gridService = FindObjectOfType<Grid2D>().GetNodeGridService();
    }


    void OnPostRender()
    {
        if (debug)
        {
            if (!mat)
            {
                Debug.LogError("Please Assign a material on the inspector");
                return;
            }

            if (gridService != null)
            {
                DrawGrid();
                DrawNavPath();

                FillCreepNodes();
                FillWallNodes();
            }
        }
    }

    void FillWallNodes()
    {
        GL.PushMatrix();
        mat.SetPass(0);
        GL.Begin(GL.QUADS);
        // An alpha of 60 out of 255 keeps the wall fill translucent over the scene.
        GL.Color(new Color32(255, 0, 0, 60));

        NodeGrid grid = gridService.GetGrid();
        if (grid != null)
        {
            for (int y = 0; y < grid.height; y++)
            {
                for (int x = 0; x < grid.width; x++)
                {
                    Node node = grid.nodes[x, y];
                    if (node.isWall)
                    {
                        GridVector nodePosition = node.position;
                        // The corner offsets (0,0), (0,1), (1,1) and (1,0) are fractions of one
                        // cell, and together they give the cell's four corners in quad order.
                        GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 0f, 0f));
                        GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 0f, 1f));
                        GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 1f, 1f));
                        GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 1f, 0f));
                    }
                }
            }
        }

        GL.End();
        GL.PopMatrix();
    }

    void FillCreepNodes()
    {
        GL.PushMatrix();
        mat.SetPass(0);
        GL.Begin(GL.QUADS);
        GL.Color(new Color32(200, 200, 200, 50));

        NodeGrid grid = gridService.GetGrid();
        if (grid != null)
        {
            // Looks up active creeps on every render, so deactivated creeps drop out of the
            // overlay at once.
            var creeps = FindObjectsOfType<CreepController>();
            foreach (var creep in creeps)
            {
                var creepTransform = creep.GetComponent<Transform>();
                GridVector creepGridPosition = grid.convertToGridCoordinates(creepTransform.position);
                // Skips creeps whose position falls outside the grid, which would otherwise index
                // past the nodes array.
                if (grid.isInGrid(creepGridPosition.x, creepGridPosition.y) == true)
                {
                    Node node = grid.nodes[creepGridPosition.x, creepGridPosition.y];

                    GridVector nodePosition = node.position;
                    GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 0f, 0f));
                    GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 0f, 1f));
                    GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 1f, 1f));
                    GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 1f, 0f));
                }

            }
        }

        GL.End();
        GL.PopMatrix();
    }

    void DrawGrid()
    {
        GL.PushMatrix();
        this.mat.SetPass(0);

        NodeGrid grid = gridService.GetGrid();
        if (grid != null)
        {
            for (int y = 0; y < grid.height; y++)
            {
                for (int x = 0; x < grid.width; x++)
                {
                    Node node = grid.nodes[x, y];

                    GridVector nodePosition = node.position;

                    // Begins and ends a separate line strip for each cell, so the outlines of
                    // neighbouring cells are not joined into one strip.
                    GL.Begin(GL.LINE_STRIP);
                    GL.Color(Color.green);
                    GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 0f, 0f));
                    GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 0f, 1f));
                    GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 1f, 1f));
                    GL.Vertex(grid.convertFromGridCoordinates(nodePosition, 1f, 0f));
                    GL.End();
                }
            }
        }


        GL.PopMatrix();
    }

    void DrawNavPath()
    {
        GL.PushMatrix();
        this.mat.SetPass(0);

        GL.Begin(GL.LINES);
        GL.Color(Color.red);

        NodeGrid grid = gridService.GetGrid();
        if (grid != null)
        {
            for (int y = 0; y < grid.height; y++)
            {
                for (int x = 0; x < grid.width; x++)
                {
                    Node node = grid.nodes[x, y];
                    // Obstacle cells, and cells whose nodesToTarget is zero, get no segment;
                    // neither does a cell where navigateFrom returns null.
                    if (!node.isObstacle && node.nodesToTarget != 0)
                    {
                        GridVector nodePosition = node.position;
                        var center = grid.convertFromGridCoordinates(nodePosition, 0.5f, 0.5f);

                        Node nodeToNavigateTowards = grid.navigateFrom(nodePosition);
                        if (nodeToNavigateTowards == null)
                        {
                            continue;
                        }
                        var targetCenter = grid.convertFromGridCoordinates(nodeToNavigateTowards.position, 0.5f, 0.5f);

                        // Trimming 10% from each end keeps the segments of neighbouring cells
                        // apart; for centres 1 unit apart, each segment covers 0.1 to 0.9.
                        Vector3 segmentStart = Vector3.Lerp(center, targetCenter, 0.1f);
                        Vector3 segmentEnd = Vector3.Lerp(targetCenter, center, 0.1f);

                        GL.Vertex(segmentStart);
                        GL.Vertex(segmentEnd);
                    }
                }
            }
        }

        GL.End();
        GL.PopMatrix();
    }

    void SetDebug()
    {
        // Only the stored values 0 and 1 change the flag; any other value, or no key at all, keeps
        // the inspector setting.
        if (PlayerPrefs.HasKey(Constants.PlayerPrefDebugModeKeyName))
        {
            // 0 = disabled; 1 = enabled
            var debugSelected = PlayerPrefs.GetInt(Constants.PlayerPrefDebugModeKeyName);
            if (debugSelected == 0)
            {
                debug = false;
            }
            if (debugSelected == 1)
            {
                debug = true;
            }
        }
    }
}
