using UnityEngine;

public class Probe : MonoBehaviour
{
    public float speed;
    public float orbitSpeed;
    public float timeBeforeDying;
    public Rigidbody2D rb;
    public GameObject earth; 
    private bool isOrbiting;

    //define an event for OnCollision
    public event System.EventHandler<OnCollisionEventArgs> OnCollision;
    //define the event arguments for OnCollision
    public class OnCollisionEventArgs : System.EventArgs
    {
        public Sprite picture;
    }

    // Start is called before the first frame update
    void Start()
    {
        earth = GameObject.FindGameObjectWithTag("Earth");
        rb = GetComponent<Rigidbody2D>();
        float distanceToCenter = Vector2.Distance(earth.transform.position, transform.position);
        // Orbit rate in degrees per second falls with starting distance; a probe 20 units from the
        // Earth turns 100/20 = 5 degrees per second.
        orbitSpeed = 100f/distanceToCenter;
    }

    // Update is called once per frame
    void Update()
    {
        // Orbiting starts only when velocity is exactly zero, and once set it is never cleared.
        if(rb.velocity==Vector2.zero)
        {
            isOrbiting = true;
        }
        if(isOrbiting)
        {
            transform.RotateAround(earth.transform.position,transform.forward,orbitSpeed * Time.deltaTime);
        }
        // The lifetime counts down whether or not the probe is orbiting.
        timeBeforeDying-=Time.deltaTime;
        if(timeBeforeDying<=0)
        {
            Destroy(gameObject);
        }
    }
    //attached to a trigger collider
    void OnTriggerEnter2D(Collider2D collision)
    {
        ProbeCollision probeCollision = collision.GetComponent<ProbeCollision>();
        if(probeCollision!=null) // Check if other collided ship is corresponding ProbeCollision to newly spawned ship
        {
            Sprite probePicture = probeCollision.probePicture;
            OnCollision?.Invoke(this, new OnCollisionEventArgs { picture = probePicture });
        }
        // The probe is destroyed on any trigger contact, even with objects lacking ProbeCollision.
        Destroy(this.gameObject);
    }
}
