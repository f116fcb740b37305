using UnityEngine;


public class ProbeCollision : MonoBehaviour
{
    //script assigned to each ship to store information
    public string shipName;
    /// <summary>
    /// This picture is reported through Probe.OnCollision when a probe hits this ship.
    /// </summary>
    public Sprite probePicture;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
