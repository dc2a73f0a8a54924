// Stand-in for the Unity engine's objects, messages, coroutines and physics; Engine runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// The clone gets no Awake here, unlike Unity, which awakes an active clone's scripts during
    /// Instantiate; until a later SetActive wakes them, Start and Update skip the clone's scripts.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Transform parent = null)
    {
        GameObject clone = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
        clone.transform.position = original.transform.position;
        clone.transform.localScale = original.transform.localScale;
        clone.transform.SetParent(parent);
        foreach (Component component in original.components.Skip(1))
        {
            Component copy = (Component)component.MemberwiseClone();
            copy.gameObject = clone;
            clone.components.Add(copy);
        }
        foreach (Transform child in original.transform.children)
        {
            Instantiate(child.gameObject, clone.transform);
        }
        return clone;
    }

    /// <summary>
    /// The object leaves the scene at once, unlike Unity, which destroys at the end of the frame;
    /// no OnDisable or OnDestroy is sent.
    /// </summary>
    public static void Destroy(GameObject obj)
    {
        if (obj == null) return;
        obj.transform.SetParent(null);
        Engine.Remove(obj);
    }

    public static T[] FindObjectsOfType<T>() where T : Component
    {
        // Only the first T on each object is returned, unlike Unity, which returns every matching
        // component.
        return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();
    }
}

public class GameObject : Object
{
    public string tag;
    public bool activeSelf = true;
    public Transform transform;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

    public bool CompareTag(string tag)
    {
        return this.tag == tag;
    }

    public void SetActive(bool value)
    {
        activeSelf = value;
        // Activation sends Awake to scripts not yet woken but never sends OnEnable or OnDisable,
        // which Unity sends.
        Engine.Wake(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>()
    {
        return components.OfType<T>().FirstOrDefault();
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>()
    {
        return gameObject.GetComponent<T>();
    }
}

public class Transform : Component
{
    /// <summary>
    /// position is kept on its own, so moving a parent leaves its children where they were, unlike
    /// Unity's world position.
    /// </summary>
    public Vector3 position, eulerAngles, localScale = new Vector3(1, 1, 1);
    internal List<Transform> children = new List<Transform>();
    public Transform parent { get; private set; }

    public void SetParent(Transform value)
    {
        parent?.children.Remove(this);
        parent = value;
        value?.children.Add(this);
    }

    public int childCount { get { return children.Count; } }

    public Transform GetChild(int index)
    {
        return children[index];
    }
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    public void StartCoroutine(IEnumerator routine)
    {
        Engine.StartRoutine(this, null, routine);
    }

    public void StartCoroutine(string methodName)
    {
        Engine.StartRoutine(this, methodName, (IEnumerator)Engine.Send(this, methodName));
    }

    public void StopCoroutine(string methodName)
    {
        Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
    }
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool isKinematic;

    // Mass 1, default force mode: the force acts for one fixed step.
    public void AddForce(Vector3 force)
    {
        if (!isKinematic) velocity += force * Time.fixedDeltaTime;
    }
}

public class MeshRenderer : Component
{
    public Material sharedMaterial;
    bool ownMaterial;

    // The first read gives this renderer its own copy; the shared material stays as it was.
    public Material material
    {
        get
        {
            if (!ownMaterial) sharedMaterial = new Material { color = sharedMaterial.color };
            ownMaterial = true;
            return sharedMaterial;
        }
    }
}

public class Material : Object
{
    public Color color;
}

// Orthographic, looking along +Z, on a screen of 800 x 600 pixels, 100 to a world unit.
public class Camera : Component
{
    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        return transform.position + new Vector3((position.x - 400) / 100, (position.y - 300) / 100, position.z);
    }
}

public class Collision
{
    public GameObject gameObject;
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public static class Engine
{
    internal record Routine(MonoBehaviour owner, string name, IEnumerator body) { public float wakeAt; }

    const float Drag = 1;
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<Routine> routines = new List<Routine>();
    static HashSet<(Rigidbody, Rigidbody)> contacts = new HashSet<(Rigidbody, Rigidbody)>();
    static int frames;

    public static void Reset()
    {
        objects.Clear();
        routines.Clear();
        frames = 0;
        Input.SetMouse(0, 0, false);
    }

    // Awakes the whole active scene, before any Start.
    public static void Load()
    {
        foreach (GameObject gameObject in objects.ToList())
        {
            Wake(gameObject);
        }
    }

    public static void Frame()
    {
        Time.time = ++frames * Time.fixedDeltaTime;
        Call("FixedUpdate");
        Step();
        Call("Update");
        foreach (Routine routine in routines.ToList())
        {
            if (routines.Contains(routine) && routine.wakeAt <= Time.time + 0.001f) Resume(routine);
        }
        Input.EndFrame();
    }

    internal static void Wake(GameObject gameObject)
    {
        if (!gameObject.activeInHierarchy) return;
        foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
        {
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }
        foreach (Transform child in gameObject.transform.children)
        {
            Wake(child.gameObject);
        }
    }

    internal static void Remove(GameObject gameObject)
    {
        objects.Remove(gameObject);
        routines.RemoveAll(r => r.owner.gameObject == gameObject);
        foreach (Transform child in gameObject.transform.children)
        {
            Remove(child.gameObject);
        }
    }

    internal static object Send(object target, string method, params object[] args)
    {
        MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return info?.Invoke(target, args);
    }

    static void Call(string method)
    {
        foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
        {
            if (!behaviour.awoken || !objects.Contains(behaviour.gameObject) || !behaviour.gameObject.activeInHierarchy) continue;
            if (!behaviour.started) Send(behaviour, "Start");
            behaviour.started = true;
            Send(behaviour, method);
        }
    }

    internal static void StartRoutine(MonoBehaviour owner, string name, IEnumerator body)
    {
        Routine routine = new Routine(owner, name, body);
        routines.Add(routine);
        Resume(routine);
    }

    static void Resume(Routine routine)
    {
        if (!routine.body.MoveNext())
        {
            routines.Remove(routine);
            return;
        }
        // Each yield must be a WaitForSeconds here, unlike Unity, which also accepts null and
        // other yield values.
        routine.wakeAt = Time.time + ((WaitForSeconds)routine.body.Current).seconds;
    }

    // Each fixed step, free spheres (diameter localScale.x) move flat and slow under a linear drag.
    static void Step()
    {
        Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
        foreach (Rigidbody body in bodies.Where(b => !b.isKinematic))
        {
            body.transform.position += body.velocity * Time.fixedDeltaTime;
            body.velocity = body.velocity * (1 - Drag * Time.fixedDeltaTime);
        }
        for (int i = 0; i < bodies.Length; i++)
        {
            for (int j = i + 1; j < bodies.Length; j++)
            {
                Touch(bodies[i], bodies[j]);
            }
        }
    }

    // Overlapping spheres are pushed apart and bounce off; a kinematic one stays put.
    static void Touch(Rigidbody a, Rigidbody b)
    {
        Vector3 between = b.transform.position - a.transform.position;
        float overlap = (a.transform.localScale.x + b.transform.localScale.x) / 2 - between.magnitude;
        float freeA = a.isKinematic ? 0 : 1, freeB = b.isKinematic ? 0 : 1;
        if (overlap < -0.001f || freeA + freeB == 0)
        {
            contacts.Remove((a, b));
            return;
        }
        Vector3 normal = between.normalized, relative = a.velocity - b.velocity;
        Vector3 push = normal * (Math.Max(overlap, 0) / (freeA + freeB));
        a.transform.position -= push * freeA;
        b.transform.position += push * freeB;
        float closing = (relative.x * normal.x + relative.y * normal.y + relative.z * normal.z) * 2 / (freeA + freeB);
        if (closing > 0)
        {
            a.velocity -= normal * (closing * freeA);
            b.velocity += normal * (closing * freeB);
        }
        if (!contacts.Add((a, b))) return;
        foreach ((Rigidbody self, Rigidbody other) in new[] { (a, b), (b, a) })
        {
            foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
            }
        }
    }
}
