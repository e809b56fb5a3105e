using UnityEngine;

public class CheckCollider : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


	/// <summary>
	/// Runs once per new contact; triggers don't call it, and either object needs a Rigidbody.
	/// </summary>
	void OnCollisionEnter(Collision other)
	{
        Debug.Log("CUUUUUUUUUUUUBBBBEEE");
	}
}
