/*
 * An immutable pair of a theme name and a URI, both set in the constructor.
 */
using System;

namespace Valreno.T4RDock.Themes
{
    public class Theme
    {
        public Theme(string name, Uri uri)
        {
            Name = name;
            Uri = uri;
        }

        public string Name { get; }

        public Uri Uri { get; }
    }
}
