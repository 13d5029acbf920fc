/*
 * Byte codes that tag network message kinds. Gameplay events use 25–37, RPCCALL is 50, object
 * spawn, destroy and RPC use 100–102, the objective update is 150, and session and timer control
 * use 199–207. No two constants share a value, so one byte tells them apart.
 */
namespace DaldeRio.Networking
{
	/// <summary>
	/// Constants for message-related keys.
	/// </summary>
	public static class MessageConstants
	{
		public const byte SYNCTRANSFORM = 25;

		public const byte FIRECOMMAND = 26;

		public const byte FIRECOMMANDDEBUG = 27;

		public const byte RECEIVEDPAWNPOSITION = 28;

		public const byte SCORESUPDATE = 29;

		public const byte PICKUP = 30;

		public const byte REMOVEPICKUP = 31;

		public const byte PLAYERVALUESUPDATE = 32;

		public const byte ACTIVATESPECIALABILITY = 33;

		public const byte UPDATESPECIALABILITY = 34;

		public const byte INFLICTSTATUSEFFECT = 35;

		public const byte CLEARSTATUSEFFECT = 36;

		public const byte DAMAGEDBYFIRING = 37;

		/// <summary>
		/// Sits alone between the gameplay range and the object range.
		/// </summary>
		public const byte RPCCALL = 50;

		public const byte SPAWNOBJECT = 100;

		public const byte DESTROYOBJECT = 101;

		public const byte OBJECTRPC = 102;

		public const byte OBJECTIVE_KINGUPDATE = 150;

		public const byte REQUESTSYNC = 199;

		public const byte LOADGAMESCENE = 200;

		public const byte CONNECTEDTOGAME = 201;

		public const byte CALCSERVERDELTA = 202;

		public const byte SYNCCLOCK = 203;

		public const byte STARTTIMER = 204;

		public const byte ENDTIMER = 205;

		public const byte NEWMATCHTIMER = 206;

		public const byte RESTARTGAME = 207;

		/// <summary>
		/// The largest value a byte can hold.
		/// </summary>
		public const byte ERRORDEBUG = 255;
	}
}
