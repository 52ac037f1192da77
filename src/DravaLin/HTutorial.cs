/*
 * Holds the tutorial flag that HTutorialData sets after a successful wake-up request.
 */
using UnityEngine;

namespace DravaLin
{
    public class HTutorial
    {
        public bool finishedSt12;
    }
}
