/*
 * Tags a touch collider with an id and the brick it represents.
 */
using UnityEngine;
public class TouchColliderScript : MonoBehaviour
{
    public int id;
    public BrickData brick;
}
