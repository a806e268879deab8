/*
 * Placement for one duplicate of a child object: a name, an optional other child path to attach
 * to, a position, and a rotation and a scale that each sit next to an override flag.
 */
using UnityEngine;

namespace ExtraSettings.ConfigFiles
{
    public class DuplicatedChildObject
    {
        public DuplicatedChildObject()
        {
            name = "";
            UseOtherAlign = false;
            ChildPathToAttachTo = "";
            DuplicatedChildPosition = new Vector3(0, 0, 0);
            overrideRotation = false;
            DuplicatedChildRotation = new Vector3(0, 0, 0);
            overrideScale = false;
            // Every default is an empty string, false or a zero vector, including the scale.
            DuplicatedChildScale = new Vector3(0, 0, 0);
        }
        public string name { get; set; }
        public bool UseOtherAlign { get; set; }
        public string ChildPathToAttachTo { get; set; }
        public Vector3 DuplicatedChildPosition { get; set; }
        public bool overrideRotation { get; set; }
        public Vector3 DuplicatedChildRotation { get; set; }
        public bool overrideScale { get; set; }
        public Vector3 DuplicatedChildScale { get; set; }
    }
}
