/*
 * Builds a playable field: it sizes a rectangle from the orthographic camera, gives that rectangle
 * to a Voronoi treemap manager, and turns the computed polygons into chunks that can be clicked.
 * Awake derives the rectangle's half-extents from the camera minus the field borders.
 * StartManuallyWithConfig then rebuilds the chunk manager and the treemap, and creates chunks from
 * the treemap. Update advances the treemap in frame-limited steps while updateWeightedTree is set,
 * and a left click maps the screen point into polygon space to pick a chunk.
 */
using UnityEngine;
using Evrerel.Lib;
using System.Collections.Generic;
using Voronoi;
using System.Linq;
using Treemap.Voronoi;
using Treemap.Voronoi.DataStructures;
using Treemap.Voronoi.Algorithm;

public class FieldGenerator : MonoBehaviour {
    public enum FieldType {
        Cuts,
        Circles,
        DeepBranching,
        Symmetry,
        Big,
        Corners
    }
    /// <summary>
    /// Ratio between world units and treemap polygon coordinates: boundaries are divided by it and
    /// drawn or clicked points are converted with it.
    /// </summary>
    public static double PolygonScale = 5;

    private const double defaultEThreshold = 0.1;
    private const int defaultMaxIter = 50;
    private const float defaultFrameLimiter = 3000;
    public int numSites;
    public Bounds bounds;
    public FortuneVoronoi basicVoronoi;
    public PowerDiagram pd;
    public VoronoiTreemapManager treeMapManager;
    public Camera gameplayCamera;
    public ChunkManager chunkManager;
    public GameplayScene gameplayScene;
    public Transform shadowsTransform;

    public bool updateGraph = false;
    public bool updatePowerDiagram = false;
    public bool updateWeightedTree = false;
    private int maxCuts;
    private float frameLimiter = defaultFrameLimiter;
    private float scaleCoef;
    /// <summary>
    /// Amounts taken off the camera's half-width (x) and half-height (y); assigning fieldBorders
    /// rebuilds the boundary of an existing treemap.
    /// </summary>
    private Vector2 _fieldBorders = new Vector2(30f, 120f);

    private void Awake(){
        Debug.Log ("gameplayCamera.size = " + gameplayCamera.pixelRect);
        Debug.Log ("<Canvas>().pixelRect.height = " + gameplayScene.gameplayUICanvas.GetComponent<Canvas> ().pixelRect.height);

        // orthographicSize is half the view height, so pixelWidth / scaleCoef is the half-width in
        // world units. Example: Screen.height 1920 and orthographicSize 960 give 2, and a
        // 1080-pixel camera width gives an x extent of 540 - 30 = 510.
        scaleCoef = Screen.height / gameplayCamera.orthographicSize;
        bounds.extents = new Vector3 (gameplayCamera.pixelWidth/scaleCoef-fieldBorders.x, 0f, gameplayCamera.pixelHeight/scaleCoef-fieldBorders.y);

        Debug.Log ("scaleCoef = " + scaleCoef + " bounds.extents = "+bounds.extents);
    }

    public Vector2 fieldBorders {
        set {
            this._fieldBorders = value;
            updateBoundaries ();
        }
        get{ return _fieldBorders; }
    }
        

    // Use this for initialization
    void Start () {
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the destroyed children still exist for the
    /// rest of this frame.
    /// </summary>
    public void clean(){
        treeMapManager = null;

        foreach (Transform child in this.transform) {
            Destroy (child.gameObject); 
        }

        foreach (Transform child in shadowsTransform) {
            Destroy (child.gameObject); 
        }
    }

    public void lateUpdate () {
    }

    /// <summary>
    /// chunkManager must be replaced before CreateTreemap, whose first Compute call already fires
    /// the ComputeDone handler that uses it.
    /// </summary>
    public void StartManuallyWithConfig(GameLevelConfig config){
        clean();
        ChunkManager cm = this.gameObject.GetComponent<ChunkManager>();
        if (cm != null) {
            Destroy (cm);
        }
        chunkManager = this.gameObject.AddComponent<ChunkManager> ();
        chunkManager.gameplayScene = gameplayScene;

        maxCuts = config.maxCuts;
        ResetTreeUpdating ();
        CreateTreemap (config.fieldType, maxCuts);
        chunkManager.CreateChunksForTreemap(treeMapManager);
    }

    /// <summary>
    /// Compares case-insensitively against every FieldType name; an unmatched string yields
    /// FieldType.Cuts.
    /// </summary>
    public static FieldType fieldTypeByName(string typeString){
        foreach (FieldType field in System.Enum.GetValues(typeof(FieldType))) {
            if (field.ToString ().ToLower() == typeString.ToLower ()) {
                Debug.Log ("<color=green>found type</color> <color=white>" + field.ToString () + "</color>");
                return field;
            }
        }
        Debug.Log ("<color=yellow>not found field type returning SYMMETRY</color>");
        return FieldType.Cuts;
    }

    // Update is called once per frame
    void Update () {
        // The first two branches animate test diagrams; the third runs one frame-limited step of
        // treemap work per frame and clears the flag once Compute reports completion.
        if (updateGraph && basicVoronoi.graph != null) {
            basicVoronoi.UpdateSitesForTest (Time.time);
        }
        if (updatePowerDiagram && pd != null) {
            pd.UpdateSitesForTest (Time.time);
        }
        if ((updateWeightedTree) && treeMapManager != null) {
            bool done = treeMapManager.Compute (frameLimiter);
            if (done){
                ResetTreeUpdating ();
            } else {
                if (!chunkManager.IsAnimation){
                }

            }
        }
        if (Input.GetMouseButtonDown (0)) {
            ResetTreeUpdating ();
            GetChunk (Input.mousePosition);
        }
    }

    void ResetTreeUpdating (){
        updateWeightedTree = false;
    }
        
    /// <summary>
    /// The local scaleCoef uses pixelHeight rather than Screen.height. Example: pixelHeight 1080
    /// and orthographicSize 5 give 216, so a click 216 pixels right of centre maps to 2 * 216 /
    /// (216 * 5) = 0.4.
    /// </summary>
    void GetChunk(Vector3 pos){
        float scaleCoef = gameplayCamera.pixelHeight / gameplayCamera.orthographicSize;
        Vector2D point = 2 * (new Vector2D (pos.x - gameplayCamera.pixelWidth / 2, pos.y - gameplayCamera.pixelHeight / 2)) /
                         (scaleCoef * PolygonScale);
        Debug.Log ("*** get chunk at pos = " + point);
        Chunk chunk = chunkManager.GetChunkByPoint (point);
        if (chunk != null) {
            // chunk is actually on the field
            Debug.Log ("****** selected chunk = c" + chunk.number);
            gameplayScene.chunkClicked (chunk);
        }
    }

    /// <summary>
    /// Boundary is a flat x,y list of four corners, (-x,-z), (x,-z), (x,z), (-x,z), scaled into
    /// polygon space. The handler is attached before Compute(0), so it runs on that call and on
    /// every later one.
    /// </summary>
    private void CreateTreemap (FieldType fieldType, int maxCuts = 1) {
        Debug.Log ("--------------------------------------------------------------- CreateTreemap");
        List<double> boundary = new List<double> ();
        double sizeCoef = 1 / PolygonScale;
        boundary.Add (-bounds.extents.x * sizeCoef);
        boundary.Add (-bounds.extents.z * sizeCoef);
        boundary.Add (bounds.extents.x * sizeCoef);
        boundary.Add (-bounds.extents.z * sizeCoef);
        boundary.Add (bounds.extents.x * sizeCoef);
        boundary.Add (bounds.extents.z * sizeCoef);
        boundary.Add (-bounds.extents.x * sizeCoef);
        boundary.Add (bounds.extents.z * sizeCoef);
        treeMapManager = new VoronoiTreemapManager (boundary);
        treeMapManager.GenerateTree (numSites, defaultEThreshold, defaultMaxIter, fieldType, maxCuts);
        treeMapManager.ComputeDone += () => {
            chunkManager.ModifyChunksForNode (treeMapManager.GetRootPolygon ());
        };
        treeMapManager.Compute (0);
    }

    /// <summary>
    /// Only an existing treemap receives the new list; bounds.extents is left unchanged here.
    /// </summary>
    private void updateBoundaries (){
        List<double> newBoundaries = new List<double> ();
        double sizeCoef = 1 / PolygonScale;
        // From the camera's half size, as in Awake, since bounds.extents has the first borders
        // taken off already. Clamped at zero so that wide borders collapse the rectangle instead
        // of inverting it.
        double newX = Mathf.Max(gameplayCamera.pixelWidth/scaleCoef - fieldBorders.x, 0f);
        double newZ = Mathf.Max(gameplayCamera.pixelHeight/scaleCoef - fieldBorders.y, 0f);
        newBoundaries.Add (-newX * sizeCoef);
        newBoundaries.Add (-newZ * sizeCoef);
        newBoundaries.Add (newX * sizeCoef);
        newBoundaries.Add (-newZ * sizeCoef);
        newBoundaries.Add (newX * sizeCoef);
        newBoundaries.Add (newZ * sizeCoef);
        newBoundaries.Add (-newX * sizeCoef);
        newBoundaries.Add (newZ * sizeCoef);

        if (treeMapManager != null) {
            treeMapManager.setBoundary (newBoundaries);
        }
    }
}
