/*
 * Immutable record of the configuration sent to the console app: group, name, access token,
 * branding and a string-keyed feature map.
 */
using System.Collections.Generic;
using Moonlit.App;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Sysato.AspNetCore.WebConsole.App
{
	public record AppConfigDataOutput(string Group, string Name, string AccessToken, string Title, string Logo, string IconFontUrl, Dictionary<string, FeatureData> Features);
}
