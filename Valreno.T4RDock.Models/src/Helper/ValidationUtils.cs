/*
 * Tells whether a string looks like an e-mail address. Null or blank input gives false, and any
 * other input is trimmed before matching.
 */
using System.Text.RegularExpressions;

namespace Valreno.T4RDock.Models.Helper
{
    public static class ValidationUtils
    {
        public static class EmailValidationUtils
        {
            /// <summary>
            /// The pattern needs one '@', no white space, and a dot after the '@' with text on both
            /// sides, so "ada@example" fails.
            /// </summary>
            private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

            public static bool IsValidEmail(string email)
            {
                return !string.IsNullOrWhiteSpace(email) && EmailPattern.IsMatch(email.Trim());
            }
        }
    }
}
