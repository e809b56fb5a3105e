// Stand-in for the shooting kit (Gun, GunHanddle, AS_Bullet, AS_BulletHiter), written from the
// calls that src/ and the example make: a hitscan sniper rifle on the player.
using UnityEngine;

public class Gun : MonoBehaviour
{
    public bool Zooming;
    // Seconds of game time between two shots.
    public float FireRate = 1;
    public AS_Bullet Bullet;
    private float nextFire;

    // Fires along the object's forward and hands the hit to the target's AS_BulletHiter.
    public void Shoot()
    {
        if (Time.time < nextFire)
            return;
        nextFire = Time.time + FireRate;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.forward, out hit))
        {
            AS_BulletHiter hiter = hit.collider.GetComponent<AS_BulletHiter>();
            if (hiter != null)
                hiter.OnHit(hit, Bullet);
        }
    }
}

public class GunHanddle : MonoBehaviour
{
    public Gun Gun;

    public void Zoom()
    {
        Gun.Zooming = !Gun.Zooming;
    }

    public void Shoot()
    {
        Gun.Shoot();
    }
}

public class AS_Bullet : MonoBehaviour
{
}

public class AS_BulletHiter : MonoBehaviour
{
    public AudioClip HitSound;

    public virtual void OnHit(RaycastHit hit, AS_Bullet bullet)
    {
    }

    public void AddAudio(Vector3 point)
    {
        AudioSource.PlayClipAtPoint(HitSound, point);
    }
}
