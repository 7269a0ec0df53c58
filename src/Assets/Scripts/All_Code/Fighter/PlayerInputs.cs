/*
 * An empty component that Content adds to every fighter root.
 */
using UnityEngine;

public class PlayerInputs : MonoBehaviour
{
}
