/*
 * Holds the order area types set on this scene object.
 */
using UnityEngine;

public class AreaComponent : MonoBehaviour
{
    public OrderAreaType[] OrderAreas;
}
