/*
 * Holds the company name and the dashboard cards of the app configuration.
 */
namespace EvroTo.Connect.Shared.Models;

public class AppConfig
{
    public string CompanyName { get; set; } = "Musterfirma Systemhaus";
    public List<DashboardCard> Dashboard { get; set; } = new();
}

public class DashboardCard
{
}
