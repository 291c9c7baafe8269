/*
 * On start, sets the MaxFloat of the sibling FadeInOutShaderFloat from the size of the parent's
 * mesh. The mesh comes from a SkinnedMeshRenderer if there is one, else from a MeshFilter, and
 * without the component or either mesh source nothing changes.
 */
using UnityEngine;

/// <summary>
/// 动态设置水雷武器，外层覆盖的FadeShader偏移，避免z-fight
/// </summary>
public class IceOffsetBehaviour : MonoBehaviour {
    // Use this for initialization
    void Start () {
        // 自身FadeInOutShaderFloat模块
        FadeInOutShaderFloat zboffset = this.GetComponent<FadeInOutShaderFloat>();
        if (zboffset == null)
            return;

        // 获取父物体Mesh
        Transform t = this.transform.parent;
        var skinnedMesh = t.GetComponent<SkinnedMeshRenderer>();
        Mesh mesh;
        if (skinnedMesh != null) {
            // SkinnedMesh
            mesh = skinnedMesh.sharedMesh;
        } else {
            var meshFilter = t.GetComponent<MeshFilter>();
            if (meshFilter == null)
                return;

            mesh = meshFilter.sharedMesh;
        }

        // 不可读，无法计算 顶点
        if (!mesh.isReadable) {
            zboffset.MaxFloat = 0;
            return;
        }

        // 根据每个父物体的 mesh精度，设置偏移量
        int count = mesh.triangles.Length;
        if (count < 1000) { // 精度1
            if (count > 500) {  // 精度2
                // For 800 indices: 0.8 - 0.5 = 0.3; this branch gives values from 0.001 to 0.499.
                zboffset.MaxFloat = count / 1000.0f - 0.5f;
            } else {  // 精度3
                zboffset.MaxFloat = 0;
            }
        }
    }

    // Update is called once per frame
    void Update() {

    }
}
