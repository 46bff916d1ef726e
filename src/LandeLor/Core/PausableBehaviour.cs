/*
 * Base for behaviours that stop their frame work while paused: Unity's Awake, Start and Update
 * forward to abstract hooks, and Update calls PausableInPause instead of PausableUpdate when the
 * shared static flag or the subclass's IsPause returns true.
 */
using UnityEngine;

namespace LandeLor.Core
{
    public abstract class PausableBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Static, so setting it pauses every subclass instance at once.
        /// </summary>
        public static bool isPause = false;

        void Awake()
        {
            PausableAwake();
        }

        void Start()
        {
            PausableStart();
        }

        void Update()
        {
            if (isPause)
            {
                PausableInPause();
                return;
            }

            if (IsPause())
            {
                PausableInPause();
                return;
            }

            PausableUpdate();
        }

        protected abstract void PausableAwake();

        protected abstract void PausableStart();

        protected abstract void PausableUpdate();

        protected abstract void PausableInPause();

        protected virtual bool IsPause()
        {
            return false;
        }
    }
}
