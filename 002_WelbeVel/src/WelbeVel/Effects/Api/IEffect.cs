/*
 * A playable effect exposing its GameObject, Transform and alive flag, with Play, Pause and Stop.
 */
using UnityEngine;

namespace WelbeVel.Effects.Api
{
	public interface IEffect
	{
		GameObject GameObject { get; }

		Transform Transform { get; }

		bool IsAlive { get; }

		void Play();

		void Pause();

		void Stop();
	}
}
