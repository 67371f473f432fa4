/*
 * Holds planet health, which each Enemy entering its trigger lowers by 10.
 */
using UnityEngine;

public class PlanetPrefs : MonoBehaviour
{
    public float Health = 100;
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Enemy")
        {
            Health -= 10;
        }
    }
}
