/*
 * Controls an effect that has the id given to Instantiation. Play uses the current placement, a
 * position, or a position and rotation, and CountAlive gives a live count.
 */
using UnityEngine;

namespace WelbeVel.Effects.Api
{
	public interface IEffectHandler
	{
		int ID { get; }

		bool IsPlaying { get; }

		int CountAlive { get; }

		void Instantiation(int id);

		void Play();

		void Play(Vector3 position);

		void Play(Vector3 position, Quaternion rotation);

		void Pause();

		void Stop();
	}
}
