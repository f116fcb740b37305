using UnityEngine;

/// <summary>
/// Marker component; PlayerController finds its reticle child object through this type.
/// </summary>
public class AimReticle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
