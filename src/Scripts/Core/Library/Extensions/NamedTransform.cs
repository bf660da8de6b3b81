using UnityEngine;

/// <summary>
/// Every GameObject already has a Transform; the attribute only states the dependency.
/// </summary>
[RequireComponent(typeof(Transform))] // Guarantee that a transform exists for this component
public class NamedTransform : MonoBehaviour
{
    // -- PUBLIC-PRIVATE PROPERTIES -- //
    public string Name
    {
        get { return m_name; }
    }

    /// <summary>
    /// A serialized flag set in the inspector and read-only from code.
    /// </summary>
    public bool AddToRandomTransformList
    {
        get { return m_add_to_random_transform_list; }
    }

    // -- PUBLIC PROPERTIES -- //
    public Transform Transform
    {
        get
        {
            // Looks up the transform once and reuses it afterwards. The Unity null check also
            // covers a destroyed cached reference.
            if( m_cached_transform == null )
            {
                m_cached_transform = transform;
            }
            
            return m_cached_transform;
        }
    }

    // -- PRIVATE PROPERTIES -- //

    // -- SERIALIZED PROPERTIES -- //
    [SerializeField]
    private string m_name = string.Empty;

    [SerializeField]
    private bool m_add_to_random_transform_list = false;

    // -- CACHED COMPONENTS -- //
    private Transform m_cached_transform = null;
    
    // -- NON-SERIALIZED -- //

    // -- PUBLIC-PRIVATE METHODS -- //

    // -- PUBLIC METHODS -- //

    // -- PRIVATE METHODS -- //
}
