/*
 * Keeps exactly one ImageSwitcher among its direct children in the switched state. On enable it
 * resets the group to the normal entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MainSwitcher : MonoBehaviour
{
    private List<ImageSwitcher> switchers;
    public ImageSwitcher normal;

    private void OnEnable()
    {
        if (switchers == null)
        {
            // Cached on the first enable; the check on p keeps only children that have an
            // ImageSwitcher.
            switchers = transform.Cast<Transform>().Select(p => p.GetComponent<ImageSwitcher>()).Where(p => p).ToList();
        }
        SwitchTo(normal);
    }

    public void SwitchTo(ImageSwitcher target)
    {
        switchers.ForEach(i => i.Default());
        // Throws if target is not one of the cached direct children.
        switchers.First(p => p == target).Switch();
    }

}
