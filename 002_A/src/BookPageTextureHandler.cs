/*
 * Shades the book's area artwork by progress. On Start it walks every material of the first
 * SkinnedMeshRenderer under this object and reads a chapter number and an area number from each
 * material's name. It converts these to an area id and switches the material to the opened or
 * closed shader, depending on whether the player has opened that normal area.
 */
using UnityEngine;
using System;

public class BookPageTextureHandler : MonoBehaviour
{
    private const int CONST_CHAPID_INDEX = 3;
    private const int CONST_AREAID_INDEX = 4;

    public int AreasPerPage = 5;
    public int AreaIdStartNum = 1000;
    public string OpenedAreaShaderName = "FM_Shader/FM_Alpha_Test_2Side";
    public string ClosedAreaShaderName = "FM_Shader/FM_Vertex_Color_Desaturate";

    void Start()
    {
        SetAreaShaders();
    }

    void Update()
    {
    }

    private SkinnedMeshRenderer GetBookSkinnedMeshRenderer()
    {
        return gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
    }

    private Material[] GetMeshMaterials()
    {
        SkinnedMeshRenderer skinnedMeshRenderer = GetBookSkinnedMeshRenderer();
        if (null == skinnedMeshRenderer)
        {
            return null;
        }
        return skinnedMeshRenderer.materials;
    }

    public void SetAreaShaders()
    {
        Material[] srcMaterials = GetMeshMaterials();
        if (srcMaterials == null || srcMaterials.Length < 1)
        {
            return;
        }

        foreach (Material mat in srcMaterials)
        {
            SetAreaTexture(mat);
        }
    }

    private void SetAreaTexture(Material mat)
    {
        // Only the text before the first space is parsed. Names that do not split into exactly
        // five underscore parts are left untouched, and int.Parse throws if the fourth or fifth
        // part is not a number.
        string tmpStr = mat.name.Split(' ')[0];
        string[] nameConstList = tmpStr.Split('_');
        if (nameConstList.Length != 5)
        {
            return;
        }

        int chapIdInbook = int.Parse(nameConstList[CONST_CHAPID_INDEX]); ;
        int areaIdInChap = int.Parse(nameConstList[CONST_AREAID_INDEX]);
        // Example with the defaults: if the fourth and fifth parts read 2 and 3, the id is (2 - 1)
        // * 5 + 3 + 1000 = 1008.
        int areaId = (chapIdInbook - 1) * AreasPerPage + areaIdInChap + AreaIdStartNum;

        bool areaOpened = GamePlayer.Instance.PVEComponent.IsNormalAreaOpened(areaId);
        mat.shader = Shader.Find(areaOpened ? OpenedAreaShaderName : ClosedAreaShaderName);
    }
}
