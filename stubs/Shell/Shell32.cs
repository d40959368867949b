// Stands in for the Windows shell's "Shell.Application" object (Shell32), which cannot be had here: the
// program uses it only to copy the files of a downloaded zip into a folder. A namespace is a folder or a
// zip file; CopyHere of a zip's items extracts them (with their sub-folders) into the folder, replacing
// files of the same name, and is done when it returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Shell32
{
    public class Shell
    {
        /// <summary>The folder or zip file at the path, or null when there is none.</summary>
        public Folder NameSpace(object vDir)
        {
            var path = Convert.ToString(vDir);
            if (Directory.Exists(path) || File.Exists(path))
                return new Folder(path);
            return null;
        }
    }

    public class Folder
    {
        private readonly string _path;

        internal Folder(string path)
        {
            _path = path;
        }

        public FolderItems Items()
        {
            return new FolderItems(_path);
        }

        /// <summary>Copies the items (a zip's entries, or a folder's files) into this folder.</summary>
        public void CopyHere(object vItem, object vOptions = null)
        {
            var items = vItem as FolderItems;
            if (items == null || !Directory.Exists(_path)) return;
            if (File.Exists(items.Path))
            {
                using (var zip = ZipFile.OpenRead(items.Path))
                {
                    foreach (var entry in zip.Entries)
                    {
                        var target = System.IO.Path.GetFullPath(System.IO.Path.Combine(_path, entry.FullName));
                        if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
                return;
            }
            foreach (var file in Directory.GetFiles(items.Path))
                File.Copy(file, System.IO.Path.Combine(_path, System.IO.Path.GetFileName(file)), true);
        }
    }

    public class FolderItems
    {
        internal FolderItems(string path)
        {
            Path = path;
        }

        internal string Path { get; }
    }
}
