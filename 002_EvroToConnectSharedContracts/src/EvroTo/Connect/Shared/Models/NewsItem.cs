/*
 * A news entry with a title and text, both defaulting to empty.
 */
namespace EvroTo.Connect.Shared.Models;

public class NewsItem
{
    public string Title { get; set; } = "";
    public string Text { get; set; } = "";
}
