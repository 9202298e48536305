/*
 * Outcome of a login attempt: error, cancelled or success.
 */
namespace Server.Auth.Controllers
{
	public enum FBLoginResult
	{
		ERROR,
		CANCEL,
		SUCCESS
	}
}
