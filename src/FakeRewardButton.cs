/*
 * Empty component; CopyFakeRewardActive checks whether one exists to decide its own visibility.
 */
using UnityEngine;

public class FakeRewardButton : MonoBehaviour
{
    
}
