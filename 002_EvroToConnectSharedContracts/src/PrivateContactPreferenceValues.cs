using System;
using System.Collections.Generic;

namespace EvroTo.Connect.Shared.Contracts
{
    /// <summary>
    /// Public WerkzeugApi metadata integrated by the Private Support desktop.
    /// Kept separate from the existing DTO file to avoid changing current contracts.
    /// </summary>
    public static class PrivateContactPreferenceValues
    {
        public const string Email = "E-Mail";
        public const string Phone = "Telefon";

        public static IReadOnlyList<string> All { get; } = [Email, Phone];

        /// <summary>
        /// Anything other than "Telefon", including null, empty or unknown values, becomes E-Mail,
        /// so the result is always one of the values in All.
        /// </summary>
        public static string Normalize(string? value) =>
            string.Equals((value ?? "").Trim(), Phone, StringComparison.OrdinalIgnoreCase)
                ? Phone
                : Email;
    }
}
