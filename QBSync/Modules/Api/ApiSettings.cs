/*
 * Holds the API base and token endpoints plus client credentials as freely settable, nullable
 * properties.
 */
namespace QBSync.Modules.Api;

public class ApiSettings
{
    public string? BaseUrl { get; set; }

    public string? TokenUrl { get; set; }

    public string? ClientId { get; set; }

    public string? ClientSecret { get; set; }

    /// <summary>
    /// True only when all four values contain non-whitespace text.
    /// </summary>
    public bool IsComplete => !string.IsNullOrWhiteSpace(BaseUrl)
                              && !string.IsNullOrWhiteSpace(TokenUrl)
                              && !string.IsNullOrWhiteSpace(ClientId)
                              && !string.IsNullOrWhiteSpace(ClientSecret);
}
