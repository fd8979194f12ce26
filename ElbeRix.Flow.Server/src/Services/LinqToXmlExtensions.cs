/*
 * Finds direct child elements of any XContainer by local name alone, so an element matches
 * whatever namespace it carries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Server.Services;

public static class LinqToXmlExtensions
{
    public static IEnumerable<XElement> ElementsAnyNS<T>(this T source, string localName) where T : XContainer
    {
        return source.Elements().Where(e => e.Name.LocalName == localName);
    }

    public static XElement ElementAnyNS<T>(this T source, string localName) where T : XContainer
    {
        // SingleOrDefault returns null when no child matches and throws when two or more do.
        return source.Elements().SingleOrDefault(e => e.Name.LocalName == localName);
    }
}
