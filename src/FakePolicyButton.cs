/*
 * Empty component with no fields or methods; it only marks the object it is on.
 */
using UnityEngine;

public class FakePolicyButton : MonoBehaviour
{
    
}
