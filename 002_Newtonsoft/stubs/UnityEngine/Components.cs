// Plain stand-in for Unity's animation, audio, rendering and camera components and the Android bridge: they hold what the scripts set and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string state = "";

        // The state each trigger moves to, as the scene's animator controller names it.
        public readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();

        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
        }

        public void SetTrigger(string name)
        {
            string next;
            if (Transitions.TryGetValue(name, out next))
            {
                state = next;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, 1f);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public sealed class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();

        public int positionCount
        {
            get { return points.Count; }
            set
            {
                points.RemoveRange(Math.Min(value, points.Count), Math.Max(0, points.Count - value));
                points.AddRange(new Vector3[Math.Max(0, value - points.Count)]);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            points[index] = position;
        }
    }

    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        // World units per half screen height at the given depth.
        float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = Screen.height / 2f;
            Vector3 offset = (transform.right * ((position.x - Screen.width / 2f) / h) + transform.up * ((position.y - h) / h)) * HalfHeight(1f);
            return orthographic ? new Ray(transform.position + offset, transform.forward) : new Ray(transform.position, transform.forward + offset);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = Screen.height / 2f;
            float scale = h / HalfHeight(p.z);
            return new Vector3(Screen.width / 2f + p.x * scale, h + p.y * scale, p.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    // No Java on this host: classes are found, calls do nothing and return default.
    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return default(ReturnType);
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return default(ReturnType);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return default(FieldType);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }

    public delegate void AndroidJavaRunnable();
}
