using UnityEngine;

public class DestroyerBox : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    //When the collider work,it will destroy other and the game will has not any problem with dynamic crow instantiate.
    void OnCollisionEnter(Collision other)
    {
        // Destroys any object that collides with the box, not only crows.
        Destroy(other.gameObject);
    }

}
