using UnityEngine;

/// <summary>
/// Each crow applies a small force every frame, so it speeds up as it flies across the scene.
/// </summary>
public class CrowController : MonoBehaviour
{
    public Rigidbody Crow;

    // Use this for initialization
    void Start()
    {
        //Here,Crow will be instantiated after 5seconds.
        Invoke("CreateMyInstance",5f);
    }
	
    // Update is called once per frame
    void Update()
    {
        //Fly Animation will keep playing during whole game
        GetComponent<Animation>().Play("fly");
        //The force will be added by small amount each frame to get better effect in sight
        Crow.AddForce(0.1f, 0f, 0.1f);
    }

    void OnCollisionEnter()
    {
    }
         
    //In order to instantiate new crow
    void CreateMyInstance()
    {
        //Instantiate with random number
        Vector3 position = new Vector3(Random.Range(10, 15), Random.Range(2, 4), Random.Range(1, 12));
        // Integer Random.Range excludes its maximum, so x is 10 to 14, y is 2 or 3 and z is 1 to
        // 11. The clone carries this script too, so it spawns its own clone five seconds later.
        Instantiate(Crow, position, Quaternion.identity);
    }

}
