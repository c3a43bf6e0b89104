using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Clears out temporary objects in the scene on wake, keeping the manager containers themselves.
/// </summary>
public class TempObjectContainers : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// These children survive destroy_objects. Only their contents are cleared.
    /// </summary>
    [SerializeField]
    private List<Transform> m_manager_containers;

    #endregion

    #region Methods

    public void destroy_objects()
    {
        // See if each of the children is a manager, protect those.
        foreach (Transform child in transform)
        {
            // Every direct child not listed as a manager is destroyed outright.
            if (m_manager_containers.Contains(child))
                continue;
            else
                GameHelper.destroy_object(child);
        }

        // Clear out all of the managers, but don't destroy them.
        foreach (Transform manager in m_manager_containers)
        {
            // Skipping this transform avoids wiping the managers kept by the first loop.
            if (manager == transform)
                continue;
            else
                GameHelper.destroy_children(manager);
        }
    }

    #endregion

    /// <summary>
    /// This runs on wake, so leftover scene objects are gone before other scripts' Start methods
    /// run.
    /// </summary>
    void Awake()
    {
        destroy_objects();
    }
}
// End of class: TempObjectContainers
