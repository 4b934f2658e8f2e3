/*
 * Describes one customer's setup in three parts: company identity, support contract and contacts,
 * and which client modules are switched on. Every part and every text field has a default, so a
 * configuration missing sections still yields readable placeholders instead of nulls.
 */
namespace EvroTo.Connect.Shared.Models;

public class CustomerConfiguration
{
    public CustomerCompany Company { get; set; } = new();
    public CustomerSupport Support { get; set; } = new();
    public CustomerModules Modules { get; set; } = new();
}

public class CustomerCompany
{
    public string Name { get; set; } = "Unbekannte Firma";
    public string CustomerNumber { get; set; } = "-";
    public string ContactPerson { get; set; } = "-";
}

public class CustomerSupport
{
    public string Contract { get; set; } = "Kein Vertrag hinterlegt";
    public decimal MonthlyPriceNet { get; set; }
    public string ServiceHours { get; set; } = "Nicht festgelegt";
    public string ContactPerson { get; set; } = "-";
    public string Email { get; set; } = "support@helpdesk.example";
    public string Phone { get; set; } = "-";
    public string ExtensionName { get; set; } = "";
}

public class CustomerModules
{
    public bool Dashboard { get; set; } = true;
    public bool Documents { get; set; } = true;
    public bool System { get; set; } = true;
    public bool Remote { get; set; } = true;
    /// <summary>
    /// Tools and Sync default to off, while the other four modules default to on.
    /// </summary>
    public bool Tools { get; set; }
    public bool Sync { get; set; }
}
