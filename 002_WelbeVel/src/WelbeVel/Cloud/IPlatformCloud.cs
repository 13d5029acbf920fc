using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Cloud
{
	/// <summary>
	/// Every operation reports its result through a callback rather than a return value, so results
	/// arrive later.
	/// </summary>
	public interface IPlatformCloud
	{
		/// <summary>
		/// Loads the specified cloud data.
		/// </summary>
		/// <param name="name">The name of the cloud data to load</param>
		/// <param name="dataLoaded">The method to callback on loaded</param>
		void Load(string name, Action<SaveInfo> dataLoaded);

		/// <summary>
		/// Saves the inputed cloud data.
		/// </summary>
		/// <param name="name">The data name</param>
		void Save(string name, SaveInfo savedData, Action<bool> dataSaved);

		/// <summary>
		/// Gets the specified cloud save names.
		/// </summary>
		void GetAvailableSaves(Action<List<SaveMeta>> availableSaves);

		/// <summary>
		/// Deletes the specified cloud data.
		/// </summary>
		/// <param name="name">The name of the cloud data to delete</param>
		void Delete(string name, Action<bool> dataDeleted);


		/// <summary>
		/// Takes a SaveMeta, the type GetAvailableSaves lists, and passes the save's bytes to
		/// callback.
		/// </summary>
		void OpenSavedGame(SaveMeta meta, Action<byte[]> callback);
	}
}
