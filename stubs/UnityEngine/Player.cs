// Stand-in for the Unity engine: the player that loads and runs a scene. It holds the scene's
// objects, calls Awake, Start, OnDestroy and OnMouseUp, runs coroutines frame by frame, and does
// the host's part: plays the scene built so far, clicks, presses buttons and lists the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        private const BindingFlags k_Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        internal static int s_Frame;
        private static readonly List<MonoBehaviour> s_ToAwake = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_ToStart = new List<MonoBehaviour>();
        private static readonly List<Routine> s_Routines = new List<Routine>();
        private static bool s_Playing;

        private class Routine
        {
            public MonoBehaviour m_Owner;
            public IEnumerator m_Steps;
            public object m_Wait;
            public float m_WaitUntil;
        }

        /// <summary>
        /// Sets a field, private or serialized ones included, as a scene load does before Awake.
        /// </summary>
        public static void Set(Object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, k_Declared);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException("No field " + field + " on " + target.GetType());
        }

        /// <summary>
        /// Starts playing the scene built so far: Awake on every component, then Start.
        /// </summary>
        public static void Play()
        {
            s_Playing = true;
            foreach (MonoBehaviour behaviour in s_ToAwake.ToArray())
            {
                if (behaviour)
                {
                    Send(behaviour, "Awake");
                }
            }
            s_ToStart.AddRange(s_ToAwake);
            s_ToAwake.Clear();
            StartPending();
        }

        /// <summary>
        /// Runs the frames of the given seconds, 60 a second.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds * 60f); frames > 0; frames--)
            {
                s_Frame++;
                StartPending();
                Resume(false);
                Resume(true);
            }
        }

        /// <summary>
        /// A mouse click on a world object: OnMouseUp when it has an enabled collider.
        /// </summary>
        public static void Click(GameObject target)
        {
            Collider collider = target.GetComponent<Collider>();
            if (collider != null && collider.enabled)
            {
                foreach (MonoBehaviour behaviour in target.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    Send(behaviour, "OnMouseUp");
                }
            }
        }

        /// <summary>
        /// Presses the first button of that name that is shown and interactable; false if none is.
        /// </summary>
        public static bool Press(string name)
        {
            foreach (Button button in Object.FindObjectsOfType<Button>())
            {
                if (button.name == name && Shown(button.gameObject) && Pressable(button))
                {
                    button.onClick.Invoke();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// What the screen shows, in scene order: each visible text, and each visible button as
        /// [Name], marked when it can't be pressed.
        /// </summary>
        public static List<string> Screen()
        {
            List<string> lines = new List<string>();
            foreach (GameObject gameObject in InSceneOrder(null).Where(Shown))
            {
                foreach (Component component in gameObject.m_Components)
                {
                    Text text = component as Text;
                    Button button = component as Button;
                    if (text != null && text.enabled && text.alpha > 0f && text.text.Length > 0)
                    {
                        lines.Add(text.text);
                    }
                    if (button != null)
                    {
                        lines.Add("[" + gameObject.name + "]" + (Pressable(button) ? "" : " (greyed out)"));
                    }
                }
            }
            return lines;
        }

        /// <summary>
        /// Destroys everything and sets the time back to 0.
        /// </summary>
        public static void Unload()
        {
            foreach (GameObject gameObject in s_Objects.ToArray())
            {
                Destroy(gameObject);
            }
            s_ToAwake.Clear();
            s_ToStart.Clear();
            s_Routines.Clear();
            s_Playing = false;
            s_Frame = 0;
        }

        internal static void Added(Component component)
        {
            s_Components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour is null)
            {
                return;
            }

            if (s_Playing)
            {
                Send(behaviour, "Awake");
                s_ToStart.Add(behaviour);
            }
            else
            {
                s_ToAwake.Add(behaviour);
            }
        }

        internal static void Destroy(GameObject gameObject)
        {
            if (!gameObject)
            {
                return;
            }

            foreach (GameObject child in s_Objects.Where(other => other.transform.parent == gameObject.transform).ToArray())
            {
                Destroy(child);
            }
            foreach (MonoBehaviour behaviour in gameObject.m_Components.OfType<MonoBehaviour>())
            {
                Send(behaviour, "OnDestroy");
            }
            gameObject.m_Destroyed = true;
            foreach (Component component in gameObject.m_Components)
            {
                component.m_Destroyed = true;
                s_Components.Remove(component);
            }
            s_Objects.Remove(gameObject);
        }

        /// <summary>
        /// Calls a message method such as Awake, private ones included, as Unity does.
        /// </summary>
        internal static object Send(MonoBehaviour target, string message)
        {
            for (Type type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, k_Declared, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
            return null;
        }

        /// <summary>
        /// A coroutine runs to its first yield at once, then on from frame to frame.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { m_Owner = owner, m_Steps = steps };
            if (Step(routine))
            {
                s_Routines.Add(routine);
            }
        }

        /// <summary>
        /// A stopped coroutine loses its owner, so the next resume drops it.
        /// </summary>
        internal static void StopCoroutine(IEnumerator steps)
        {
            foreach (Routine routine in s_Routines.Where(routine => routine.m_Steps == steps))
            {
                routine.m_Owner = null;
            }
        }

        internal static bool AllGroupsAbove(Transform transform, Func<CanvasGroup, bool> test)
        {
            for (Transform above = transform; above != null; above = above.parent)
            {
                CanvasGroup group = above.GetComponent<CanvasGroup>();
                if (group != null && !test(group))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool Pressable(Button button)
        {
            return button.interactable && AllGroupsAbove(button.transform, group => group.interactable);
        }

        private static bool Shown(GameObject gameObject)
        {
            return gameObject.activeInHierarchy && AllGroupsAbove(gameObject.transform, group => group.alpha > 0f);
        }

        private static IEnumerable<GameObject> InSceneOrder(Transform parent)
        {
            foreach (GameObject gameObject in s_Objects.Where(other => other.transform.parent == parent).ToArray())
            {
                yield return gameObject;
                foreach (GameObject child in InSceneOrder(gameObject.transform))
                {
                    yield return child;
                }
            }
        }

        private static void StartPending()
        {
            while (s_ToStart.Count > 0)
            {
                MonoBehaviour behaviour = s_ToStart[0];
                s_ToStart.RemoveAt(0);
                if (behaviour)
                {
                    Send(behaviour, "Start");
                }
            }
        }

        private static bool Step(Routine routine)
        {
            if (!routine.m_Steps.MoveNext())
            {
                return false;
            }
            routine.m_Wait = routine.m_Steps.Current;
            WaitForSeconds wait = routine.m_Wait as WaitForSeconds;
            routine.m_WaitUntil = wait != null ? Time.time + wait.m_Seconds : 0f;
            return true;
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (Routine routine in s_Routines.ToArray())
            {
                if (!routine.m_Owner)
                {
                    s_Routines.Remove(routine);
                }
                else if ((routine.m_Wait is WaitForEndOfFrame) == endOfFrame && Time.time >= routine.m_WaitUntil && !Step(routine))
                {
                    s_Routines.Remove(routine);
                }
            }
        }
    }
}
