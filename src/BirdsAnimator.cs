/*
 * Spawns crows on a timer and pushes the Crow body forward each frame, destroying CrowObj three
 * seconds after it passes z 40.
 */
using UnityEngine;

public class BirdsAnimator : MonoBehaviour
{
 private int maxCount = 0;
                public Rigidbody Crow;
                 public GameObject Hen;
                public GameObject CrowObj;
                public int Maxnum;
	// Use this for initialization
	void Start ()
        {
         // First spawn after 2 seconds, then one every 5.5 seconds.
         InvokeRepeating("CreateMyInstance", 2f, 5.5f);
        }
	
	// Update is called once per frame
	void Update ()
    {
       Crow.AddForce(Vector3.forward * 0.1f);
            if (CrowObj != null && CrowObj.transform.position.z > 40)
            {
                Destroy(CrowObj, 3);
                Debug.Log("Crow..Destroyed..Due.to.distance..");
            }
    }

    void CreateMyInstance()
    {
   
 
        // Integer Random.Range excludes its maximum, so x falls in -20..15, y is 2 or 3, and z
        // falls in -15..-6.
        Vector3 vpos= new Vector3(Random.Range(-20, 16),Random.Range(2,4), Random.Range(-15, -5));
                Instantiate(Crow,vpos, Quaternion.identity);
    }
    void CreateHen()
    {
      
        // x falls in -2..0 and z in -4..0, at a fixed height of 0.5.
        Vector3 Cpos = new Vector3(Random.Range(-2, 1), 0.5f, Random.Range(-4, 1));
                    Instantiate(Hen, Cpos, Quaternion.identity);
    }

    void delayTime()
    {

    }
    void Example()
    {
        InvokeRepeating("delayTime", 2, 0.3f);

    }
}
