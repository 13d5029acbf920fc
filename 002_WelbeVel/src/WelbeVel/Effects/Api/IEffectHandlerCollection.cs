/*
 * Effect handlers keyed by int id. Add and Remove manage entries, the per-id methods play, pause
 * or stop one handler, and the All methods act on every entry. A debug flag can be given to
 * Instantiation or changed later with SetDebug.
 */
using UnityEngine;

namespace WelbeVel.Effects.Api
{
	public interface IEffectHandlerCollection
	{
		int Count { get; }

		void Instantiation();

		void Instantiation(bool debugState);

		void Add(int id, IEffectHandler effectHandler);

		void Remove(int id);

		void Clear();

		bool IsPlaying(int id);

		void Play(int id);

		void Play(int id, Vector3 position);

		void Play(int id, Vector3 position, Quaternion rotation);

		void Pause(int id);

		void Stop(int id);

		void PlayAll();

		void PauseAll();

		void StopAll();

		void SetDebug(bool debugState);
	}
}
