/// <summary>
/// Lazily creates one shared T with its parameterless constructor on first access and calls Init on
/// it; Release drops the reference so the next access builds a fresh instance.
/// </summary>
public abstract class Singleton<T>	where T : class, new()
{
    private static T m_instance;

    public static T instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new T();
                if (m_instance != null)
                {
                    (m_instance as Singleton<T>).Init();
                }
            }
            return m_instance;
        }
    }

    public static void Release()
    {
        if (m_instance != null)
        {
            m_instance = null;
        }
    }

    public abstract void Dispose();

    public virtual void Init() { }
}
