/*
 * Ad source type that only passes its parent behaviour to the base.
 */
using UnityEngine;

namespace Adman
{
    public class DalrarelJsonSource : AdmanSource
    {
        private static readonly string Tag = "DalrarelJsonSource";

        public DalrarelJsonSource(MonoBehaviour parent) : base(parent)
        {
        }
    }
}
