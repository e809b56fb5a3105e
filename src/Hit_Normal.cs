/*
 * Flies one crow and handles a bullet hit on it. Until the crow is hit, Update replays the fly
 * clip and nudges the body along z. OnHit adds 10 points, switches gravity on and removes the crow
 * two seconds later.
 */
using UnityEngine;
public class Hit_Normal : AS_BulletHiter
{

    public BirdsAnimator bsAnimator;
    public GameObject CrowObject;
    public Rigidbody Crow;
    public GameObject Particleprefab;

	// Update is called once per frame
	void Update ()
    {
      
            // Gravity comes on when the crow is shot; its death animation then stays.
            if (!Crow.useGravity)
                GetComponent<Animation>().Play("fly");
            Crow.AddForce(0,0, 0.1f);
            // Freezing rotation stops physics forces from spinning the crow.
            Crow.freezeRotation = true;
            if (CrowObject.transform.position.z > 40)
            {
                Destroy(CrowObject);
                
                Debug.Log("Crow..Destroyed..Due.to.distance..");
            }

    }

    public override void OnHit(RaycastHit hit, AS_Bullet bullet)
    {
        ScoreManager.Instance.score += 10;
        GetComponent<Animation>().Play("groundedDeath");
        AddAudio(hit.point);

        base.OnHit(hit, bullet);
        Crow.useGravity = true;
       
        Instantiate(Particleprefab, CrowObject.transform.position, Quaternion.identity);
        // The delay leaves the fall and the particles visible before removal.
        Destroy(CrowObject,2);
        SoundManager.Instance.OnCrowHit();
    }
    void CreateCrow()
    {
       
    }
}
