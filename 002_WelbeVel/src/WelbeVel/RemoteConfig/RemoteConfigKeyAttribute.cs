/*
 * Marker PropertyAttribute with no members, tagging remote-config key fields.
 */
using UnityEngine;

namespace WelbeVel.RemoteConfig
{
    public class RemoteConfigKeyAttribute : PropertyAttribute
    {

    }
}
