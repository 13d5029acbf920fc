/*
 * Defines the saved-game payload and the summary shown for each cloud save. SaveInfo holds
 * progress as a dictionary of DataInfo entries and serializes through SerializeHelper in both
 * directions, while SaveMeta is the plain record written as XML into a snapshot description.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using WelbeVel.Tools;
using WelbeVel.Serialize;

namespace WelbeVel.Cloud
{
	[Serializable]
	public class SaveInfo : CloneBaseObject, ISerializable
	{
		public long Count;
		public string DeviceIdentifier = string.Empty;
		public string UserId = string.Empty;
		/// <summary>
		/// Holds only the time of day at construction, not a full date.
		/// </summary>
		public TimeSpan LastUpdate = DateTime.Now.TimeOfDay;
		public TimeSpan TotalTimePlayed = default(TimeSpan);
		public Dictionary<string, DataInfo> Savedata = new Dictionary<string, DataInfo>();

		public SaveInfo()
		{

		}

		public SaveInfo(SerializationInfo info, StreamingContext context)
		{
			SerializeHelper.DeserializeObject(info, this);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			SerializeHelper.SerializeObject(info, this);
		}
	}

	[Serializable]
	public class SaveMeta
	{
		public string DeviceID;
		public string DeviceModelName;
		public string Name;
		public DateTime LastModifiedTimestamp;
		public TimeSpan TotalPlayedTime;
	}
}
