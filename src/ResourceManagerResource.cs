/*
 * Looks up localized strings from a ResourceManager for one fixed culture.
 */
using System.Globalization;
using System.Resources;

namespace Sysato.AspNetCore.WebConsole;

public class ResourceManagerResource : IResource
{
    private readonly ResourceManager _resourceManager;

    private readonly CultureInfo _cultureInfo;

    public ResourceManagerResource(ResourceManager resourceManager, CultureInfo cultureInfo)
    {
        _resourceManager = resourceManager;
        _cultureInfo = cultureInfo;
    }

    public string? GetString(string key)
    {
        // Slashes are stripped first, so "user/list" is looked up as "userlist".
        key = key.Replace("/", "");
        // Key case is ignored, and the flag is set on the passed manager itself.
        _resourceManager.IgnoreCase = true;
        return _resourceManager.GetString(key, _cultureInfo)?.Trim();
    }
}
