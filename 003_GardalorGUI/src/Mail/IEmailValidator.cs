/*
 * Single-method contract that reports whether a given string is a valid email address.
 */
namespace Gardalor.GUI.Mail
{
	public interface IEmailValidator
	{
		bool IsValidEmail(string email);
	}
}
