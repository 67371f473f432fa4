/*
 * Runs both player turrets and enemies, branching on the object's tag. On each physics step it
 * updates the player's health bar, destroys the object below 1 health, adds to the shot timer,
 * looks for a target within 10 units if it has none, and fires once the cooldown passes and a
 * raycast reaches the target's tag. Clicking a player object with at least 500 score levels it up.
 * Trigger contacts reduce health. An enemy killed by a bullet adds half its starting health to the
 * score and is removed from the spawner's list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShootingScript : MonoBehaviour
{
    float Health;
    float NomHealth;
    Slider Healthbar;
    /// <summary>
    /// Holds the tag of the last trigger collider entered, and OnDestroy awards score only when it
    /// is "Bullet".
    /// </summary>
    string CauseOfDeath;
    string TargetTag;
    public GameObject Bullet;
    Transform Gun;
    EnemySpawner ESpawn;
    Transform CurTarget;
    Security Sec;
    GameObject[] Targets;
    /// <summary>
    /// Starting at 0.5 lets the first player shot come after about 0.1s at lvl 1 (cooldown 0.6s),
    /// and the first enemy shot after about 1.0s.
    /// </summary>
    float ShootTime = 0.5f;
    bool CanShoot = true;
    float lvl = 1;
    void Start()
    {
        if (tag == "Player")
        {
            // Expects the health slider as child 0 of the fourth child.
            Healthbar = transform.GetChild(3).GetChild(0).GetComponent<Slider>();
        }
        Sec = GameObject.Find("EventSystem").GetComponent<Security>();
        ESpawn = GameObject.Find("EnemySpawner").GetComponent<EnemySpawner>();
        TargetTag = tag == "Player" ? "Enemy" : "Player";
        // Only player objects get Gun, and only the player branch of Shooting uses it.
        if (TargetTag == "Enemy") { Gun = transform.GetChild(0); }
        if (gameObject.name == "Blue(Clone)")
        {
            Health = 100;
        }
        else if (gameObject.name == "Green(Clone)")
        {
            Health = 200;
        }
        else if (gameObject.name == "Red(Clone)")
        {
            Health = 400;
        }
        else
        {
            Health = 100;
        }
        // Keeps the starting health, so a Red enemy killed by a bullet adds 400/2 = 200 to the
        // score.
        NomHealth = Health;
    }
    private void Update()
    {
        if (tag == "Player")
        {
            LvlUp();
        }
    }
    void FixedUpdate()
    {
        if (tag == "Player")
        {
            // A full bar is 100 health, and the level-up also resets health to 100.
            Healthbar.value = Health / 100f;
        }
        if(Health < 1) { Destroy(gameObject); }
        ShootTime += Time.fixedDeltaTime;
        if (CurTarget == null) { FindTarget(); }
        if (tag == "Player")
        {
            // Example: lvl 1 gives a 0.6s cooldown, and after one upgrade lvl 1.8 gives 0.6/1.8 ≈
            // 0.33s.
            CanShoot = ShootTime > 0.6f/lvl;
        }
        else
        {
            CanShoot = ShootTime > 1.5f;
        }
        if (CanShoot && CurTarget != null) { Shooting(); }
    }
    void FindTarget()
    {
        if (tag == "Player")
        {
            if (ESpawn.EnemyList.Count != 0)
            {
                // Takes the first enemy in spawner-list order that is within 10 units.
                for (int i = 0; i < ESpawn.EnemyList.Count; i++)
                {
                    if (Vector3.Distance(ESpawn.EnemyList[i].transform.position, transform.position) < 10)
                    {
                        CurTarget = ESpawn.EnemyList[i].transform;
                        break;
                    }
                }
            }
        }
        else
        {
            Targets = GameObject.FindGameObjectsWithTag("Player");
            if (Targets != null)
            {
                // With no break, the last player in range, in array order, becomes the target.
                for (int i = 0; i < Targets.Length; i++)
                {
                    if (Vector3.Distance(transform.position, Targets[i].transform.position) < 10)
                    {
                        CurTarget = Targets[i].transform;
                    }
                }
            }
        }
    }
    void Shooting()
    {
        if (tag == "Player")
        {
            Vector3 TargetPoint = (CurTarget.position - transform.position).normalized;
            Gun.localRotation = Quaternion.FromToRotation(transform.up, TargetPoint);
            RaycastHit hit;
            // If the ray meets another tag first, the search reruns instead of firing. If the ray
            // hits nothing, no shot is made and ShootTime keeps growing.
            if (Physics.Raycast(transform.position, CurTarget.position - transform.position, out hit))
            {
                if (hit.collider.tag == TargetTag)
                {
                    Instantiate(Bullet, transform.position + TargetPoint, Gun.rotation);
                    ShootTime = 0;
                }
                else
                {
                    FindTarget();
                    return;
                }
            }

        }
        else
        {
            Vector3 TargetPoint = (CurTarget.position - transform.position).normalized;
            // The turn toward the target is combined with the enemy's current rotation. The player
            // branch instead sets Gun's local rotation and fires with Gun's world rotation.
            Quaternion Curquat = Quaternion.FromToRotation(transform.up, TargetPoint) * transform.rotation;
            RaycastHit hit;
            if (Physics.Raycast(transform.position, CurTarget.position - transform.position, out hit))
            {
                if (hit.collider.tag == TargetTag)
                {
                    Instantiate(Bullet, transform.position + TargetPoint, Curquat);
                    ShootTime = 0;
                }
                else
                {
                    FindTarget();
                    return;
                }
            }
        }

    }
    void LvlUp()
    {
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && Sec.Score >= 500)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit) && hit.collider.gameObject == gameObject)
            {
                if(Sec.UpgradeNotif.activeSelf)
                {
                    Sec.UpgradeNotif.SetActive(false);
                }
                // Each upgrade costs 500 score, adds 0.8 to lvl, and restores health to 100.
                lvl += 0.8f;
                Health = 100;
                Sec.Score -= 500;
            }
        }
    }
    private void OnDestroy()
    {
        if (tag == "Enemy")
        {
            if (CauseOfDeath == "Bullet") { Sec.Score += NomHealth/2; }
            for(int i = 0; i < ESpawn.EnemyList.Count; i++)
            {
                if(ESpawn.EnemyList[i] == gameObject)
                {
                    ESpawn.EnemyList.RemoveAt(i);
                }
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        // Stored before any Destroy call so that OnDestroy can read it.
        CauseOfDeath = other.tag;
        if(other.tag == "Planet")
        {
            Destroy(gameObject);
        }
        else if(other.tag == "Bullet")
        {
            if (tag == "Enemy")
            {
                // Example: Blue at 100 dies on the third hit (100, 60, 20, -20), Green at 200 on
                // the fifth, and Red at 400 on the tenth (reaching 0).
                Health -= 40;
            }
        }
        else
        {
            // This unbraced if covers only the next if, so Red enemies survive touching a player,
            // while the EnemyBullet check below runs for every name.
            if(name != "Red(Clone)")
            if (other.tag == "Player")
            {
                Destroy(gameObject);
            }
            if (tag == "Player")
            {
                if (other.tag == "EnemyBullet")
                {
                    // A player at 100 health survives six hits (down to 10) and dies on the
                    // seventh (-5).
                    Health -= 15;
                }
            }
        }
    }
}
