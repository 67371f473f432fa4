/*
 * Spawns enemy waves round Planet as a coroutine. Each wave waits until EnemyList is empty before
 * the next, spawning stops once Planet.Health falls below 1, and Won is shown only if the planet
 * survives every wave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public List<GameObject> EnemyList = new List<GameObject>();
    public GameObject Blue;
    public GameObject Green;
    public GameObject Red;
    public int Waves = 3;
    public PlanetPrefs Planet;
    public GameObject Won;
    public IEnumerator Spawns()
    {
        GameObject[] Prefabs = { Blue, Green, Red };
        // Wave w: 3·w enemies, one a second, round the planet in the plane facing the camera.
        for (int w = 1; w <= Waves && Planet.Health >= 1; w++)
        {
            for (int i = 0; i < 3 * w && Planet.Health >= 1; i++)
            {
                Vector3 Pos = Planet.transform.position + Camera.main.transform.rotation * Quaternion.AngleAxis(360f * i / (3 * w), Vector3.forward) * Vector3.up * 20;
                // Prefabs cycle Blue, Green, Red, and the rotation turns each clone's up toward
                // the planet so MoveScript flies it inward.
                EnemyList.Add(Instantiate(Prefabs[i % Prefabs.Length], Pos, Quaternion.FromToRotation(Vector3.up, Planet.transform.position - Pos)));
                yield return new WaitForSeconds(1);
            }
            while (EnemyList.Count != 0)
            {
                yield return null;
            }
        }
        if (Planet.Health >= 1)
        {
            Won.SetActive(true);
        }
    }
}
