using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the agent (customer) prefabs and makes live copies of them by name.
/// </summary>
[AddComponentMenu("")]
public class AIAgentStorage : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> agents = new List<GameObject>();

    /// <summary>
    /// Names of the stored prefabs the predicate accepts.
    /// </summary>
    public List<string> ListMatchingAgents(Func<string, bool> predicate)
    {
        return agents.Where(x => x != null).Select(x => x.name).Where(predicate).ToList();
    }

    /// <summary>
    /// A live copy of the prefab of that name (named like it), or null if none is stored.
    /// </summary>
    public GameObject InstantiateAgent(string agentName)
    {
        GameObject prefab = agents.FirstOrDefault(x => x != null && x.name == agentName);
        if (prefab == null)
        {
            Debug.LogError("No agent prefab named " + agentName);
            return null;
        }
        GameObject agent = Instantiate(prefab);
        agent.name = prefab.name;
        return agent;
    }
}
