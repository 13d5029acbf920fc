// Stand-in for DOTween's path tweens (Transform.DOPath, SetLookAt): moves along waypoints at even speed, straight or on a Catmull-Rom curve.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        /// <summary>Moves from the current position through the waypoints; resolution is the curve samples per segment.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // The pathMode argument is never read in this stub, so turning towards the look-ahead
            // point always uses a full 3D Transform.LookAt; in DOTween the path mode decides how
            // that look-at orientation is worked out for 2D side-scroller and top-down paths.
            PathPlugin plugin = new PathPlugin(path, pathType, resolution);
            ValueTweener<Vector3> tweener = Values.Vector3(() => target.position, v =>
            {
                target.position = v;
                plugin.Orient(target);
            }, target.position, duration);
            tweener.shape = plugin.Evaluate;
            tweener.plugin = plugin;
            return Run(tweener, target);
        }
    }

    public static partial class TweenSettingsExtensions
    {
        /// <summary>A path tween turns its transform towards the point lookAhead (fraction of the path) further on.</summary>
        public static Tweener SetLookAt(this Tweener t, float lookAhead)
        {
            if (t is ValueTweener<Vector3> tweener && tweener.plugin is PathPlugin plugin)
            {
                plugin.lookAhead = lookAhead;
            }
            return t;
        }
    }

    internal sealed partial class ValueTweener<T>
    {
        /// <summary>Extra state of a special tween (a path).</summary>
        internal object plugin;
    }

    internal sealed class PathPlugin
    {
        private readonly Vector3[] _waypoints;
        private readonly PathType _type;
        private readonly int _resolution;
        private readonly List<Vector3> _points = new List<Vector3>();
        private readonly List<float> _lengths = new List<float>();
        private Vector3 _builtFrom;
        private float _fraction;
        internal float lookAhead;

        internal PathPlugin(Vector3[] waypoints, PathType type, int resolution)
        {
            _waypoints = waypoints ?? new Vector3[0];
            _type = type;
            _resolution = Math.Max(resolution, 1);
        }

        internal Vector3 Evaluate(Vector3 start, float fraction)
        {
            if (_points.Count == 0 || _builtFrom != start)
            {
                Build(start);
            }
            _fraction = fraction;
            return PointAt(fraction);
        }

        internal void Orient(Transform transform)
        {
            if (lookAhead <= 0f || _points.Count < 2)
            {
                return;
            }
            Vector3 ahead = PointAt(Mathf.Min(_fraction + lookAhead, 1f));
            if (_fraction + lookAhead > 1f)
            {
                // past the end: keep the direction of the last stretch
                ahead = transform.position + (_points[_points.Count - 1] - _points[_points.Count - 2]);
            }
            if (ahead != transform.position)
            {
                transform.LookAt(ahead);
            }
        }

        private void Build(Vector3 start)
        {
            _builtFrom = start;
            _points.Clear();
            _lengths.Clear();
            List<Vector3> nodes = new List<Vector3> { start };
            nodes.AddRange(_waypoints);
            if (_type == PathType.Linear || nodes.Count < 3)
            {
                _points.AddRange(nodes);
            }
            else
            {
                _points.Add(start);
                for (int i = 0; i < nodes.Count - 1; i++)
                {
                    Vector3 p0 = nodes[Math.Max(i - 1, 0)];
                    Vector3 p1 = nodes[i];
                    Vector3 p2 = nodes[i + 1];
                    Vector3 p3 = nodes[Math.Min(i + 2, nodes.Count - 1)];
                    for (int s = 1; s <= _resolution; s++)
                    {
                        float u = (float)s / _resolution;
                        _points.Add(0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u)));
                    }
                }
            }
            float total = 0f;
            _lengths.Add(0f);
            for (int i = 1; i < _points.Count; i++)
            {
                total += Vector3.Distance(_points[i - 1], _points[i]);
                _lengths.Add(total);
            }
        }

        /// <summary>The point at the given fraction of the path's length.</summary>
        private Vector3 PointAt(float fraction)
        {
            float total = _lengths[_lengths.Count - 1];
            if (_points.Count < 2 || total <= 0f)
            {
                return _points[_points.Count - 1];
            }
            float distance = Mathf.Clamp01(fraction) * total;
            int i = 1;
            while (i < _points.Count - 1 && _lengths[i] < distance)
            {
                i++;
            }
            float piece = _lengths[i] - _lengths[i - 1];
            float u = piece > 0f ? (distance - _lengths[i - 1]) / piece : 1f;
            return _points[i - 1] + (_points[i] - _points[i - 1]) * u;
        }
    }
}
