/*
 * Keeps two placement boards, red (index 0) and blue (index 1). Each board is a static occupancy
 * array of xSize by ySize cells plus a flat mesh that draws free and taken cells with different
 * materials. Awake builds the hidden meshes and Start allocates the arrays. UpdateGridMesh and
 * IsCellsUsed then split a whole-board cell into a board and a local cell and test the unit's
 * footprint through CheckCellsIsUsed. Claimed footprints are remembered by their centre cell in
 * centerCellRed or centerCellBlue, which ClearCellsUsed uses to free them.
 */
using UnityEngine;
using System.Collections.Generic;
public class TerrainGrid : MonoBehaviour 
{
    public static TerrainGrid Active;              //公共实例
    public int xSize;                              //为的棋盘x数量，实际棋盘为xSize/2
    public int ySize;                              //为的棋盘y数量，实际棋盘为ySize/2
    /// <summary>
    /// Overwritten by each CreateMesh call.
    /// </summary>
    Vector3[] vertices;                            //网格顶点
    //0 红色，1 黄色，对战地块棋盘,值=0 不能放置部队，值！=0，为放置部队兵种ID
    [HideInInspector]    
    public static int[][] CellsUsed = new int[2][];
    /// <summary>
    /// The index matches the row of CellsUsed and the centre list of the same board.
    /// </summary>
    [HideInInspector]
    public GameObject[] go_Grids = new GameObject[2];
    /// <summary>
    /// Local centre cells of units placed on the red board, stored as passed when claimed.
    /// </summary>
    [HideInInspector]
    public static List<Vector2> centerCellRed = new List<Vector2>();
    [HideInInspector]
    public static List<Vector2> centerCellBlue = new List<Vector2>();

   void  Awake() 
        {
        Active = this;

        for (int i = 0; i < go_Grids.Length; i++)
        {
            go_Grids[i] = CreateChild(i);
            // The red board's origin is at x -29.5 and the blue at 0.5, both at z -16. They stay
            // hidden until HideOrShowGirds.
            go_Grids[i].transform.position = new Vector3(i == 0 ? -29.5f : 0.5f, 0, -16);
            go_Grids[i].SetActive(false) ;
        }
        centerCellRed.Clear();
        centerCellBlue.Clear();
    }

    void Start() 
        {
        // Must run before any placement call, since every other method indexes these arrays as x +
        // xSize * y.
        for (int i = 0; i < 2; i++)
        {
            CellsUsed[i] = new int[xSize * ySize];
            for (int j = 0; j < xSize * ySize; j++) 
            {
                CellsUsed[i][j] = 0;
            }
        }
    }

    void Update() 
    {
       
    }

    /// <summary>
    /// 创建子obj，由于实例化好几个GridCell，所以要用这个方法分为若干个子obj布置到地图上
    /// </summary>
    GameObject CreateChild(int i)
    {
         GameObject child = new GameObject();
         child.name =  (i == 0 ? "GridRed" : "GridBlue");
         child.transform.parent = transform;
         child.transform.localPosition = Vector3.zero;
         MeshRenderer mr=child.AddComponent<MeshRenderer>();
         // Material 0 draws the first submesh (free cells) and material 1 the second (claimed
         // cells).
         mr.materials = new Material[2] { Resources.Load("Materials/White") as Material, Resources.Load("Materials/Red") as Material };
         child.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
         MeshFilter mf = child.AddComponent<MeshFilter>();
         mf.mesh = CreateMesh();
         return child;
    }

    /// <summary>
    /// 生成网格
    /// </summary>
    /// <returns>The mesh.</returns>
    Mesh CreateMesh()
    {
        Mesh mesh = new Mesh();
        mesh.name = "Grid";
        vertices = new Vector3[(xSize + 1) * (ySize + 1)];

        Vector2[] uv = new Vector2[vertices.Length];
        for (int i = 0, y = 0; y <= ySize; y++)
        {
            for (int x = 0; x <= xSize; x++, i++)
            {
                vertices[i] = new Vector3(x / 2.0f, 0.05f, y / 2.0f);
                // UVs alternate 0 and 1 per vertex, so each cell maps the whole texture, mirrored
                // in alternate columns and rows.
                uv[i] = new Vector2(x % 2 == 0 ? 0 : 1, y % 2 == 0 ? 0 : 1);
            }
        }


        mesh.vertices = vertices;
        mesh.uv = uv;

        int[] triangles = new int[xSize * ySize * 6];
        // vi skips one vertex at each row end, since rows hold xSize + 1 vertices. With xSize 2,
        // cell (0,0) gets 0,3,1 and 1,3,4.
        for (int ti = 0, vi = 0, y = 0; y < ySize; y++, vi++)
        {
            for (int x = 0; x < xSize; x++, ti += 6, vi++)
            {
                triangles[ti] = vi;
                triangles[ti + 3] = triangles[ti + 2] = vi + 1;
                triangles[ti + 4] = triangles[ti + 1] = vi + xSize + 1;
                triangles[ti + 5] = vi + xSize + 2;
            }
        }

        mesh.triangles = triangles;
        // Every triangle is in submesh 0, so all cells start free; submesh 1 is filled by
        // UpdateSubMeshes.
        mesh.subMeshCount = 2;
        mesh.RecalculateNormals();
        return mesh;
    }


   public int CheckCellsIsUsed(int GridID,Vector2 point, int UnitID) 
    {
        int modelSizeX = UnitySingleton<GameManager>.Instance.UnitInfoMap[UnitID].ModelSizeX;
        int modelSizeY = UnitySingleton<GameManager>.Instance.UnitInfoMap[UnitID].ModelSizeY;
        // Footprints centre on point: an even width reaches one column further down, an even
        // height one row further up. Example: a 2 by 2 unit at (3,3) covers x 2..3 and y 3..4.
        // Crossing column or row 0 gives -1.
        if (point.x < modelSizeX / 2 || point.y < (modelSizeY % 2 == 0 ? modelSizeY / 2 - 1 : modelSizeY / 2)) 
            {
            return -1;
            }
                                       
        // Crossing the last column or row gives -3.
        if (xSize - 1 - point.x < (modelSizeX % 2 == 0 ? modelSizeX / 2 - 1 : modelSizeX / 2) || ySize - 1 - point.y < modelSizeY / 2) 
            {
            return -3;
            }


        // A centre held by another kind gives -2, and one held by this kind gives UnitID, which
        // UpdateGridMesh treats as removal.
        if (CellsUsed[GridID][(int)point.x + xSize * (int)point.y] != 0 && CellsUsed[GridID][(int)point.x + xSize * (int)point.y] != UnitID)
        {
            return -2;//该待选点已被占用
        }
        else if (CellsUsed[GridID][(int)point.x + xSize * (int)point.y] == UnitID)
        {
            return UnitID;
        }
        else
        {
            // The centre is free here, so the first occupied footprint cell's ID is returned. That
            // ID may equal UnitID.
            for (int i = 0; i < modelSizeX; i++)
            {
                for (int j = 0; j < modelSizeY; j++)
                {
                    if (CellsUsed[GridID][(int)point.x - i + modelSizeX / 2 - (modelSizeX % 2 == 0 ? 1 : 0) + xSize * ((int)point.y - j + modelSizeY / 2)] != 0)
                    {
                        return CellsUsed[GridID][(int)point.x - i + modelSizeX / 2 - (modelSizeX % 2 == 0 ? 1 : 0) + xSize * ((int)point.y - j + modelSizeY / 2)];
                    }
                }
            }
        }
        return 0;//该待选点符合条件，可以放置单位
    }

    public void ClearCellsUsed(int gridID) 
    {
        // Nothing is freed while GameManager is in the Fight state.
        if (UnitySingleton<GameManager>.Instance.gameState == GameState.Fight) 
        {
            return;
        }
        List<Vector2> centerCell;
        if ( gridID == 0)
        {
            centerCell= centerCellRed;
        }
        else
        {
            centerCell= centerCellBlue;
        }
        if (centerCell.Count == 0) 
        {
            return;
        }
        for (int i = 0; i < centerCell.Count; i++) 
        {
            // The ID is read from the centre before the footprint, which includes that cell, is
            // zeroed.
            int unitID = CellsUsed[gridID][(int)centerCell[i].x + xSize * (int)centerCell[i].y];

            int modelSizeX = UnitySingleton<GameManager>.Instance.UnitInfoMap[unitID].ModelSizeX;
            int modelSizeY = UnitySingleton<GameManager>.Instance.UnitInfoMap[unitID].ModelSizeY;
            for (int j = 0; j < modelSizeX; j++) 
            {
                for (int k = 0; k < modelSizeY; k++) 
                {
                    CellsUsed[gridID][(int)centerCell[i].x - j + modelSizeX / 2 - (modelSizeX % 2 == 0 ? 1 : 0) + xSize * ((int)centerCell[i].y - k + modelSizeY / 2 )]  = 0;
                }
            }
        }
        centerCell.Clear();
        // Rebuilding puts every cell back into the free submesh, and the old mesh instance is
        // destroyed first.
        Destroy(go_Grids[gridID].GetComponent<MeshFilter>().mesh);
        go_Grids[gridID].GetComponent<MeshFilter>().mesh = CreateMesh();
    }

    /// <summary>
    /// 放置或移除单位. pos is a cell of the whole board (GameManager.WorldToMap): columns below 60
    /// are grid 0 (red), the rest grid 1 (blue, local x = x - 60). Returns -1 when rejected (off
    /// the grid, or another unit in the footprint); 0 when the footprint was free and is now
    /// claimed by unitID (shiftXY = pos); unitID when the cell belongs to a unit of the same kind,
    /// which is then removed (shiftXY = that unit's centre, the key GameManager.MapUnits has it
    /// under). shiftXY is in board cells.
    /// </summary>
    public int UpdateGridMesh(Vector2 pos, int unitID, out Vector2 shiftXY)
    {
        shiftXY = pos;
        // Example: pos (65,4) is blue local (5,4).
        int gridID = pos.x < 60 ? 0 : 1;
        Vector2 point = new Vector2(gridID == 0 ? pos.x : pos.x - 60, pos.y);
        int result = CheckCellsIsUsed(gridID, point, unitID);
        List<Vector2> centerCell = gridID == 0 ? centerCellRed : centerCellBlue;

        if (result == 0)
        {
            // 占用: 中心记入列表，格子显示为第二种材质
            SetCells(gridID, point, unitID, unitID);
            centerCell.Add(point);
            UpdateSubMeshes(gridID);
            return 0;
        }

        // The second test is needed because CheckCellsIsUsed also returns unitID when only a
        // neighbouring footprint cell holds this kind. That case falls through to -1.
        if (result == unitID && CellsUsed[gridID][(int)point.x + xSize * (int)point.y] == unitID)
        {
            // 同种单位再点一次: 找到占着这个格子的单位中心，释放它的格子
            for (int i = 0; i < centerCell.Count; i++)
            {
                Vector2 center = centerCell[i];
                // Several units of one kind may be placed, so IsInFootprint picks the centre whose
                // footprint covers point.
                if (CellsUsed[gridID][(int)center.x + xSize * (int)center.y] == unitID && IsInFootprint(center, point, unitID))
                {
                    SetCells(gridID, center, unitID, 0);
                    centerCell.RemoveAt(i);
                    UpdateSubMeshes(gridID);
                    // The centre is mapped back to whole-board columns by adding 60 on the blue
                    // board.
                    shiftXY = new Vector2(gridID == 0 ? center.x : center.x + 60, center.y);
                    return unitID;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// True when the footprint of unitID at pos (board cell) is not free: off the grid or
    /// touching a placed unit. shiftXY is pos.
    /// </summary>
    public bool IsCellsUsed(Vector2 pos, int unitID, out Vector2 shiftXY)
    {
        shiftXY = pos;
        int gridID = pos.x < 60 ? 0 : 1;
        Vector2 point = new Vector2(gridID == 0 ? pos.x : pos.x - 60, pos.y);
        // Any non-zero result counts, so edge rejections, -2, and overlapping units' IDs all
        // report used.
        return CheckCellsIsUsed(gridID, point, unitID) != 0;
    }

    /// <summary>
    /// Writes value into every cell of the footprint centred at point, with the offsets of
    /// CheckCellsIsUsed and ClearCellsUsed.
    /// </summary>
    void SetCells(int gridID, Vector2 point, int unitID, int value)
    {
        int modelSizeX = UnitySingleton<GameManager>.Instance.UnitInfoMap[unitID].ModelSizeX;
        int modelSizeY = UnitySingleton<GameManager>.Instance.UnitInfoMap[unitID].ModelSizeY;
        for (int i = 0; i < modelSizeX; i++)
        {
            for (int j = 0; j < modelSizeY; j++)
            {
                // This uses the same index formula as CheckCellsIsUsed, so writing 0 undoes a
                // claim by the same kind.
                CellsUsed[gridID][(int)point.x - i + modelSizeX / 2 - (modelSizeX % 2 == 0 ? 1 : 0) + xSize * ((int)point.y - j + modelSizeY / 2)] = value;
            }
        }
    }

    bool IsInFootprint(Vector2 center, Vector2 point, int unitID)
    {
        int modelSizeX = UnitySingleton<GameManager>.Instance.UnitInfoMap[unitID].ModelSizeX;
        int modelSizeY = UnitySingleton<GameManager>.Instance.UnitInfoMap[unitID].ModelSizeY;
        // maxX and maxY are the footprint's highest column and row. Example: a 3-wide unit centred
        // at x 5 has maxX 6 and covers 4..6.
        int maxX = (int)center.x + modelSizeX / 2 - (modelSizeX % 2 == 0 ? 1 : 0);
        int maxY = (int)center.y + modelSizeY / 2;
        return point.x <= maxX && point.x > maxX - modelSizeX && point.y <= maxY && point.y > maxY - modelSizeY;
    }

    /// <summary>
    /// Free cells go to the first submesh (first material), claimed cells to the second. Map row
    /// y is mesh row ySize - 1 - y, because the map counts rows from world z 16 down and the mesh
    /// from z -16 up.
    /// </summary>
    void UpdateSubMeshes(int gridID)
    {
        List<int> free = new List<int>();
        List<int> used = new List<int>();
        // Both submeshes are rebuilt from CellsUsed on each call, with CreateMesh's winding.
        for (int y = 0; y < ySize; y++)
        {
            for (int x = 0; x < xSize; x++)
            {
                // Example: with xSize 4 and ySize 4, map row 0 starts at vertex (4 - 1 - 0) * 5 =
                // 15.
                int vi = (ySize - 1 - y) * (xSize + 1) + x;
                List<int> list = CellsUsed[gridID][x + xSize * y] != 0 ? used : free;
                list.Add(vi);
                list.Add(vi + xSize + 1);
                list.Add(vi + 1);
                list.Add(vi + 1);
                list.Add(vi + xSize + 1);
                list.Add(vi + xSize + 2);
            }
        }
        Mesh mesh = go_Grids[gridID].GetComponent<MeshFilter>().mesh;
        // Only the triangle assignment changes, so the vertices built by CreateMesh stay as they
        // are.
        mesh.SetTriangles(free.ToArray(), 0);
        mesh.SetTriangles(used.ToArray(), 1);
    }

    public void HideOrShowGirds(bool show) 
    {
        for (int i = 0; i < 2; i++)
        {
            go_Grids[i].SetActive(show);
        }
    }

   
}
