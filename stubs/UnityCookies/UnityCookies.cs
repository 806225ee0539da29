// Stand-in for the public UnityCookies utility (cookies of a WWW's answer): reads the Set-Cookie lines of the answer.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UnityCookies
{
    public static Dictionary<string, string> ParseCookies(WWW www)
    {
        var cookies = new Dictionary<string, string>();
        foreach (var line in (www.responseHeadersString ?? "").Split('\n'))
        {
            if (!line.StartsWith("Set-Cookie:", StringComparison.OrdinalIgnoreCase)) continue;
            string pair = line.Substring(11).Split(';')[0].Trim();
            int eq = pair.IndexOf('=');
            if (eq > 0) cookies[pair.Substring(0, eq)] = pair.Substring(eq + 1);
        }
        return cookies;
    }
}
