/*
 * Three sign-in kinds; Device is 0 and is the default authType in ITransport.Authorize.
 */
namespace DaldeRio.Networking
{
	public enum AuthType
	{
		Device,
		Facebook,
		Register
	}
}
