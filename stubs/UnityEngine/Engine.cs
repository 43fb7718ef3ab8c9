// Stand-in for the Unity engine: maths, time, log, yield instructions and the plain components
// (camera, audio source, canvas group, collider) that the game's scripts use.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            if (distance <= maxDistanceDelta || distance == 0f)
            {
                return target;
            }
            return current + toTarget * (maxDistanceDelta / distance);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public static Quaternion identity
        {
            get { return new Quaternion { w = 1f }; }
        }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// From min up to but not including max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return s_Random.Next(min, max);
        }
    }

    /// <summary>
    /// Player runs 60 frames a second.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// This is always 1/60 here, while Unity gives the measured length of each frame.
        /// </summary>
        public static float deltaTime
        {
            get { return 1f / 60f; }
        }

        public static float time
        {
            get { return Player.s_Frame / 60f; }
        }
    }

    /// <summary>
    /// Unity writes its log apart from the screen: here to standard error.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first camera in the scene.
        /// </summary>
        public static Camera main
        {
            get
            {
                // This returns the first camera of any tag, while Unity's Camera.main looks for an
                // enabled camera tagged MainCamera.
                Camera[] cameras = FindObjectsOfType<Camera>();
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        public float orthographicSize { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// This only sets isPlaying, while Unity also plays the clip.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Collider : Behaviour
    {
    }
}
