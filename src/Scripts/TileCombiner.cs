/*
 * Merges the roof tiles under this object into two static child meshes, light and dark, picking
 * each tile's group by the exact name of its object. Both target objects are created inactive, and
 * each tile is deactivated as it is collected. When destroyTiles is set, every collected
 * MeshFilter whose object is now inactive is destroyed. It does nothing when its own combine flag
 * or MeshCombiner's shared static combiningEnabled flag is off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TileCombiner : Script
{
    const string DARK_TILE_MESH = "DarkTiles";
    const string LIGHT_TILE_MESH = "LightTiles";

    const string LIGHT_CENTER = "RoofTileCenterLight";
    const string LIGHT_CORNER = "RoofTileCornerLight";
    const string LIGHT_EDGE = "RoofTileEdgeLight";
    const string DARK_CENTER = "RoofTileCenterDark";
    const string DARK_CORNER = "RoofTileCornerDark";
    const string DARK_EDGE = "RoofTileEdgeDark";

    public Material darkMaterial;
    public Material lightMaterial;
    public bool combine = true;
    public bool destroyTiles = true;

    private GameObject darkMesh;
    private GameObject lightMesh;

    private void Awake()
    {
        if (combine == false || MeshCombiner.combiningEnabled == false) return;

        darkMesh = CreateMeshObject(DARK_TILE_MESH, darkMaterial);
        lightMesh = CreateMeshObject(LIGHT_TILE_MESH, lightMaterial);
        CombineMeshes();
    }

    private GameObject CreateMeshObject(string name, Material material)
    {
        GameObject meshObject = new GameObject(name, new Type[] { typeof(MeshFilter), typeof(MeshRenderer) });
        // The target starts inactive, so the GetComponentsInChildren call in CombineMeshes does
        // not collect its empty MeshFilter. Shadows are always off for the combined tiles.
        meshObject.active = false;
        MeshRenderer meshRenderer = meshObject.GetComponent<MeshRenderer>();
        meshRenderer.material = material;
        meshRenderer.castShadows = false;
        meshObject.transform.parent = Transform;
        meshObject.active = false;
        meshObject.isStatic = true;
        return meshObject;
    }

    private void CombineMeshes()
    {
        // Combine the light and dark tiles among the children into one static mesh each
        MeshFilter[] meshFilters = this.GetComponentsInChildren<MeshFilter>();
        List<CombineInstance> darkCombine = new List<CombineInstance>();
        List<CombineInstance> lightCombine = new List<CombineInstance>();
        foreach (MeshFilter mf in meshFilters)
        {
            CombineInstance ci = new CombineInstance();
            ci.mesh = mf.sharedMesh;
            // Baking the tile's localToWorldMatrix into its instance puts the merged vertices at
            // world positions.
            ci.transform = mf.transform.localToWorldMatrix;

            // An object with any other name matches no case, so it stays active, is left out of
            // both meshes and survives the destroy pass.
            switch (mf.gameObject.name)
            {
                case LIGHT_CENTER:
                case LIGHT_CORNER:
                case LIGHT_EDGE:
                    {
                        lightCombine.Add(ci);
                        // Deactivation marks the tile as merged, and the destroy pass below
                        // depends on that mark.
                        mf.gameObject.active = false;
                        break;
                    }
                case DARK_CENTER:
                case DARK_CORNER:
                case DARK_EDGE:
                    {
                        darkCombine.Add(ci);
                        mf.gameObject.active = false;
                        break;
                    }
            }
        }

        MeshFilter mfLight = lightMesh.GetComponent<MeshFilter>();
        mfLight.mesh = new Mesh();
        mfLight.mesh.CombineMeshes(lightCombine.ToArray());
        // Each target is switched on only after its merged mesh is assigned.
        lightMesh.active = true;

        MeshFilter mfDark = darkMesh.GetComponent<MeshFilter>();
        mfDark.mesh = new Mesh();
        mfDark.mesh.CombineMeshes(darkCombine.ToArray());
        darkMesh.active = true;

        if (destroyTiles)
        {
            foreach (MeshFilter mf in meshFilters)
            {
                // GetComponentsInChildren returned only objects that were active, so the ones now
                // inactive are the tiles deactivated above.
                if (!mf.gameObject.active)
                    GameObject.Destroy(mf.gameObject);
            }
        }
    }
}
