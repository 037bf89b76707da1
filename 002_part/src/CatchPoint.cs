using UnityEngine;

// Marks the bone of a carcass that a hunter's hinge joint grabs (its Rigidbody is connected).
[System.Serializable]
public class CatchPoint : MonoBehaviour
{
}
