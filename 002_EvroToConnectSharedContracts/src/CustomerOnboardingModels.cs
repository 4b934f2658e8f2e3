/*
 * Describes onboarding checklists. A record defines one checklist entry with an optional
 * description, while the mutable classes hold a customer's checklist entries, notes and who last
 * updated them.
 */
using System;
using System.Collections.Generic;

namespace EvroTo.Connect.Shared.Contracts;

public sealed record CustomerOnboardingDefinition(
    string Key,
    string Group,
    string Title,
    string Description = "");

public class CustomerOnboardingItem
{
    public DateTime? UpdatedAtUtc { get; set; }
    public List<CustomerOnboardingChecklistItem> Items { get; set; } = new();
    public string Notes { get; set; } = "";
    public string UpdatedBy { get; set; } = "";
}

public class CustomerOnboardingChecklistItem
{
    public string Key { get; set; } = "";
    public string Group { get; set; } = "";
    public string Title { get; set; } = "";
    public string Description { get; set; } = "";
}
