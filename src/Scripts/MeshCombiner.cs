/*
 * At Awake, this merges the meshes of every MeshFilter under the object, in world space, into one
 * new static child with a single material. It does nothing if its own combine flag or the shared
 * static combiningEnabled flag is off. Afterwards it destroys the source filters and renderers,
 * the whole source objects, or nothing, depending on destroy.
 */
using UnityEngine;
using System.Linq;

public class MeshCombiner : Script
{
    public enum Destoy { Nothing, FiltersAndRenderers, GameObjects }

    public Destoy destroy = Destoy.FiltersAndRenderers;
    public bool combine = true;
    public bool castShadows = true;
    public string meshName;
    public Material material;

    /// <summary>
    /// This is static, so one assignment turns off combining for every MeshCombiner and also for
    /// TileCombiner, which reads the same flag.
    /// </summary>
    public static bool combiningEnabled = true;

    private GameObject meshObject;

    private void Awake()
    {
        if (combine == false || MeshCombiner.combiningEnabled == false) return;

        meshObject = CreateMeshObject(meshName, material);
        CombineMeshes();
    }

    private void CombineMeshes()
    {
        // Combine the meshes of all children into one static mesh object

        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        // Each instance carries its source's localToWorldMatrix, so the merged vertices hold world
        // positions.
        CombineInstance[] combineInstances = new CombineInstance[meshFilters.Length];

        for (int i = 0; i < meshFilters.Length; i++)
        {
            combineInstances[i].mesh = meshFilters[i].sharedMesh;
            combineInstances[i].transform = meshFilters[i].transform.localToWorldMatrix;
        }

        var meshFilter = meshObject.GetComponent<MeshFilter>();
        meshFilter.mesh = new Mesh();
        meshFilter.mesh.CombineMeshes(combineInstances);

        // The target is switched on only after its mesh is filled.
        meshObject.active = true;


        // Nothing matches no case, so the source objects keep rendering next to the combined mesh.
        switch (destroy)
        {
            case Destoy.FiltersAndRenderers:
                // Only the two components are removed, so colliders and scripts on the source
                // objects remain.
                foreach (GameObject gameObj in meshFilters.Select(m => m.gameObject))
                {
                    Destroy(gameObj.GetComponent<MeshFilter>());
                    Destroy(gameObj.GetComponent<MeshRenderer>());
                }
                break;
            case Destoy.GameObjects:
                foreach (GameObject gameObj in meshFilters.Select(m => m.gameObject))
                {
                    Destroy(gameObj);
                }
                break;
        }
    }

    private GameObject CreateMeshObject(string name, Material material)
    {
        GameObject meshObject = new GameObject(name, new System.Type[] { typeof(MeshFilter), typeof(MeshRenderer) });
        var meshRenderer = meshObject.GetComponent<MeshRenderer>();
        meshRenderer.material = material;
        meshRenderer.castShadows = castShadows;
        meshObject.transform.parent = Transform;
        // The object starts inactive, and GetComponentsInChildren skips inactive objects by
        // default, so CombineMeshes does not collect this new, empty MeshFilter.
        meshObject.active = false;
        meshObject.isStatic = true;
        return meshObject;
    }
}
