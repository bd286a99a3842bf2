/*
 * Merges the meshes of this object and its active children into one mesh on this object at start.
 * Each source mesh becomes its own submesh with its own material, and the source objects are then
 * hidden.
 */
using UnityEngine;

//记得把静态物体的勾选activate打开！
//勾选常驻不剔除动态物体。
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class CombineMesh : MonoBehaviour
{

    /// <summary>
    /// 合并子物体三部曲
    ///     1.获取子物体的材质球
    ///     2.获取子物体的网格体
    ///     3. 更新父物体的网格
    /// </summary>
    private void Start()
    {
        //1.获取子物体的材质球,将所有子物体的材质球收集起来。
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        Material[] materials = new Material[meshRenderers.Length];
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            // sharedMaterial gives only the first material. Material i is paired with submesh i,
            // so the renderer and filter arrays must come back in the same order.
            materials[i] = meshRenderers[i].sharedMaterial;
        }
        //2.获取子物体的网格体,将所有的网格信息收集起来。
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        //合并网格用的结构体
        CombineInstance[] combines = new CombineInstance[meshFilters.Length];

        for (int i = 0; i < meshFilters.Length; i++)
        {
            //网格信息  --顶点信息；面片信息。
            combines[i].mesh = meshFilters[i].sharedMesh;
            //矩阵信息  --网格信息经过变换产生
            combines[i].transform = meshFilters[i].transform.localToWorldMatrix;
            //隐藏子物体
            meshFilters[i].gameObject.SetActive(false);
        }

        //3. 更新父物体的网格
        transform.GetComponent<MeshRenderer>().sharedMaterials = materials;
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combines, false);
        // GetComponentsInChildren includes this object itself, so the loop above deactivated it
        // too; this turns it back on.
        transform.gameObject.SetActive(true);
    }

}
