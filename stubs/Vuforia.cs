// Stand-in for the Vuforia AR SDK and the phone's camera: only the members that the scripts and the example host call.
// The host holds an image target or a camera image up to the camera for one frame.
using System;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaBehaviour : MonoBehaviour
    {
        public static VuforiaBehaviour Instance;
        private Action mStarted;
        private Action<bool> mPaused;

        public VuforiaBehaviour()
        {
            Instance = this;
        }

        public void RegisterVuforiaStartedCallback(Action callback)
        {
            mStarted += callback;
        }

        public void RegisterOnPauseCallback(Action<bool> callback)
        {
            mPaused += callback;
        }

        private void Start()
        {
            mStarted?.Invoke();
        }

        public void OnApplicationPause(bool pause)
        {
            mPaused?.Invoke(pause);
        }
    }

    public class Image
    {
        public byte[] Pixels;
        public int Width;
        public int Height;
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }

        public static readonly CameraDevice Instance = new CameraDevice();

        // What the camera sees in this frame: the name of an image target, and the image in RGBA pixels.
        public string TargetInView;
        public Image CameraImage;

        public bool SetFocusMode(FocusMode mode)
        {
            Debug.Log("Focus mode " + mode);
            return true;
        }

        public Image GetCameraImage()
        {
            return CameraImage;
        }
    }

    public class ObjectTracker
    {
        public static readonly ObjectTracker Instance = new ObjectTracker();
        private bool mActive;

        public bool Start()
        {
            mActive = true;
            return true;
        }

        public void Stop()
        {
            mActive = false;
        }

        // The image target recognised in this frame, or null while the tracker is stopped.
        public string TrackedTarget
        {
            get { return mActive ? CameraDevice.Instance.TargetInView : null; }
        }
    }
}
