/*
 * Detects overlaps between round zones by polling. Every enabled zone sits in one static list
 * shared by all instances. Each zone's Update compares itself against that list and keeps its own
 * Collisions. A disabled zone leaves the list, so the others drop it on their next Update. Overlap
 * is symmetric, so two overlapping zones each report the other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MissionMap
{
    /// <summary>
    /// A round trigger zone on the sea map. Zones overlap when their centres are closer than the
    /// sum of their radii (measured flat, on X and Z). Collisions lists the zones overlapping this
    /// one; OnTriggerEnterEvent is raised when another zone comes in, and OnTriggerEmptyEvent when
    /// the last one leaves.
    /// </summary>
    public class TriggerObject : MonoBehaviour
    {
        public class TriggerCollision
        {
            public TriggerObject Trigger;

            public Transform Transform
            {
                get
                {
                    return Trigger != null ? Trigger.transform : null;
                }
            }
        }

        /// <summary>
        /// Shared by every zone. OnEnable and OnDisable keep it limited to the enabled ones.
        /// </summary>
        protected static readonly List<TriggerObject> _activeTriggers = new List<TriggerObject>();

        [SerializeField]
        protected float _radius = 0.5f;

        public Action OnTriggerEnterEvent;
        public Action OnTriggerEmptyEvent;

        public List<TriggerCollision> Collisions = new List<TriggerCollision>();

        /// <summary>
        /// True while no other zone overlaps this one.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return Collisions.Count == 0;
            }
        }

        public void SetRadius(float radius)
        {
            _radius = radius;
        }

        public void SetLayer(int layer)
        {
            gameObject.layer = layer;
        }

        protected virtual void OnEnable()
        {
            if (!_activeTriggers.Contains(this))
            {
                _activeTriggers.Add(this);
            }
        }

        /// <summary>
        /// The empty event is raised here at once, because Update no longer runs to notice the
        /// change.
        /// </summary>
        protected virtual void OnDisable()
        {
            _activeTriggers.Remove(this);
            bool hadCollisions = Collisions.Count > 0;
            Collisions.Clear();
            if (hadCollisions && OnTriggerEmptyEvent != null)
            {
                OnTriggerEmptyEvent();
            }
        }

        public bool Overlaps(TriggerObject other)
        {
            // Height is ignored. Radii 0.5 and 0.5 with centres 1 apart give 1 < 1, which is
            // false, so touching zones do not overlap.
            Vector3 offset = other.transform.position - transform.position;
            offset.y = 0f;
            float reach = _radius + other._radius;
            return offset.sqrMagnitude < reach * reach;
        }

        protected virtual void Update()
        {
            bool entered = false;

            // Walks backwards so that RemoveAt does not skip the entry after a removed one. Drops
            // zones that were destroyed, disabled or have moved apart.
            for (int i = Collisions.Count - 1; i >= 0; i--)
            {
                TriggerObject other = Collisions[i].Trigger;
                if (other == null || !_activeTriggers.Contains(other) || !Overlaps(other))
                {
                    Collisions.RemoveAt(i);
                }
            }
            // Taken before new zones are added. A zone that loses its last collision and gains
            // another in the same frame raises only the enter event.
            bool emptied = Collisions.Count == 0;

            for (int i = 0; i < _activeTriggers.Count; i++)
            {
                TriggerObject other = _activeTriggers[i];
                // Zones under the same root object never collide with each other.
                if (other == this || other == null || other.transform.root == transform.root)
                {
                    continue;
                }
                if (Overlaps(other) && Collisions.Find(c => c.Trigger == other) == null)
                {
                    Collisions.Add(new TriggerCollision { Trigger = other });
                    entered = true;
                }
            }

            if (entered)
            {
                if (OnTriggerEnterEvent != null)
                {
                    OnTriggerEnterEvent();
                }
            }
            else if (emptied && _hadCollisions && OnTriggerEmptyEvent != null)
            {
                OnTriggerEmptyEvent();
            }
            // Remembered for the next frame, so the empty event fires only on the frame the last
            // zone leaves.
            _hadCollisions = Collisions.Count > 0;
        }

        protected bool _hadCollisions;
    }
}
