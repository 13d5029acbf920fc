using System;

namespace WelbeVel.Cloud
{
	/// <summary>
	/// The supported data types by the cloud.
	/// </summary>
	public enum DataType
	{
		/// <summary>
		/// ByteArray is 0 and the default, and Boolean is 5.
		/// </summary>
		ByteArray,
		Object,
		Float,
		Int,
		String,
		Boolean
	}
}
