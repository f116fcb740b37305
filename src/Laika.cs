using UnityEngine;

public class Laika : MonoBehaviour
{
    private GameManager gameManager;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Any body tagged for planet gravity entering this trigger wins the run; other colliders are
    /// ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "affectedByPlanetGravity")
        {
            gameManager.FoundLaika();
        }
        
    }
}
