/*
 * Keeps a Cinemachine target group filled with scene objects carrying any component type listed in
 * TargetTypeInfo. On enable it scans the scene and writes the full list into the group;
 * afterwards, player and enemy registration events add single transforms. m_targets is the working
 * list, copied whole into the group's array each time, so Awake must run first to create it.
 */
using UnityEngine;
using System;
using WelbeVel.Tools;
using System.Collections.Generic;
using Cinemachine;

namespace WelbeVel
{
	namespace Cinematic
	{
		public class CinematicGroupTargets : MonoBehaviour
		{
			/// <summary>
			/// Default class to track name
			/// Derived classes as in, Ship must provide System.Type
			/// </summary>
			[System.Serializable]
	    	public class TargetInfo
			{
				[SerializeField, TypePopup (typeof (Ship))]
				protected string m_Target;
				[Tooltip ("The radius of the target, used for calculating the bounding box.  Cannot be negative")]
				public float radius;
				[Tooltip ("How much weight to give the target when averaging.  Cannot be negative")]
				public float weight = 1;

				public System.Type GetTargetType ()
				{
					// m_Target holds a type name; Type.GetType returns null if it cannot be
					// resolved.
					return System.Type.GetType (m_Target);
				}

				public CinemachineTargetGroup.Target GetTarget (Transform trans)
				{
					return new CinemachineTargetGroup.Target
					{
						target = trans,
						weight = this.weight,
						radius = this.radius
					};
				}
			}

			public TargetInfo[] TargetTypeInfo;
			public bool ClearCurrentTarget;
			protected CinemachineTargetGroup m_cinemachineTargetGroup;
			protected List<CinemachineTargetGroup.Target> m_targets;

			protected virtual void Awake ()
			{
				m_cinemachineTargetGroup = GetComponent<CinemachineTargetGroup> ();
				// Either discard the group's targets set in the editor or keep them as the
				// starting list.
				if (ClearCurrentTarget)
				{
					m_targets = new List<CinemachineTargetGroup.Target>();	
				}
				else
				{
					m_targets = new List<CinemachineTargetGroup.Target> (m_cinemachineTargetGroup.m_Targets);
				}
			}

			protected virtual void OnEnable ()
			{
				EventManager.OnRegisterPlayer += OnRegisterPlayer;
				EventManager.OnRegisterEnemy += OnRegisterEnemy;
				SetTargets ();
			}

			protected virtual void OnDisable ()
			{
				EventManager.OnRegisterPlayer -= OnRegisterPlayer;
				EventManager.OnRegisterEnemy -= OnRegisterEnemy;
			}

			protected virtual void OnRegisterPlayer (Transform trans)
			{
				SetTarget (trans);
			}

			protected virtual void OnRegisterEnemy (Transform trans)
			{
				SetTarget (trans);
			}

			protected void SetTarget (Transform trans)
			{
				bool setTarget = false;
				// The first matching entry wins, so its weight and radius are used even if later
				// entries match too.
				foreach (var targetType in TargetTypeInfo)
				{
					if (trans.GetComponent (targetType.GetTargetType ()) != null)
					{
						m_targets.Add (targetType.GetTarget (trans));
						setTarget = true;
						break;
					}
				}
				// The group's array is rewritten only when a match was found and the transform is
				// not already in it.
				if (setTarget && Array.FindLastIndex (m_cinemachineTargetGroup.m_Targets, (CinemachineTargetGroup.Target a) => { return a.target == trans; }) == -1)
				{
					m_cinemachineTargetGroup.m_Targets = m_targets.ToArray();
				}
			}

			/// <summary>
			/// Finds appropriate objects and registers them with the target group.
			/// There is a valid list of typeInfo, and we need to find objects of that
			/// type and setup.
			/// </summary>
			protected virtual void SetTargets ()
			{
				foreach (TargetInfo type in TargetTypeInfo)
				{
					UnityEngine.Object[] targetable = FindObjectsOfType (type.GetTargetType ());
					foreach (UnityEngine.Object target in targetable)
					{
						// Found objects that are not MonoBehaviours are skipped, as are transforms
						// already listed, so re-enabling does not duplicate targets.
						MonoBehaviour mono = target as MonoBehaviour;
						if (mono != null && m_targets.FindIndex ((CinemachineTargetGroup.Target a) => { return a.target == mono.transform; }) == -1)
						{
							m_targets.Add (type.GetTarget (mono.transform));
						}
					}
				}
				// With ClearCurrentTarget set and no matches, this empties the group.
				m_cinemachineTargetGroup.m_Targets = m_targets.ToArray ();
			}
		}
	}
}
