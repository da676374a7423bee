/*
 * Swaps this object's renderer material between a passed-in destroyed material and the
 * inspector-set StartMaterial.
 */
using UnityEngine;

public class ChildMaterialHandler : MonoBehaviour
{
    public Material StartMaterial;

    public void SetToDestroyedMaterial(Material darkMaterial)
    {
        GetComponent<Renderer>().material = darkMaterial;
    }

    public void SetToStartMaterial()
    {
        GetComponent<Renderer>().material = StartMaterial;
    }


}
