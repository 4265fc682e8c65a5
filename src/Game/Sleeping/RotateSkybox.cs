/*
 * Rebuilds a rotation matrix from the three Euler angles every frame and passes it to the skybox
 * material's _Rotation property, so angle changes take effect while running.
 */
using UnityEngine;

[RequireComponent(typeof(Skybox))]
public class RotateSkybox : Script
{
    // Use this for initialization
    void Start()
    {
        // Start only prepares the matrix and caches the material from the required Skybox; the
        // property is first set in Update.
        rotation = Quaternion.Euler(rotateX, rotateY, rotateZ);
        matrix = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3(1, 1, 1));
        material = GetComponent<Skybox>().material;
    }

    // Update is called once per frame
    void Update()
    {
        rotation = Quaternion.Euler(rotateX, rotateY, rotateZ);
        matrix = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3(1, 1, 1));
        material.SetMatrix("_Rotation", matrix);
    }

    public float rotateX;
    public float rotateY;
    public float rotateZ;
    private Quaternion rotation;
    private Matrix4x4 matrix;
    private Material material;
}
