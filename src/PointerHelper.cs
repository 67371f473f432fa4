/*
 * An empty component; CameraMoves hides its object on a camera drag.
 */
using UnityEngine;

public class PointerHelper : MonoBehaviour
{
}
