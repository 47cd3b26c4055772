/*
 * Pairs a folder path with the version parsed from its name.
 */
using System;

namespace Syteria.Launcher
{
    public class FolderVersion
    {
        public string Path { get; set; }
        public Version Version { get; set; }
    }
}
