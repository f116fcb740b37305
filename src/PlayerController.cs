using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public float acceleration, rotate, fuelAmount = 100, fuelSpendRate = 5, orbitSpeed = 0.05f, rotationSpeed = 3, probeSpeed;
    public int probeAmmo;
    public bool playingSound, stopPlaying, usingUI;

    public Image probePicture;
    public Slider fuelSlider;
    public TextMeshProUGUI probeAmmoCounter;
    public AudioSource myAudioSource;
    public Animator anim, rocketFire;
    public GameObject exploreSatelliteUI, aimReticle, pfProbe, probeLauncher, earth;
    public Rigidbody2D rb, earthRb;
    public AudioClip shoot, explosion, boost;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        aimReticle = GetComponentInChildren<AimReticle>().gameObject;
        aimReticle.SetActive(false);
        earth = GameObject.FindGameObjectWithTag("Earth");
        rb = GetComponent<Rigidbody2D>();
        probeLauncher = GetComponentInChildren<ProbeLauncher>().gameObject;
        myAudioSource = GetComponent<AudioSource>();
    }

    // Start is called before the first frame update
    void Start()
    {
        /*display probe ammo*/
        probeAmmoCounter.text = probeAmmo.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        // UI buttons set usingUI so the keyboard axis does not overwrite their value each frame.
        if (!usingUI)
        {
            // With an empty tank keyboard thrust is no longer read, and acceleration keeps its
            // last value.
            if (fuelAmount > 0) /*dont use keayboard inpput to accelerate if out of fuel*/
            {
                acceleration = Input.GetAxis("Vertical");
            }

        }
        // Checked every frame, so YouDied repeats while fuel stays at or below zero.
        if (fuelAmount <= 0)
        {
            GameManager.gameManager.YouDied();
        }
        if (!usingUI)/*counter keyboard inputs when using gui*/
        {
            rotate = Input.GetAxis("Horizontal");/*get rotation from input*/
        }

        // Only forward thrust drains fuel, at a flat rate: 100 at 5 per second lasts 20 seconds.
        if (acceleration > 0) /*check if acceleration should stop fully*/
        {
            stopPlaying = true;
            fuelAmount -= Time.deltaTime * fuelSpendRate; /*spend fuel when moving, show fuel on UI*/
            fuelSlider.value = fuelAmount;
            rocketFire.gameObject.SetActive(true);
            // The latch plays the boost one-shot once, then rearms when the source falls silent.
            if (!playingSound) { /*play sound without spaming the sound effect*/
                myAudioSource.PlayOneShot(boost);
                playingSound = true;
            }
            if (!myAudioSource.isPlaying)
            {
                playingSound = false;
            }
        }
        else
        {
            rocketFire.gameObject.SetActive(false); /*disable rocket fire animation when not moving forward*/
        }

        // stopPlaying makes the Stop run only on the first frame after forward thrust ends.
        if(acceleration <= 0 && stopPlaying)
        {
            stopPlaying = false;
            myAudioSource.Stop();
        }

        if (Input.GetButtonDown("Jump"))
        {
            aimReticle.SetActive(true);
        }

        if (Input.GetButtonUp("Jump"))
        {
            FireProbe();
        }

        /*keep player on path*/
        Quaternion originalRotation = gameObject.transform.rotation;
        // RotateAround also turns the shuttle; the next line restores rotation, keeping only the
        // slow drift along the orbit.
        transform.RotateAround(earth.transform.position, transform.forward, orbitSpeed * Time.deltaTime);
        gameObject.transform.rotation = originalRotation; /*maintain rotation*/

    }

    private void FireProbe()
    {
        /*turn off aimreticle when releasing shoot button*/
        aimReticle.SetActive(false);
        /*shoot when activating fire probe*/
        if (probeAmmo > 0)
        {
            probeAmmo -= 1; /*shooting reduces probe ammo and updates display*/
            probeAmmoCounter.text = probeAmmo.ToString();
            GameObject probeObject = Instantiate(pfProbe, probeLauncher.transform.position, Quaternion.identity);
            probeObject.GetComponent<Probe>().OnCollision += Probe_OnCollision;/*subscribing to the probe image capture event*/
            // Adding the shuttle's velocity makes the probe inherit its motion on top of the
            // launch impulse.
            probeObject.GetComponent<Rigidbody2D>().AddForce(probeLauncher.transform.up * probeSpeed + (Vector3)rb.velocity, ForceMode2D.Impulse);/*projectile accelerated in the forward direction of shooter*/
            myAudioSource.PlayOneShot(shoot);
        }
    }

    private void Probe_OnCollision(object sender, Probe.OnCollisionEventArgs e)
    {

        probePicture.GetComponent<ProbePictureDisplay>().ScaleImage(); /*call image function in the picture display script*/
        probePicture.GetComponentInChildren<ProbePicture>().GetComponent<Image>().sprite = e.picture; /*show the picture captured by the probe*/
        probePicture.GetComponent<AudioSource>().Play();/*play sound effect whenever a new image is processed*/

    }

    /// <summary>
    /// Torque is negated so positive Horizontal input turns clockwise.
    /// </summary>
    private void FixedUpdate()
    {
        /*acceleration*/
        rb.AddForce(transform.up * acceleration, ForceMode2D.Force);
        /*apply rotation*/
        rb.AddTorque(-rotate * rotationSpeed);

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Earth")
        {
            myAudioSource.PlayOneShot(explosion); /*play sound effect when dying*/
            rocketFire.enabled = false; /*turn off rocket fire animation when dying*/
            anim.SetTrigger("Die");
            StartCoroutine(GameOverDelay());
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {/*trigger the explore satellite UI if hitting a satellite that is not Laika*/
        // Laika is excluded because it has its own victory trigger.
        if(collision.gameObject.tag == "Satellite" && collision.GetComponent<Laika>() == null)
        {
            Time.timeScale = 0;
            exploreSatelliteUI.SetActive(true);
        }
    }

    IEnumerator GameOverDelay()
    {
        // A real-time wait lets the death animation play and still finishes when timeScale is 0.
        yield return new WaitForSecondsRealtime(2f);
        GameManager.gameManager.YouDied();
    }

    public void UIAcceleratePushed()
    {
        if (fuelAmount > 0)
        {
            usingUI = true;
            acceleration = 1;
        }
    }

    public void UIAccelerateButtonUp()
    {
        // Release does not zero acceleration; once usingUI clears, the keyboard axis overwrites it
        // next frame.
        usingUI = false;
    }

    /// <summary>
    /// rotate stays at the button value until OnLeftRightUp hands control back to the keyboard.
    /// </summary>
    public void OnLeftDown()
    {
        usingUI = true;
        rotate = -1;
    }

    public void OnRightDown()
    {
        usingUI = true;
        rotate =  1;
    }

    public void OnLeftRightUp()
    {
        usingUI = false;
    }    

    public void OnFireDown()
    {
        aimReticle.SetActive(true);
    }

    public void OnFireUp()
    {
        FireProbe();
    }
}
