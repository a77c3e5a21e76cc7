// Stand-in for the Unity engine: objects, components and what a renderer or speaker would show.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        /// <summary>The object's own switch. It counts only while every parent is on too.</summary>
        public bool active = true;
        public readonly Transform transform;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<MonoBehaviour> scripts => components.OfType<MonoBehaviour>();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour script)
                Engine.scripts.Add(script);
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    /// <summary>A parent moves its children; its rotation and scale are not passed on.</summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public void LookAt(Vector3 target) => rotation = Quaternion.Facing(target - position);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    /// <summary>A box around the object's position.</summary>
    public class BoxCollider : Component
    {
        /// <summary>The box's size; where it is left at zero, the object's scale.</summary>
        public Vector3 size;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Material
    {
        public string name;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public Vector3[] positions => (Vector3[])points.Clone();

        /// <summary>Points kept keep their place; new ones start at zero.</summary>
        public void SetVertexCount(int count) => Array.Resize(ref points, count);
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = new Color(1, 1, 1);
    }

    /// <summary>Shows its effect as one line: its name and where it goes off.</summary>
    public class ParticleSystem : Component
    {
        public void Play() => Console.WriteLine($"particles {name} at {transform.position}");
    }

    public class AudioClip
    {
        public string name;
    }

    /// <summary>Sounds as one line: the clip's name and its pan.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float panStereo;

        public void Play() => Console.WriteLine(FormattableString.Invariant($"sound {clip.name} pan {panStereo:F2}"));
    }
}
