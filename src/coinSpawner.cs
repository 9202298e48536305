/*
 * Spawns coins that burst out from a point and are sent towards an attractor transform. On enable
 * it releases one or two coins one at a time, while spawnCoins releases a given number at once.
 * Each coin gets a random direction, an outward push, the attractor position, this object as its
 * particle parent and the GameController found in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class coinSpawner : MonoBehaviour {

    public GameController controller;

	public static coinSpawner instance;
    [Header("Coin Prefab:")]
    public GameObject coin;
    [Header("Explosion effect prefab:")]
    public GameObject explosion;
    [Header("Transform which attracts coins:")]
    public Transform attractor;

    [HideInInspector] public AudioSource Audio;
    [Header("Coin stack audio clip:")]
    public AudioClip stack;
    private float coinForce = 200;

    void Awake() {
        Audio = GetComponent<AudioSource>();
        controller = FindObjectOfType<GameController> ();
    }

    /// <summary>
    /// Falls back to a scene object named CoinAttractor when no attractor is assigned. Random.Range
    /// with ints excludes the maximum, so the sequence spawns either 1 or 2 coins.
    /// </summary>
    void OnEnable () {
        if (!attractor)
        {
            attractor = GameObject.Find("CoinAttractor").transform;
        }
        StartCoroutine(spawnCoinSequence(Random.Range(1, 3), new Vector2(transform.position.x, transform.position.y)));
    }

    public void spawnCoins(int amount, Vector2 SpawnPos)
    {
        Instantiate(explosion, SpawnPos, Quaternion.identity, transform);
        for (int i = 0; i < amount; i++)
        {
            GameObject coinGO = Instantiate(coin, SpawnPos, Quaternion.identity);
            // The random angle gives a unit direction (cos, sin). The coin starts 0.2 units out
            // along that direction at z = 10 and is pushed with a force of 200 the same way.
            float angle = UnityEngine.Random.Range(0f, 360f);
            float nx = Mathf.Cos(angle * Mathf.Deg2Rad);
            float ny = Mathf.Sin(angle * Mathf.Deg2Rad);
            coinGO.transform.position = new Vector3(coinGO.transform.position.x + nx * 0.2f, coinGO.transform.position.y + ny * 0.2f , 10);
            coinGO.transform.localScale = new Vector3(50,50,1);
            coinGO.GetComponent<Rigidbody2D>().AddForce(new Vector3(nx, ny,0) * coinForce);
            // The attractor position is captured once, at spawn time.
            coinGO.GetComponent<coin>().setDestination(attractor.position);
            coinGO.GetComponent<coin>().particleParent = transform;
            coinGO.GetComponent<coin>().controller = controller;
        }
	}

    IEnumerator spawnCoinSequence(int amount, Vector2 SpawnPos)
    {
        Instantiate(explosion, SpawnPos, Quaternion.identity, transform);
        for (int i = 0; i < amount; i++)
        {
            GameObject coinGO = Instantiate(coin, SpawnPos, Quaternion.identity);
            float angle = UnityEngine.Random.Range(0f, 360f);
            float nx = Mathf.Cos(angle * Mathf.Deg2Rad);
            float ny = Mathf.Sin(angle * Mathf.Deg2Rad);
            coinGO.transform.position = new Vector3(coinGO.transform.position.x + nx * 0.2f, coinGO.transform.position.y + ny * 0.2f, 10);
            coinGO.GetComponent<Rigidbody2D>().AddForce(new Vector3(nx, ny, 0) * coinForce);
            coinGO.GetComponent<coin>().setDestination(attractor.position);
            coinGO.GetComponent<coin>().particleParent = transform;
            coinGO.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0f, 360f));
            coinGO.transform.localScale = new Vector3(50, 50, 1);

            // Coins are spaced 0.2 s apart, and each coin receives the controller only after its
            // wait.
            yield return new WaitForSeconds(0.2f);
            coinGO.GetComponent<coin>().controller = controller;
        }
    }

    public void playStackSound()
    {
		
        // Plays at full volume through the AudioSource cached in Awake, so this object needs that
        // component.
        Audio.PlayOneShot(stack, 1f);
    }

}
