using System.Net.Mail;
using System.Text.RegularExpressions;

namespace SELNEVO.DiffUI.Core;

public static class GeneralUtilities
{
    /// <summary>
    /// Validates if an email is valid
    /// </summary>
    /// <param name="email">Email to evaluate</param>
    /// <returns>True if email is valid, otherwise false.</returns>
    public static bool IsEmailValid(string email)
    {
        if (string.IsNullOrWhiteSpace(email))
            return false;

        try
        {
            var addr = new MailAddress(email);
            if (addr.Address != email)
                return false;

            const string pattern = @"^[a-zA-Z0-9._%+-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,}$";
            // Also requires a dotted domain ending in two or more letters.
            return Regex.IsMatch(email, pattern);
        }
        catch
        {
            // Malformed input makes MailAddress throw; it is reported as invalid.
            return false;
        }
    }

}
