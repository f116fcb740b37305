using UnityEngine;

public class ShipSpawner : MonoBehaviour
{
    public float x;
    public float y;

    public Sprite laikaPicture;
    public GameObject pfShip;
    public Sprite[] probePictures;
    public Sprite[] shipsToSpawn;
    public GameObject[] spawnedShips;

    public float maxSpawnDistance = 20f;
    public float earthBound = 10f;

    // Start is called before the first frame update
    void Start()
    {
        // Fixed at eight ships, so shipsToSpawn needs at least 8 sprites and probePictures at
        // least 7.
        spawnedShips = new GameObject[8];
        SpawnShips();
        SetShipSprite();
        // SpawnShips must run first because both later steps index into spawnedShips.
        AssignProbePictures();
    }

    // Update is called once per frame
    void Update()
    {
    }
    //spawn in 8 ships 
    void SpawnShips()
    {
        for (int i = 0; i < 8; i++)
        {
            // generate a random value for x and y within appropriate bounds 
            // such that ships are at appropriate distance from Earth
            if (Random.Range(0, 2) > 0)
            {
                x = Random.Range(0f, maxSpawnDistance);
                if (x < earthBound)
                {
                    y = Random.Range(earthBound, maxSpawnDistance);
                }
                else
                {
                    y = Random.Range(0f, maxSpawnDistance);
                }
            }
            else 
            {
                y = Random.Range(0f, maxSpawnDistance);
                if (y < earthBound)
                {
                    x = Random.Range(earthBound, maxSpawnDistance);
                }
                else 
                {
                    x = Random.Range(0f, maxSpawnDistance);
                }
            }

            // Mirroring puts the ship in one of the four quadrants with equal chance.
            switch(Random.Range(0,4))
            {
                case 0: x = -x; y = -y;
                        break;
                case 1: y = -y;
                        break;
                case 2: x = -x;
                        break;
                case 3: 
                    break;
            }
            spawnedShips[i] = Instantiate(pfShip, new Vector2(x, y), Quaternion.identity);
        }
    }

    //set each ship's probe picture, the last ship gets Laika
    void AssignProbePictures()
    {
        // Shuffling means each of the first seven ships gets a random, distinct picture.
        ShuffleArray(probePictures);
        for(int i=0;i<7;i++)
        {
            spawnedShips[i].GetComponent<ProbeCollision>().probePicture = probePictures[i];
        }
        // The last spawned ship always carries Laika; its position is random anyway.
        spawnedShips[7].AddComponent<Laika>();
        spawnedShips[7].GetComponent<ProbeCollision>().probePicture = laikaPicture;
    }
    //random assign sprites of the ships 
    void SetShipSprite()
    {
        ShuffleArray(shipsToSpawn);
        for(int i=0;i<8;i++)
        {
            spawnedShips[i].GetComponent<SpriteRenderer>().sprite = shipsToSpawn[i];
            // Trigger collider so probes report contact rather than bounce.
            spawnedShips[i].AddComponent<PolygonCollider2D>().isTrigger = true;
        }
    }
    // function to shuffle any type of array 
    // https://stackoverflow.com/questions/49463333/unable-to-shuffle-an-array-of-sprites
    void ShuffleArray<T>(T[] array)
    {
        int count = array.Length;
        for (int i = 0; i < count; i++)
        {
            // The integer Random.Range excludes its upper bound, so rnd lies in [i, count-1]. This
            // is an unbiased Fisher–Yates swap, and an empty array is left untouched.
            int rnd = i+Random.Range(0,count-i);
            T temp = array[rnd];
            array[rnd] = array[i];
            array[i] = temp;
        }
    }
}
