/*
 * Holds three integer-keyed sprite dictionaries that GameManager copies in Initialize.
 */
using System.Collections.Generic;
using UnityEngine;

    public class Data : MonoBehaviour
    {
        public Dictionary<int, Sprite> CurrentSprites;

        public Dictionary<int, Sprite> FloorSprites;

        public Dictionary<int, Sprite> MarkedSprites;
    }
