/*
 * Defines three result values, Success, Failure and Error, with no further meaning set here.
 */
namespace TordeLor.Controls.WinForms
{
	public enum RegisterResult
	{
		Success, Failure, Error
	}
}
