/*
 * Moves the object along its up axis at Speed and destroys it after LifeTime seconds, unless
 * LifeTime is 0.
 */
using UnityEngine;

public class MoveScript : MonoBehaviour
{
    public float Speed;
    public float LifeTime;
    float Age;
    void FixedUpdate()
    {
        transform.position += transform.up * Speed * Time.fixedDeltaTime;
        Age += Time.fixedDeltaTime;
        if (LifeTime > 0 && Age > LifeTime)
        {
            Destroy(gameObject);
        }
    }
}
