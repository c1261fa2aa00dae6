/*
 * On Start, if WMUtils.isStandardDevice reports true, sets the shader of every listed material to
 * StandardShader.
 */
using UnityEngine;

public class ManageMaterials : MonoBehaviour
{
    public Material[] Materials;
    public Shader StandardShader;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < Materials.Length; i++)
        {
            if (WMUtils.isStandardDevice())
            {
                // These are shared material assets, so the change affects every renderer that uses
                // them.
                Materials[i].shader = StandardShader;
            }
        }
    }
}
