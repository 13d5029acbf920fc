/*
 * Declares a data-free marker attribute that can only be applied to methods.
 */
using UnityEngine;

namespace DaldeRio.Networking
{
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class RPCMethod : PropertyAttribute
    {
        public RPCMethod()
        {
        }
    }
}
