using UnityEngine;

public class OrbitalGravityObject : MonoBehaviour
{
    GameObject[] objectsAffectedByGravity;
    public float distanceFromEarth;
    public float gravityScale; /*scale gravity strength close to the planet*/
    public float earthMass;
    
    private Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
        // Captured once, so objects tagged or instantiated after Start get no pull from this body.
        objectsAffectedByGravity = GameObject.FindGameObjectsWithTag("affectedByPlanetGravity");
        rb = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        foreach (GameObject affectedObject in objectsAffectedByGravity)
        {
            Rigidbody2D affectedRigidbody = affectedObject.GetComponent<Rigidbody2D>();

            // Points from the affected body toward this one, so the force attracts.
            Vector2 forceDirection = rb.position - affectedRigidbody.position;

            distanceFromEarth = forceDirection.magnitude; /*calculate force of gravity, force of gravity = mass1 * mass2 / (distance between the masses) ^ 2*/
            // Inverse square: scale 1, masses 1 and 100, distance 10 gives force 1; distance 20
            // gives 0.25.
            float forceMagnitude = (gravityScale * (affectedRigidbody.mass * earthMass)) / Mathf.Pow(distanceFromEarth, 2); /*gravity scale is used to controll strength of gravity close to the planet*/
            Vector2 gravityForce = forceDirection.normalized * forceMagnitude; /*use force to push player toward the planet*/
            affectedRigidbody.AddForce(gravityForce);
        }
    }
}
