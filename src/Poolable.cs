using UnityEngine;

/// <summary>
/// Base for objects PoolManager hands out again; resetPoolable puts one back to its fresh state.
/// </summary>
public class Poolable : MonoBehaviour
{
    public virtual void resetPoolable()
    {
    }
}
