/*
 * Gives each MonoBehaviour subclass T one shared instance. On first access it is found in the
 * scene, or else created under a persistent Boot object. Awake registers the first instance, and
 * DestroySelf clears it so a later access builds a new one.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T mInstance;
    public static T Instance {
        get {
            if (mInstance == null) {
                mInstance = FindObjectOfType(typeof(T)) as T;
                if (mInstance == null) {
                    GameObject go = new GameObject(typeof(T).Name);
                    mInstance = go.AddComponent<T>();

                    GameObject boot = GameObject.Find("Boot");
                    if (boot == null) {
                        boot = new GameObject("Boot");
                        DontDestroyOnLoad(boot);
                    }
                    if (boot != null) {
                        go.transform.parent = boot.transform;
                    }
                }
            }
            return mInstance;
        }
    }

    void Awake()
    {
        // A second copy's Awake keeps the existing instance but still runs its own Init.
        if (mInstance == null) mInstance = this as T;
        DontDestroyOnLoad(gameObject);
        Init();
    }

    public virtual void Init() 	{}

    public void  DestroySelf()
    {
        Dispose();
        mInstance = null;
        Destroy(gameObject);
    }

    public virtual void Dispose() {}
}
