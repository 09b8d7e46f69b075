using UnityEngine;

/// <summary>
/// Swaps the character mesh between two materials. Sneaking uses the special one, and a sneak
/// attack restores the default.
/// </summary>
public class MaterialTransitionController : MonoBehaviour
{
    public Material defaultMaterial;
    public Material specialMaterial;
    protected SkinnedMeshRenderer characterMesh;
    public GameObject meshObject;
    

    // Start is called before the first frame update
    void Start()
    {
      // meshObject must carry a SkinnedMeshRenderer. The switch methods need Start to have run.
      characterMesh = meshObject.GetComponent<SkinnedMeshRenderer>();
      }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void switchToDefaultMaterial(){
      characterMesh.material = defaultMaterial;
    }

    public void switchToSpecialMaterial(){
      characterMesh.material = specialMaterial;
    }
}
