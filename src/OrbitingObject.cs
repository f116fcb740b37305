using UnityEngine;

public class OrbitingObject : MonoBehaviour
{
    public GameObject earth;
    public float orbitSpeed;

    // Start is called before the first frame update
    void Start()
    {
        earth = GameObject.FindGameObjectWithTag("Earth");

        float distance = Vector2.Distance(earth.transform.position, transform.position);
        if (gameObject.tag == "Probe")
        {
            // Degrees per second fall with distance: at 50 units a probe turns 2 degrees/s,
            // anything else 5.
            orbitSpeed = 100 / distance;/*allows earth-bound probe to orbit with the planet*/
        }
        else
        {
            orbitSpeed = 250 / distance;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // This also turns the object, keeping the same face toward the planet.
        transform.RotateAround(earth.transform.position, transform.forward, orbitSpeed * Time.deltaTime);
    }
}
