using System.Collections.Generic;
using UnityEngine;

namespace Assets.Sandbox
{
    /// <summary>
    /// One section of the particles' route. Sections are linked by nextPaths, and a main organ
    /// section is where a particle stays until its next life step.
    /// </summary>
    public class OrganPath : MonoBehaviour
    {
        public BLINDED_AM_ME.Path_Comp path;
        public OrganType organ;
        public bool isMainOrgan;
        public List<OrganPath> nextPaths = new List<OrganPath>();

        /// <summary>
        /// The following paths that lead to the organ, directly or through later paths. Routes
        /// that come back through this path are not followed, so loops end and detours are left
        /// out. Empty when the organ cannot be reached.
        /// </summary>
        public List<OrganPath> AvailablePathsToOrgan(OrganType organ)
        {
            List<OrganPath> available = new List<OrganPath>();

            for (int i = 0; i < nextPaths.Count; i++)
            {
                if (nextPaths[i] != null
                    && nextPaths[i].LeadsToOrgan(organ, new HashSet<OrganPath> { this }))
                {
                    available.Add(nextPaths[i]);
                }
            }
            return available;
        }

        bool LeadsToOrgan(OrganType organ, HashSet<OrganPath> visited)
        {
            if (!visited.Add(this))
            {
                return false;
            }
            if (this.organ == organ)
            {
                return true;
            }
            for (int i = 0; i < nextPaths.Count; i++)
            {
                if (nextPaths[i] != null && nextPaths[i].LeadsToOrgan(organ, visited))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
