/*
 * Draws editor gizmos for the FieldGenerator on the same object. These are the sites and
 * half-edges of its Fortune Voronoi graph, and for every treemap layer each site's location and
 * the centroid of its clip polygon. Start caches the FieldGenerator, so nothing is drawn before
 * Start has run. Treemap coordinates are multiplied by PolygonScale to reach world space, and
 * every point is placed in the x-z plane at y 0.
 */
using UnityEngine;
using Treemap.Voronoi;
using Treemap.Voronoi.Algorithm;
using Treemap.Voronoi.DataStructures;
using Evrerel.Lib;
using Voronoi;
/** following code used for drawing helpers (gizmos)
 */
[RequireComponent(typeof(FieldGenerator))]
public class GizmosDrawing : MonoBehaviour {
    private FieldGenerator fieldGenerator;
    void Start() {
        this.fieldGenerator = this.gameObject.GetComponent<FieldGenerator>();
    }

    void Update() {

    }

    /// <summary>
    /// Each source is skipped while it or its graph is null, and sites without a clip polygon are
    /// skipped because they have no centroid to draw.
    /// </summary>
    void OnDrawGizmos() {
        if(fieldGenerator == null){
            return;
        }

        FortuneVoronoi fv = fieldGenerator.basicVoronoi;
        if (fv != null && fv.graph != null) {
            foreach (Cell cell in fv.graph.cells) {
                Gizmos.color = Color.black;
                Gizmos.DrawCube (new Vector3 (cell.site.x, 0, cell.site.y), Vector3.one);
                if (cell.halfEdges.Count > 0) {
                    for (int i = 0; i < cell.halfEdges.Count; i++) {
                        HalfEdge edge = cell.halfEdges [i];
                        Gizmos.color = Color.red;
                        Gizmos.DrawLine (edge.GetStartPoint ().ToVector3 (), edge.GetEndPoint ().ToVector3 ());
                    }
                }
            }
        }
        VoronoiTreemapManager vm = this.fieldGenerator.treeMapManager;
        if (vm != null && vm.treemap != null) {
            foreach(string layerName in vm.treemap.layers.Keys){
                VoronoiTreemapSingleLayer layer =  vm.treemap.layers[layerName];
                foreach(Site site in layer.Sites){
                    Polygon po = site.ClipPolygon;
                    if (po == null) {
                        continue;
                    }
                    Vector2D centroid = po.GetCentroid ();
                    // display site
                    Gizmos.color = Color.black;
                    // The site is drawn with radius 5 and the centroid with radius 2, so both stay
                    // visible where they coincide.
                    Gizmos.DrawSphere (new Vector3((float) (site.Location.x * FieldGenerator.PolygonScale), 0, (float) (site.Location.y * FieldGenerator.PolygonScale)), 5);
                    // display centroid
                    Gizmos.color = Color.red;
                    Gizmos.DrawSphere (new Vector3 ((float)(centroid.x * FieldGenerator.PolygonScale), 0, (float)(centroid.y * FieldGenerator.PolygonScale)), 2);
                }
            }
        }
    }
}
