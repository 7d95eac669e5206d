/*
 * Places prefab instances under a parent with a given local position, uniform scale and identity
 * local rotation, and optionally adds an AutoDestroy with a 2-second delay. The path overload
 * instantiates a copy of a Resources asset and then hands it to the GameObject overload.
 */
using UnityEngine;

public class Prefabs {
    public Prefabs() {
    }
    public static GameObject addPrefab(string path, Transform parent, Vector3 localPos = default(Vector3), float scale = 1, bool autoDestroy = true) {

        GameObject item = GameObject.Instantiate(Resources.Load(path)) as GameObject;
        item.name = item + path;
        return addPrefab(item, parent, localPos, scale,autoDestroy);
    }
    /// <summary>
    /// Works on the object passed in: it activates and reparents that object and does not clone it.
    /// </summary>
    public static GameObject addPrefab(GameObject prefab, Transform parent, Vector3 localPos, float scale, bool autoDestroy = true) {
        prefab.SetActive(true);
        prefab.transform.SetParent(parent);
        prefab.transform.localScale = Vector3.one * scale;


        prefab.transform.forward = parent.forward;

        prefab.transform.localPosition = localPos;
        // With identity local rotation, the object ends up rotated the same way as its parent.
        prefab.transform.localRotation = Quaternion.identity;

        // An existing AutoDestroy keeps its own delay; only a newly added one is set to 2 seconds.
        if(autoDestroy && prefab.GetComponent<AutoDestroy>() == null) {
            AutoDestroy ad = prefab.AddComponent<AutoDestroy>();
            ad.delay = 2f;
        }
        return prefab;
    }
}
